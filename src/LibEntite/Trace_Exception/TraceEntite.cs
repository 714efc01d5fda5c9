using System;
using System.IO;
using System.Collections.Generic;
using LibEntite.Tools;

namespace LibEntite.Trace_Exception
{
    /// <summary>
    /// Classe permettant de réaliser des traces.
    /// </summary>
    public static class TraceEntite
    {
        /// <summary>
        /// Les niveaux de tracabilité.
        /// </summary>
        public enum Niveau : ushort { DESACTIVE, MINIMUM, NORMAL, MAXIMUM };

        /// <summary>
        /// Le fichier de configuration par défaut
        /// </summary>
        public static string FICHIER_CONFIG = "trace_Entite.ini";

        /// <summary>
        /// Le fichier de sortie par défaut
        /// </summary>
        public static string FICHIER_SORTIE = "trace_Entite.log";

        /// <summary>
        /// Le fichier de configuration utilisateur
        /// </summary>
        static string s_fichierConfig = FICHIER_CONFIG;

        /// <summary>
        /// Le fichier de sortie utilisateur
        /// </summary>
        static string s_fichierSortie = FICHIER_SORTIE;

        /// <summary>
        /// Le niveau courant
        /// </summary>
        static Niveau s_Niveau;

        /// <summary>
        /// Dictionnaire de correspondance entre le nom des méthodes et le niveau de tracabilité associe
        /// </summary>
        static SortedDictionary<string, Niveau> s_MTraceLevel = new SortedDictionary<string, Niveau>();//contient la maille de traceLevel

        /// <summary>
        /// Etat courant de la boucle
        /// </summary>
        static bool s_estCommentaire = false;

        /// <summary>
        /// Etat courant de la boucle
        /// </summary>
        static bool s_estDansFonction = false;

        /// <summary>
        /// Constructeur statique qui charge la configuration.
        /// </summary>
        static TraceEntite()
        {
            InitTraceEntite();
        }

        /// <summary>
        /// Methode permettant de charger le fichier de configuration.
        /// </summary>
        public static void InitTraceEntite()
        {
            // Tracing stays off until a config is read, and reinitialising discards the earlier
            // levels.
            s_Niveau = Niveau.DESACTIVE;
            s_MTraceLevel.Clear();

            // Without a config file the previous log is kept and no function will be traced.
            if (!File.Exists(s_fichierConfig)) return; // Le fichier de configuration n'existe pas, on sort
            // Each start with a config file removes the previous log.
            File.Delete(s_fichierSortie);

            StreamReader Sr = null;
            try
            {
                Sr = new StreamReader(new FileStream(s_fichierConfig, FileMode.Open, FileAccess.Read));

                while (!Sr.EndOfStream) // Lit la section [TRACE] du fichier
                {
                    string LigneCourante = Sr.ReadLine().Trim().ToLower();
                    // Lines before the first [trace] header are ignored.
                    if (!LigneCourante.Equals("[trace]")) continue; // On cherche l'en-tête de la section
                    // After the header every remaining line is read, including lines of any later
                    // section.
                    while (!Sr.EndOfStream) // Lit les niveaux de trace
                    {
                        LigneCourante = Sr.ReadLine().Trim().ToLower();
                        // Only "name level" lines split into exactly two parts count. Names are
                        // lowercased, so lookups ignore case.
                        string[] StrCourante = LigneCourante.Split(' ');
                        if (StrCourante.Length == 2)
                        {
                            // An unknown level or a duplicate name throws. The empty catch then
                            // stops reading but keeps the entries already added.
                            Niveau NiveauCourant = (Niveau)Enum.Parse(typeof(Niveau), StrCourante[1], true);
                            s_MTraceLevel.Add(StrCourante[0], NiveauCourant);
                        }
                    }
                }
            }
            catch { }
            // Peu importe ce qui est traité ici, on ferme le fichier
            finally { if (Sr != null) Sr.Close(); }
        }

        /// <summary>
        /// Retourne le niveau de tracabilité associé à une methode.
        /// </summary>
        /// <param name="NomFct">Le nom de la méthode</param>
        /// <returns>Son niveau de tracabilité</returns>
        public static Niveau GetTraceLevel(string NomFct)
        {
            // Names without an entry are DESACTIVE.
            if (s_MTraceLevel.ContainsKey(NomFct.ToLower())) return s_MTraceLevel[NomFct.ToLower()];
            return Niveau.DESACTIVE;
        }

        /// <summary>
        /// Methode permettant de tracer l'entrée d'une méthode.
        /// </summary>
        /// <param name="NomFct"></param>
        /// <param name="isAppel"></param>
        public static void TraceFct(string NomFct, bool isAppel)
        {
            // Determiner le niveau
            s_Niveau = GetTraceLevel(NomFct);

            // Peut-on tracer ?
            if (s_Niveau < Niveau.MINIMUM) return;

            // Passe False, toute descendance aura un Level = desactivé
            s_estDansFonction = isAppel;

            // La fonction appelle un autre routine
            string Horodatage = DateTime.Now.ToString("dd/MM/yy HH:mm");
            // "->" marks entry into a function and "<-" its exit.
            string Entrant = isAppel ? " -> " : " <- ";

            // Activation par défaut des commentaires
            s_estCommentaire = false;

            // Ecriture dans le fichier 
            StreamWriter Sw = new StreamWriter(s_fichierSortie, true);
            // The file is opened in append mode and closed again for every write.
            Sw.WriteLine(Horodatage + Entrant + NomFct.ToUpper());
            Sw.Close();
        }

        /// <summary>
        /// Méthode permettant de tracer les paramètres / le résultat de la méthode.
        /// </summary>
        /// <param name="isAppel">Sont-ils des paramètres d'entré ou de sortie</param>
        /// <param name="tabArgs">Les paramètres</param>
        public static void TraceFctArg(bool isAppel, params object[] tabArgs)
        {
            // The level checked is the one set by the last TraceFct call, shared by all callers.
            if (s_Niveau < Niveau.NORMAL) return; // No write

            // An empty argument list writes nothing, not even the header.
            if (tabArgs.Length != 0) // Je rentre des paramètres = même si = aucun
            {
                s_estCommentaire = false;
                StreamWriter Sw = new StreamWriter(s_fichierSortie, true);
                Sw.WriteLine(isAppel ? "\tEntrée:" : "\tSortie:");
                EcrireArgs(Sw, tabArgs);
                Sw.Close();
            }
        }

        /// <summary>
        /// Méthode permettant de tracer les commentaires.
        /// </summary>
        /// <param name="TabObj">Le tableau de commentaires</param>
        public static void TraceCom(params object[] TabObj)
        {
            // Requires MAXIMUM and that the last traced call was an entry.
            if (s_Niveau < Niveau.MAXIMUM || !s_estDansFonction) return; // No write 

            StreamWriter Sw = new StreamWriter(s_fichierSortie, true);
            // The header is written once per run of comments, and the other writes reset this
            // flag.
            if (!s_estCommentaire)
            {
                Sw.WriteLine("\tCommentaire:");
                s_estCommentaire = true;
            }
            foreach (object Obj in TabObj)
            {
                Sw.WriteLine("\t\t# " + Obj.ToString());
            }
            Sw.Close();
        }

        /// <summary>
        /// Tracer les exceptions.
        /// </summary>
        /// <param name="e">L'exception à tracer</param>
        public static void TraceExc(Exception e)
        {
            // Exceptions are written whenever at least one function has a level, whatever that
            // level is.
            if (s_MTraceLevel.Count == 0) return; // No write 
            s_estCommentaire = false;

            StreamWriter Sw = new StreamWriter(s_fichierSortie, true);
            Sw.WriteLine(e);
            Sw.Close();
        }

        /// <summary>
        /// Permet d'écrire les arguments formatés dans le fichier.
        /// </summary>
        /// <param name="Sw">Le fichier</param>
        /// <param name="tabArgs">Les arguments</param>
        private static void EcrireArgs(StreamWriter Sw, params object[] tabArgs)
        {
            foreach (object ArgCourant in tabArgs)
            {
                if (ArgCourant != null)
                {
                    // An Entite is written through its own ToString, without the "#" prefix.
                    if (ArgCourant is Entite)
                    {
                        Sw.WriteLine(ArgCourant.ToString());
                    }
                    else if (ArgCourant.GetType().IsArray)
                    {
                        // Array elements are written one by one, recursing into nested arrays.
                        // Null entries are skipped.
                        foreach (object Cell in (Array)ArgCourant)
                            EcrireArgs(Sw, Cell);
                    }
                    else
                    {
                        Sw.WriteLine("\t\t# " + ArgCourant.ToString());
                        Sw.WriteLine();
                    }
                }
            }
        }
    }
}
