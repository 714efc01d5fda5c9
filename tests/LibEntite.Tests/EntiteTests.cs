/*
 * Checks the managed Entite API. Keys are case-insensitive, values read through GetProp<T> are
 * converted to int, int?, or an enum parsed by name, and a default applies only when the key is
 * absent. Conversion failures and missing keys raise ExceptionsEntite with distinct codes.
 * AjouterTout merges another entity by overwriting existing keys, and Contient follows slash
 * paths.
 */
using System;
using Xunit;

using LibEntite.Tools;
using LibEntite.Trace_Exception;

namespace LibEntite.Tests
{
    /// <summary>
    /// L'API managée de l'Entite.
    /// </summary>
    public class EntiteTests
    {
        [Fact]
        public void GetPropType_EntierEnumNullableEtDefaut()
        {
            Entite ent = new Entite();
            // Stored as the string "42"; GetProp<int> below does the conversion to an integer.
            ent["Age"] = "42";
            ent["code"] = "ERR_PROP_INVALIDE";

            Assert.Equal("42", ent["age"]);
            Assert.Equal(42, ent.GetProp<int>("age"));
            Assert.Equal((int?)42, ent.GetProp<int?>("AGE"));
            Assert.Equal(CodeErreurEntite.ERR_PROP_INVALIDE, ent.GetProp<CodeErreurEntite>("code"));
            // Default 7 is returned because "absente" does not exist; no exception is raised.
            Assert.Equal(7, ent.GetProp<int>("absente", 7));
        }

        [Fact]
        public void GetPropType_ValeurNonConvertible()
        {
            Entite ent = new Entite();
            ent["nom"] = "Dupont";
            Assert.Equal(CodeErreurEntite.ERR_PROP_INVALIDE, Assert.Throws<ExceptionsEntite>(() => ent.GetProp<int>("nom")).CodeErreur);
            Assert.Equal(CodeErreurEntite.ERR_PROP_INVALIDE, Assert.Throws<ExceptionsEntite>(() => ent.GetProp<CodeErreurEntite>("nom")).CodeErreur);
            // Without a default, a missing key gives ERR_PROP_INTROUVABLE rather than
            // ERR_PROP_INVALIDE.
            Assert.Equal(CodeErreurEntite.ERR_PROP_INTROUVABLE, Assert.Throws<ExceptionsEntite>(() => ent.GetProp<int>("absente")).CodeErreur);
        }

        [Fact]
        public void AjouterToutContientEtMap()
        {
            Entite ent = new Entite();
            ent["nom"] = "Dupont";
            ent["adresse/ville"] = "Lyon";
            Entite autre = new Entite();
            autre["nom"] = "Martin";
            // Stored as an int, not a string; the later Assert.Equal(30, ...) relies on the boxed
            // value keeping that type.
            autre["age"] = 30;

            ent.AjouterTout(autre);
            // A null source must be accepted and leave the entity unchanged.
            ent.AjouterTout(null);

            Assert.Equal("Martin", ent["nom"]);
            Assert.Equal(30, ent["age"]);
            // Three top-level keys remain (nom, adresse, age): the path key counts only as its
            // first segment, adresse.
            Assert.Equal(3, ent.Map.Count);
            Assert.True(ent.Contient("NOM"));
            Assert.True(ent.Contient("adresse/Ville"));
            Assert.False(ent.Contient("adresse/rue"));
            // nom holds a string, not a sub-entity, so a path through it is not found.
            Assert.False(ent.Contient("nom/ville"));
        }
    }
}
