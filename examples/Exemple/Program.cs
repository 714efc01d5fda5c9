/*
 * Drives every exported function of the library the way a native caller would. It allocates
 * unmanaged buffers, passes them with their sizes, and reads the results back as ANSI strings. One
 * 256-byte buffer is reused for each string result, so each result is read with PtrToStringAnsi
 * before the next call overwrites it. Two entities are built and linked, queried by name, by path
 * and with a default. They are then listed and dumped with the two-call size protocol, and finally
 * released along with the shared buffer.
 */
using System;
using System.Runtime.InteropServices;

using LibEntite.DLL;
using LibEntite.Tools;
using LibEntite.Trace_Exception;

namespace Exemple
{
    /// <summary>
    /// Joue le rôle du programme non managé qui appelle la DLL : il alloue les buffers et relit les chaînes.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // Capacity in bytes passed to every call that writes into buf, terminating null
            // included.
            int taille = 256;
            IntPtr buf = Marshal.AllocHGlobal(taille);
            CodeErreurEntite code;
            bool estUnHandle;

            // Both entities come back through out parameters; adresse is later reachable only as
            // personne's contact property.
            Entite personne, adresse;
            Afficher("Entite_AllouerEntite", FctExportees.Entite_AllouerEntite(out personne), "");
            Afficher("Entite_AllouerEntite", FctExportees.Entite_AllouerEntite(out adresse), "");

            Afficher("Entite_SetProp nom", FctExportees.Entite_SetProp(personne, "nom", "Dupont"), "");
            // A slash-separated path stores ville inside a sub-entity named adresse, creating that
            // sub-entity on personne.
            Afficher("Entite_SetProp adresse/ville", FctExportees.Entite_SetProp(personne, "adresse/ville", "Lyon"), "");
            Afficher("Entite_SetPropHandle contact", FctExportees.Entite_SetPropHandle(personne, "contact", adresse), "");

            // The key is written in upper case yet finds the value stored under "nom", because
            // lookups ignore case.
            code = FctExportees.Entite_GetProp(personne, "NOM", buf, taille);
            Afficher("Entite_GetProp NOM", code, Marshal.PtrToStringAnsi(buf));
            code = FctExportees.Entite_GetProp(personne, "adresse/ville", buf, taille);
            Afficher("Entite_GetProp adresse/ville", code, Marshal.PtrToStringAnsi(buf));
            // age was never set, so the default "inconnu" is what ends up in buf.
            code = FctExportees.Entite_GetPropDefaut(personne, "age", buf, taille, "inconnu");
            Afficher("Entite_GetPropDefaut age", code, Marshal.PtrToStringAnsi(buf));
            // For a property holding an entity, the buffer receives a numeric handle rather than a
            // value, and estUnHandle tells the caller which of the two it got.
            code = FctExportees.Entite_GetPropHandle(personne, "contact", buf, taille, out estUnHandle);
            Afficher("Entite_GetPropHandle contact", code, Marshal.PtrToStringAnsi(buf) + " (estUnHandle = " + estUnHandle + ")");

            // LstProp takes the size by ref and writes back the size it needed, so a copy is
            // passed to keep taille intact for the later calls.
            int tailleListe = taille;
            code = FctExportees.Entite_LstProp(personne, buf, ref tailleListe);
            Afficher("Entite_LstProp", code, Marshal.PtrToStringAnsi(buf));

            // A deliberately undersized 1-byte buffer: the first call only serves to write the
            // required size back into tailleDump, which then sizes the real allocation.
            int tailleDump = 1;
            IntPtr petit = Marshal.AllocHGlobal(tailleDump);
            code = FctExportees.Entite_DumpEntite(personne, petit, ref tailleDump);
            Console.WriteLine("Entite_DumpEntite (1 octet) : " + code + ", taille requise = " + tailleDump);
            Marshal.FreeHGlobal(petit);
            IntPtr dump = Marshal.AllocHGlobal(tailleDump);
            code = FctExportees.Entite_DumpEntite(personne, dump, ref tailleDump);
            Afficher("Entite_DumpEntite", code, "\n" + Marshal.PtrToStringAnsi(dump));
            Marshal.FreeHGlobal(dump);

            // The exported function takes the code as a short, so the enum value is cast before
            // the call.
            code = FctExportees.Entite_GetLibelleErreur((short)CodeErreurEntite.ERR_PROP_INTROUVABLE, buf, taille);
            Afficher("Entite_GetLibelleErreur -30", code, Marshal.PtrToStringAnsi(buf));
            code = FctExportees.Entite_GetVersionDLL(buf, taille);
            Afficher("Entite_GetVersionDLL", code, Marshal.PtrToStringAnsi(buf));

            // Only personne is released here; adresse is not released on its own call.
            Afficher("Entite_LibererEntite", FctExportees.Entite_LibererEntite(personne, true), "");
            Marshal.FreeHGlobal(buf);
        }

        /// <summary>
        /// Prints the function name and the returned code, adding " -&gt; " and the result only
        /// when the result string is non-empty.
        /// </summary>
        static void Afficher(string fonction, CodeErreurEntite code, string resultat)
        {
            Console.WriteLine(fonction + " : " + code + (resultat.Length > 0 ? " -> " + resultat : ""));
        }
    }
}
