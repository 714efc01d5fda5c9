/*
 * Checks file tracing configured by trace_Entite.ini. Because TraceEntite is static and shared,
 * these tests run in a non-parallel collection. The config file must be written before
 * InitTraceEntite reads it. Per function the file gives a level: at maximum, arguments, comments
 * and exceptions are logged, at minimum only the call header, and unlisted functions write
 * nothing. The finally block removes the config and re-initializes before deleting the output so
 * no settings leak into other tests.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

using LibEntite.DLL;
using LibEntite.Tools;
using LibEntite.Trace_Exception;

namespace LibEntite.Tests
{
    /// <summary>
    /// Tests in this collection never run alongside each other, which protects TraceEntite's shared
    /// static state.
    /// </summary>
    [CollectionDefinition("Trace", DisableParallelization = true)]
    public class CollectionTrace { }

    /// <summary>
    /// Les traces activées par trace_Entite.ini (TraceEntite est statique : pas de parallélisme).
    /// </summary>
    [Collection("Trace")]
    public class TraceEntiteTests
    {
        [Fact]
        public void TracesEcritesSelonLeNiveau()
        {
            // Function names in the config are lower case but match the calls below, so matching
            // ignores case.
            File.WriteAllText(TraceEntite.FICHIER_CONFIG, "[TRACE]\nentite_getprop maximum\nentite_setprop minimum\n");
            IntPtr buf = Marshal.AllocHGlobal(16);
            try
            {
                TraceEntite.InitTraceEntite();
                TraceEntite.TraceFct("Entite_GetProp", true);
                // Each array element is logged on its own "\t\t# " line, which is why "8" is
                // checked separately.
                TraceEntite.TraceFctArg(true, "cle_lue", new int[] { 7, 8 });
                TraceEntite.TraceCom("un commentaire");
                // This exported call fails inside a traced function, and the exception with its
                // code is expected in the log.
                Assert.Equal(CodeErreurEntite.ERR_PROP_INTROUVABLE, FctExportees.Entite_GetProp(new Entite(), "absente", buf, 16));

                TraceEntite.TraceFct("Entite_SetProp", true);
                // Entite_SetProp is at minimum level, so this argument and the comment below must
                // not appear.
                TraceEntite.TraceFctArg(true, "arg_ignore");
                TraceEntite.TraceCom("com_ignore");
                // Entite_LstProp is not listed in the config, so not even its header is written.
                TraceEntite.TraceFct("Entite_LstProp", true);

                string log = File.ReadAllText(TraceEntite.FICHIER_SORTIE);
                Assert.Contains(" -> ENTITE_GETPROP", log);
                Assert.Contains("\tEntrée:", log);
                Assert.Contains("\t\t# cle_lue", log);
                Assert.Contains("\t\t# 8", log);
                Assert.Contains("\tCommentaire:", log);
                Assert.Contains("\t\t# un commentaire", log);
                Assert.Contains("[Exception] Code    : ERR_PROP_INTROUVABLE", log);
                Assert.Contains(" -> ENTITE_SETPROP", log);
                Assert.DoesNotContain("arg_ignore", log);
                Assert.DoesNotContain("com_ignore", log);
                Assert.DoesNotContain("ENTITE_LSTPROP", log);
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
                File.Delete(TraceEntite.FICHIER_CONFIG);
                // Re-initializing after the config is deleted keeps the levels loaded above from
                // carrying into later tests; only then is the output file removed.
                TraceEntite.InitTraceEntite();
                File.Delete(TraceEntite.FICHIER_SORTIE);
            }
        }
    }
}
