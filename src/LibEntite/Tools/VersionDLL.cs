using System;
using System.Reflection;

namespace LibEntite.Tools
{
    /// <summary>
    /// Classe permettant de récupérer la version de la dll aisément.
    /// </summary>
    public class VersionDLL
    {
        /// <summary>
        /// Permet de récupérer la version de la Dll. Cette méthode est utilisable directememt dans le code c#.
        /// </summary>
        /// <returns>La version sous forme de string</returns>
        public static string GetVersionDLL()
        {
            // Reads the version of the assembly holding this class, so it reports this library's
            // version, not that of the calling program.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
