using System;

using LibEntite.Tools;
using LibEntite.Trace_Exception;

namespace LibEntite.DLL
{
    /// <summary>
    /// Classe permettant d'exporter des fonctions non managées.
    /// </summary>
    public static class FctExportees
    {
        public static CodeErreurEntite Entite_GetLibelleErreur(short code, IntPtr buf, int tailleBuf)
        {
            try
            {
                Outils.CopyStringToPtr("", buf, tailleBuf);
                string Res = ExceptionsEntite.GetLibelle((CodeErreurEntite)code);
                Outils.CopyStringToPtr(Res, buf, tailleBuf);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_GetVersionDLL(IntPtr buf, int tailleBuf)
        {
            try
            {
                Outils.CopyStringToPtr("", buf, tailleBuf);
                string Res = VersionDLL.GetVersionDLL();
                Outils.CopyStringToPtr(Res, buf, tailleBuf);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_AllouerEntite(out Entite handle)
        {
            handle = null;
            try
            {
                handle =  new Entite();
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_MEMOIRE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_LibererEntite(Entite handle,bool recursif)
        {
            try
            {
                Entite.LibererEntite(handle, recursif);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_MEMOIRE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_DumpEntite(Entite handle, IntPtr buf, ref int tailleBuf)
        {
            try
            {
                string Temp = handle.ToStringMinimum();
                int Temp2 = tailleBuf;
                tailleBuf = Temp.Length + 1;
                Outils.CopyStringToPtr(Temp, buf, Temp2);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_LstProp(Entite handle, IntPtr buf, ref int tailleBuf)
        {
            try
            {
                string Temp = handle.ListeProprietes;
                int Temp2 = tailleBuf;
                tailleBuf = Temp.Length + 1;
                Outils.CopyStringToPtr(Temp, buf, Temp2);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_GetProp(Entite handle, string cle, IntPtr buf, int tailleBuf)
        {
            try
            {
                Outils.CopyStringToPtr("", buf, tailleBuf);
                string Temp = handle.GetProp<string>(cle);
                if (Temp != null) Outils.CopyStringToPtr(Temp, buf, tailleBuf);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_GetPropDefaut(Entite handle, string cle, IntPtr buf, int tailleBuf, string defaut)
        {
            try
            {
                Outils.CopyStringToPtr("", buf, tailleBuf);
                string Temp = handle.GetProp<string>(cle, defaut);
                if (Temp != null) Outils.CopyStringToPtr(Temp, buf, tailleBuf);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_GetPropHandle(Entite handle, string cle, IntPtr buf, int tailleBuf,out bool estUnHandle)
        {
            estUnHandle = false;
            try
            {
                Outils.CopyStringToPtr("", buf, tailleBuf);
                string Temp = handle.GetProp<string>(cle);
                estUnHandle = handle.GetProp(cle) is Entite;
                if (Temp != null) Outils.CopyStringToPtr(Temp, buf, tailleBuf);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_SetProp(Entite handle, string cle, string val)
        {
            try
            {
                handle.SetProp(cle, (object)val);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_SetPropHandle(Entite handle, string cle, Entite val)
        {
            try
            {
                handle.SetProp(cle, (object)val);
            }
            catch (ExceptionsEntite exc) // Exceptions de la librairie
            {
                TraceEntite.TraceExc(exc); // Trace seulement
                return exc.CodeErreur;
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                return CodeErreurEntite.ERR_INCONNUE;
            }

            return CodeErreurEntite.SUCCES;
        }
    }
}
