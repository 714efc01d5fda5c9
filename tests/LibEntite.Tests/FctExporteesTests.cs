/*
 * Exercises the exported functions as a native caller would, through a 256-byte unmanaged buffer
 * that xUnit allocates per test instance and frees in Dispose. Allouer wraps allocation with
 * success and non-null checks, and Lire reads the buffer up to its first null. The tests cover
 * case-insensitive keys, paths that create sub-entities, defaults, and handles versus plain
 * values. They also cover list and dump output, including the size written back through ref and
 * the truncated content left when the buffer is too small.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

using LibEntite.DLL;
using LibEntite.Tools;
using LibEntite.Trace_Exception;

namespace LibEntite.Tests
{
    /// <summary>
    /// Les fonctions exportées, appelées comme un programme non managé : buffers alloués par l'appelant.
    /// </summary>
    public class FctExporteesTests : IDisposable
    {
        const int TAILLE = 256;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own buffer, freed by
        /// Dispose.
        /// </summary>
        readonly IntPtr m_buf = Marshal.AllocHGlobal(TAILLE);

        public void Dispose()
        {
            Marshal.FreeHGlobal(m_buf);
        }

        string Lire()
        {
            return Marshal.PtrToStringAnsi(m_buf);
        }

        Entite Allouer()
        {
            Entite ent;
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_AllouerEntite(out ent));
            Assert.NotNull(ent);
            return ent;
        }

        [Fact]
        public void GetVersionDLL_DonneLaVersionDeLAssembly()
        {
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetVersionDLL(m_buf, TAILLE));
            Assert.Equal(typeof(Entite).Assembly.GetName().Version.ToString(), Lire());
        }

        [Fact]
        public void GetLibelleErreur_LibelleCodeInconnuEtBufferTropPetit()
        {
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetLibelleErreur((short)CodeErreurEntite.ERR_BUFFER_TROP_PETIT, m_buf, TAILLE));
            Assert.Equal("Buffer trop petit.", Lire());

            // 123 matches no defined code, so the generic label is written and the call still
            // succeeds.
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetLibelleErreur(123, m_buf, TAILLE));
            Assert.Equal("Erreur inconnue.", Lire());

            // With 7 bytes only 6 characters plus the terminating null fit; the call reports the
            // overflow yet leaves that truncated prefix in the buffer.
            Assert.Equal(CodeErreurEntite.ERR_BUFFER_TROP_PETIT, FctExportees.Entite_GetLibelleErreur(0, m_buf, 7));
            Assert.Equal("Aucune", Lire());
        }

        [Fact]
        public void AllouerEtLibererEntite_RecursifOuNon()
        {
            Entite parent = Allouer();
            Entite enfant = Allouer();
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_SetPropHandle(parent, "enfant", enfant));
            // The entity is released first with false, then again with true, and both calls are
            // expected to succeed.
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_LibererEntite(parent, false));
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_LibererEntite(parent, true));
        }

        [Fact]
        public void SetPropEtGetProp_CasseIgnoreeEtChemin()
        {
            Entite ent = Allouer();
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_SetProp(ent, "Nom", "Dupont"));
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_SetProp(ent, "adresse/ville", "Lyon"));

            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetProp(ent, "NOM", m_buf, TAILLE));
            Assert.Equal("Dupont", Lire());
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetProp(ent, "Adresse/Ville", m_buf, TAILLE));
            Assert.Equal("Lyon", Lire());
            // Setting "adresse/ville" must have stored an Entite under adresse, not a string.
            Assert.IsType<Entite>(ent["adresse"]);
        }

        [Fact]
        public void GetProp_ProprieteOuSousEntiteIntrouvable()
        {
            Entite ent = Allouer();
            FctExportees.Entite_SetProp(ent, "nom", "Dupont");
            Assert.Equal(CodeErreurEntite.ERR_PROP_INTROUVABLE, FctExportees.Entite_GetProp(ent, "prenom", m_buf, TAILLE));
            // On failure the buffer is left holding an empty string, not the previous content.
            Assert.Equal("", Lire());
            Assert.Equal(CodeErreurEntite.ERR_PROP_INTROUVABLE, FctExportees.Entite_GetProp(ent, "adresse/ville", m_buf, TAILLE));
            // Both a missing intermediate entity and a path through a plain string value give
            // ERR_PROP_INTROUVABLE.
            Assert.Equal(CodeErreurEntite.ERR_PROP_INTROUVABLE, FctExportees.Entite_GetProp(ent, "nom/ville", m_buf, TAILLE));
        }

        [Fact]
        public void GetPropDefaut_DonneLeDefautSiAbsente()
        {
            Entite ent = Allouer();
            FctExportees.Entite_SetProp(ent, "nom", "Dupont");
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetPropDefaut(ent, "age", m_buf, TAILLE, "inconnu"));
            Assert.Equal("inconnu", Lire());
            // The default is ignored when the property exists.
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetPropDefaut(ent, "nom", m_buf, TAILLE, "inconnu"));
            Assert.Equal("Dupont", Lire());
        }

        [Fact]
        public void SetPropHandleEtGetPropHandle()
        {
            Entite parent = Allouer();
            Entite enfant = Allouer();
            bool estUnHandle;
            FctExportees.Entite_SetProp(enfant, "ville", "Lyon");
            FctExportees.Entite_SetProp(parent, "nom", "Dupont");
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_SetPropHandle(parent, "adresse", enfant));

            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetPropHandle(parent, "adresse", m_buf, TAILLE, out estUnHandle));
            Assert.True(estUnHandle);
            // The handle is written as decimal text; the test only requires it to parse as a
            // nonzero long.
            Assert.True(long.Parse(Lire()) != 0);
            // SetPropHandle stores the same instance the caller passed, so later changes to enfant
            // are visible through parent.
            Assert.Same(enfant, parent["adresse"]);
            Assert.Equal("Lyon", parent.GetProp<string>("adresse/ville"));

            // On a plain value, GetPropHandle acts like GetProp and clears estUnHandle.
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_GetPropHandle(parent, "nom", m_buf, TAILLE, out estUnHandle));
            Assert.False(estUnHandle);
            Assert.Equal("Dupont", Lire());
        }

        [Fact]
        public void LstProp_NomsSeparesEtTailleRequise()
        {
            Entite ent = Allouer();
            int taille = TAILLE;
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_LstProp(ent, m_buf, ref taille));
            // An entity with no properties yields an empty string and SUCCES.
            Assert.Equal("", Lire());

            FctExportees.Entite_SetProp(ent, "nom", "Dupont");
            FctExportees.Entite_SetProp(ent, "adresse/ville", "Lyon");
            taille = TAILLE;
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_LstProp(ent, m_buf, ref taille));
            // Names are joined with ';' in the order they were set, and a path contributes only
            // its top-level name.
            Assert.Equal("nom;adresse", Lire());
            // The written-back size counts the terminating null: "nom;adresse" is 11 characters,
            // so 12.
            Assert.Equal("nom;adresse".Length + 1, taille);
        }

        [Fact]
        public void DumpEntite_DeuxAppelsAvecLaTailleRequise()
        {
            Entite ent = Allouer();
            FctExportees.Entite_SetProp(ent, "nom", "Dupont");
            FctExportees.Entite_SetProp(ent, "adresse/ville", "Lyon");
            // Sub-entities are shown as "name =>" followed by their properties, indented one tab
            // deeper.
            string attendu = "nom = Dupont\nadresse =>\n\tville = Lyon\n";

            // With 4 bytes the call fails but copies "nom" (3 characters plus null) and writes
            // back 39, the 38-character dump plus its terminator.
            int taille = 4;
            Assert.Equal(CodeErreurEntite.ERR_BUFFER_TROP_PETIT, FctExportees.Entite_DumpEntite(ent, m_buf, ref taille));
            Assert.Equal("nom", Lire());
            Assert.Equal(attendu.Length + 1, taille);

            // The second call uses exactly the size written back, which is the intended two-call
            // protocol.
            IntPtr dump = Marshal.AllocHGlobal(taille);
            Assert.Equal(CodeErreurEntite.SUCCES, FctExportees.Entite_DumpEntite(ent, dump, ref taille));
            Assert.Equal(attendu, Marshal.PtrToStringAnsi(dump));
            Marshal.FreeHGlobal(dump);

            // ToString uses a different layout from the dump: each line carries a "\t\t# " prefix,
            // with one extra tab per nesting level.
            Assert.Equal("\t\t# nom = Dupont\n\t\t# adresse =>\n\t\t\t# ville = Lyon\n", ent.ToString());
        }
    }
}
