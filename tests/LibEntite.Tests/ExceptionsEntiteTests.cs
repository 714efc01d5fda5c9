/*
 * Checks the error codes and their labels. An exception built from a code alone takes the library
 * label as its Message, while a custom message overrides it. Every enum value must map to a
 * distinct label, and any undefined value falls back to a generic label.
 */
using System;
using System.Linq;
using Xunit;

using LibEntite.Trace_Exception;

namespace LibEntite.Tests
{
    /// <summary>
    /// Les codes d'erreur et leurs libellés.
    /// </summary>
    public class ExceptionsEntiteTests
    {
        [Fact]
        public void ExceptionPorteCodeEtLibelle()
        {
            ExceptionsEntite exc = new ExceptionsEntite(CodeErreurEntite.ERR_PROP_INTROUVABLE);
            Assert.Equal(CodeErreurEntite.ERR_PROP_INTROUVABLE, exc.CodeErreur);
            Assert.Equal("Propriété inexistante.", exc.Message);
            // ToString must include a formatted line naming the code, the same line the trace file
            // shows.
            Assert.Contains("[Exception] Code    : ERR_PROP_INTROUVABLE", exc.ToString());

            exc = new ExceptionsEntite(CodeErreurEntite.ERR_MEMOIRE, "Message perso");
            Assert.Equal(CodeErreurEntite.ERR_MEMOIRE, exc.CodeErreur);
            Assert.Equal("Message perso", exc.Message);
        }

        [Fact]
        public void ChaqueCodeASonPropreLibelle()
        {
            CodeErreurEntite[] codes = (CodeErreurEntite[])Enum.GetValues(typeof(CodeErreurEntite));
            string[] libelles = codes.Select(ExceptionsEntite.GetLibelle).ToArray();
            // Distinct labels must equal the number of codes, so two codes sharing a label fail
            // this test.
            Assert.Equal(codes.Length, libelles.Distinct().Count());
            Assert.Equal("Erreur inconnue.", ExceptionsEntite.GetLibelle((CodeErreurEntite)(-999)));
        }
    }
}
