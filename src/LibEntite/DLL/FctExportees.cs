/*
 * Exposes the library to unmanaged callers as flat functions that report failures as return codes
 * instead of exceptions. Each function wraps one call on an Entite or a helper in try/catch and
 * returns a CodeErreurEntite. Library exceptions give back their own code, and any other exception
 * gives ERR_INCONNUE, or ERR_MEMOIRE for allocation and release. Every caught exception is handed
 * to TraceEntite.TraceExc, which writes only when trace levels were loaded. Text results go into a
 * caller-owned buffer through Outils.CopyStringToPtr, which truncates to the size minus one,
 * appends a zero byte, then throws ERR_BUFFER_TROP_PETIT. Handles come from Entite_AllouerEntite
 * and go back through Entite_LibererEntite.
 */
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
        /// <summary>
        /// The short code is cast to the enum unchecked, so a value with no entry falls back to the
        /// ERR_INCONNUE label inside GetLibelle and the call still returns SUCCES.
        /// </summary>
        public static CodeErreurEntite Entite_GetLibelleErreur(short code, IntPtr buf, int tailleBuf)
        {
            try
            {
                // Writing an empty string first leaves a zero byte at the start of the buffer, so
                // a failing lookup leaves an empty string rather than stale bytes. With tailleBuf
                // 0 nothing is written and this first copy already fails with
                // ERR_BUFFER_TROP_PETIT.
                Outils.CopyStringToPtr("", buf, tailleBuf);
                // Example: with tailleBuf 5 and the SUCCES label "Aucune erreur." (14 bytes), four
                // bytes plus a zero are written and the caller gets ERR_BUFFER_TROP_PETIT.
                Outils.CopyStringToPtr(ExceptionsEntite.GetLibelle((CodeErreurEntite)code), buf, tailleBuf);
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
                // The text is the executing assembly's version, so it follows the assembly that
                // holds this class.
                Outils.CopyStringToPtr(VersionDLL.GetVersionDLL(), buf, tailleBuf);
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
            // Set before the try so the out value is defined as null when construction throws.
            handle = null;
            try
            {
                handle =  new Entite();
            }
            catch (Exception e) // Autres exceptions
            {
                TraceEntite.TraceExc(e); // Trace seulement
                // Any failure while constructing is reported as a memory error, whatever its type.
                return CodeErreurEntite.ERR_MEMOIRE;
            }

            return CodeErreurEntite.SUCCES;
        }

        public static CodeErreurEntite Entite_LibererEntite(Entite handle,bool recursif)
        {
            try
            {
                // The recursif flag is passed through unchanged; what it releases is decided by
                // Entite.LibererEntite.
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
                string Dump = handle.ToStringMinimum();
                // The incoming size is kept because tailleBuf is reused as an output: on return it
                // holds the size needed, characters plus one for the zero byte.
                int TailleDispo = tailleBuf;
                // Assigned before the copy, so the required size reaches the caller even when the
                // copy throws. Example: tailleBuf 10 and a 25-character dump give 9 characters,
                // tailleBuf 26 and ERR_BUFFER_TROP_PETIT, and the caller can retry with 26.
                tailleBuf = Dump.Length + 1;
                Outils.CopyStringToPtr(Dump, buf, TailleDispo);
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
                string Liste = handle.ListeProprietes;
                int TailleDispo = tailleBuf;
                // Same size protocol as Entite_DumpEntite: the caller learns the length of the
                // property list even when its buffer is too small.
                tailleBuf = Liste.Length + 1;
                Outils.CopyStringToPtr(Liste, buf, TailleDispo);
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
                // When the property reads back as null the buffer keeps the empty string written
                // just above and the call returns SUCCES.
                string Val = handle.GetProp<string>(cle);
                if (Val != null) Outils.CopyStringToPtr(Val, buf, tailleBuf);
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
                // The default is handed to GetProp, so its value, not an error, is what a missing
                // key gives back when GetProp applies it.
                string Val = handle.GetProp<string>(cle, defaut);
                if (Val != null) Outils.CopyStringToPtr(Val, buf, tailleBuf);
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
                string Val = handle.GetProp<string>(cle);
                // The property is read a second time without conversion to test whether it holds
                // an Entite. The flag is set before the copy, so it is valid even when the buffer
                // is too small.
                estUnHandle = handle.GetProp(cle) is Entite;
                if (Val != null) Outils.CopyStringToPtr(Val, buf, tailleBuf);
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
                handle.SetProp(cle, val);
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
                // Stores the Entite object itself rather than its text, which is what
                // Entite_GetPropHandle later detects.
                handle.SetProp(cle, val);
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
