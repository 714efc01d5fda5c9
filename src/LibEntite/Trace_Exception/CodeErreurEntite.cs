/*
 * Lists the error codes carried by ExceptionsEntite, stored as short, where zero means success,
 * every failure is negative, and codes are grouped in ranges by area.
 */
using LibEntite.Properties;


namespace LibEntite.Trace_Exception
{
    public enum CodeErreurEntite : short
    {
        SUCCES = 0,
        ERR_MEMOIRE = -1,
        ERR_PTR_INVALIDE = -2,
        ERR_PARAMETRE_INVALIDE = -3,
        ERR_BUFFER_TROP_PETIT = -4,
        ERR_DATE_INVALIDE = -5,
        ERR_DOSSIER_INTROUVABLE = -6,
        ERR_FICHIER_INTROUVABLE = -7,
        ERR_DLL_NON_CHARGEE = -10,
        ERR_REPONSE_TLS_INATTENDUE = -11,
        ERR_PROBLEME_CONNEXION = -12,

        ERR_NIR_INVALIDE = -20,

        /// <summary>
        /// These two are the codes Entite raises: -30 when a key or path segment is absent, -31
        /// when a stored value cannot be converted to the requested type.
        /// </summary>
        ERR_PROP_INTROUVABLE = -30,
        ERR_PROP_INVALIDE = -31,

        ERR_AUCUNE_SESSION_AS = -40,

        ERR_CERTIF_INTROUVABLE = -60,
        ERR_CERTIF_SERVEUR_INVALIDE = -61,
        ERR_CERTIF_SERVEUR_REVOQUE = -62,
        ERR_LISTE_REVOCATION_INVALIDE = -63,
        ERR_CHAINE_CERTIF_INVALIDE = -64,


        ERR_CV_DATE_NAISSANCE_INVALIDE = -70,

        ERR_ID_FACTURATION_INVALIDE = -80,

        ERR_LISTES_NON_CHARGEES = -90,

        ERR_DUREES_INTROUVABLE = -91,

        ERR_MOTIF_INTROUVABLE = -92,

       /// <summary>
       /// Catch-all code, placed well below the grouped ranges.
       /// </summary>
       ERR_INCONNUE = -1000
    }
}
