using System;
using System.Text;

using LibEntite.Trace_Exception;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Globalization;

namespace LibEntite.Tools
{
    /// <summary>
    /// Classe permettant de regrouper des méthodes statiques permettant de réaliser divers opérations.
    /// </summary>
    public static class Outils
    {
        /// <summary>
        /// Copie une chaîne dans un pointeur UNMANAGED.
        /// </summary>
        /// <param name="Chaine">Chaîne à copier</param>
        /// <param name="Ptr">Pointeur destination</param>
        /// <param name="TaillePtr">Taille dudit pointeur</param>
        public static void CopyStringToPtr(string Chaine, IntPtr Ptr, int TaillePtr)
        {
            // Bytes come from Encoding.Default, so the limit applies to encoded bytes, not to
            // characters.
            byte[] str = Encoding.Default.GetBytes(Chaine);
            int taille = str.Length;
            // One byte is kept for the terminating zero: a 10-byte buffer holds at most 9 bytes of
            // text.
            if (taille > (TaillePtr - 1)) taille = TaillePtr - 1;
            // Negative only when TaillePtr is zero or less, and then nothing is written.
            if (taille >= 0)
            {
                Marshal.Copy(str, 0, Ptr, taille);
                Marshal.WriteByte(Ptr, taille, 0);
            }
            // Truncated text is still copied and terminated before this throws, so the caller gets
            // a partial string together with the error.
            if (str.Length > (TaillePtr - 1)) throw new ExceptionsEntite(CodeErreurEntite.ERR_BUFFER_TROP_PETIT);
        }

        /// <summary>
        /// Retourne une chaîne ayant un nombre de tabulations différent.
        /// </summary>
        /// <param name="Niveau">Le nombre de tabulations</param>
        /// <returns>La chaîne avec le bon nombre de tabulations</returns>
        public static string Indent(int Niveau)
        {
            return "".PadLeft(Niveau, '\t');
        }

        /// <summary>
        /// Permet de déterminer si une date est valide ou non.
        /// </summary>
        /// <param name="date">Date à parser (format yyyyMMdd)</param>
        /// <returns>Vrai si la date est valide sinon faux</returns>
        public static bool EstDateValide(string date)
        {
            DateTime d;
            // Requires exactly yyyyMMdd in the invariant culture. Null or any extra character
            // gives false.
            return DateTime.TryParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None,out d);
        }

        /// <summary>
        /// Permet de retourner un objet de type DateTime depuis une date écrite sous forme de chaîne.
        /// </summary>
        /// <param name="date">La date à parser en chaîne</param>
        /// <param name="format">Le format en entré</param>
        /// <returns>Un DateTime si le format est valide sinon exception</returns>
        public static DateTime StringToDate(string date, string format)
        {
            DateTime res;
            if (!DateTime.TryParseExact(date, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out res))
            {
                throw new ExceptionsEntite(CodeErreurEntite.ERR_DATE_INVALIDE);
            }
            return res;
        }

        /// <summary>
        /// Permet de retourner un objet de type DateTime depuis une date écrite sous forme de chaîne.
        /// </summary>
        /// <param name="date">La date à parser en chaîne</param>
        /// <returns>Un DateTime si le format est valide sinon exception</returns>
        public static DateTime StringToDate(string date)
        {
            return StringToDate(date, "yyyyMMdd");
        }

        /// <summary>
        /// Permet de retourner une date sous forme de chaîne depuis un objet DateTime.
        /// </summary>
        /// <param name="date">Le DateTime en entré</param>
        /// <param name="format">Le format en sorti</param>
        /// <returns>La date sous forme de chaîne</returns>
        public static string DateToString(DateTime date, string format)
        {
            // Formatting uses the current culture, while the parsing methods use the invariant
            // culture.
            return date.ToString(format);
        }

        /// <summary>
        /// Permet de retourner une date sous forme de chaîne depuis un objet DateTime.
        /// </summary>
        /// <param name="date">Le DateTime en entré</param>
        /// <returns>La date sous forme de chaîne</returns>
        public static string DateToString(DateTime date)
        {
            return DateToString(date, "yyyy-MM-dd");
        }

        /// <summary>
        /// Throws ERR_DATE_INVALIDE when date does not match formatIn.
        /// </summary>
        public static string ChangerFormatDate(string date, string formatIn, string formatOut)
        {
            return DateToString(StringToDate(date, formatIn), formatOut);
        }

        /// <summary>
        /// Permet de transformer une date de type yyyyMMdd en date normalisée par un séparateur.
        /// </summary>
        /// <param name="date">La date à parser</param>
        /// <param name="separateur">Le séparateur '-','/','|'...</param>
        /// <returns>La date normalisée</returns>
        public static string NormaliserDate(string date, string separateur)
        {
            // Only the length is checked and the digits are not validated.
            if (date == null || date.Length != 8) throw new ExceptionsEntite(CodeErreurEntite.ERR_DATE_INVALIDE);
            // Inserting at 6 first keeps index 4 on the original text: yyyyMMdd becomes yyyyMM-dd,
            // then yyyy-MM-dd.
            date = date.Insert(6, separateur);
            date = date.Insert(4, separateur);
            return date;
        }

        /// <summary>
        /// Permet de transformer une date de type yyyyMMdd en date normalisée par un tiret.
        /// </summary>
        /// <param name="date">La date à parser</param>
        /// <returns>La date normalisée</returns>
        public static string NormaliserDate(string date)
        {
            return NormaliserDate(date, "-");
        }

        /// <summary>
        /// Permet de renvoyer l'age depuis un date de naissance DateTime.
        /// </summary>
        /// <param name="dateNaissance">Date de naissance</param>
        /// <returns>L'age sous forme d'entier</returns>
        public static int GetAge(DateTime dateNaissance)
        {
            // Local time is used for today.
            DateTime maintenant = DateTime.Now;
            // One is subtracted while this year's birthday is still ahead, and the birthday itself
            // counts as reached. For a birth in month 6, day 15, the flag is 1 on month 6, day 14
            // and 0 on day 15.
            int flag = (dateNaissance.Month < maintenant.Month || (dateNaissance.Month == maintenant.Month && dateNaissance.Day <= maintenant.Day)) ? 0 : 1;
            return maintenant.Year - dateNaissance.Year - flag;
        }

        /// <summary>
        /// Permet de renvoyer l'age depuis un date de naissance en chaîne.
        /// </summary>
        /// <param name="dateNaissance">La date de naissance en chaîne</param>
        /// <returns>L'age sous forme d'entier</returns>
        public static int GetAge(string dateNaissance)
        {
            return GetAge(StringToDate(dateNaissance));
        }
    }
}
