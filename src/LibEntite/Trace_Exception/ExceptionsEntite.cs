using System;
using System.Collections.Generic;
using System.Text;

namespace LibEntite.Trace_Exception
{
    /// <summary>
    /// Type d'exception déclenchée par la libraire.
    /// </summary>
    public class ExceptionsEntite : ApplicationException
    {
        /// <summary>
        /// Code de l'exception.
        /// </summary>
        private CodeErreurEntite m_CodErr;

        /// <summary>
        /// Dictionnaire de correspondance des codes d'exception avec les libelles d'erreur.
        /// </summary>
        static SortedDictionary<CodeErreurEntite, string> s_TabLib = new SortedDictionary<CodeErreurEntite, string>();

        /// <summary>
        /// Constructeur statique qui remplit le dictionnaire de correspondance.
        /// </summary>
        static ExceptionsEntite()
        {
            // The table is filled once before the class is first used. ERR_INCONNUE must stay in
            // it because GetLibelle falls back to that entry.
            s_TabLib[CodeErreurEntite.SUCCES]               = "Aucune erreur.";
            s_TabLib[CodeErreurEntite.ERR_MEMOIRE]              = "Erreur liée à la memoire.";
            s_TabLib[CodeErreurEntite.ERR_PTR_INVALIDE]             = "Pointeur invalide.";
            s_TabLib[CodeErreurEntite.ERR_PARAMETRE_INVALIDE]                = "Paramètre invalide.";
            s_TabLib[CodeErreurEntite.ERR_BUFFER_TROP_PETIT]            = "Buffer trop petit.";
            s_TabLib[CodeErreurEntite.ERR_DATE_INVALIDE]          = "Format de date invalide.";
            s_TabLib[CodeErreurEntite.ERR_DOSSIER_INTROUVABLE]  = "Dossier introuvable.";
            s_TabLib[CodeErreurEntite.ERR_FICHIER_INTROUVABLE]  = "Fichier introuvable.";

            s_TabLib[CodeErreurEntite.ERR_DLL_NON_CHARGEE] = "Cette fonction requiert un chargement de la DLL.";

            s_TabLib[CodeErreurEntite.ERR_REPONSE_TLS_INATTENDUE] = "La réponse renvoyée par le téle-service n'est pas celle attendue.";
            s_TabLib[CodeErreurEntite.ERR_PROBLEME_CONNEXION] = "Un problème de connexion est survenu.";

            s_TabLib[CodeErreurEntite.ERR_NIR_INVALIDE] = "Le format du NIR est invalide.";

            s_TabLib[CodeErreurEntite.ERR_PROP_INTROUVABLE] = "Propriété inexistante.";
            s_TabLib[CodeErreurEntite.ERR_PROP_INVALIDE] = "Propriété invalide.";

            s_TabLib[CodeErreurEntite.ERR_AUCUNE_SESSION_AS] = "Il est nécessaire d'ouvrir une session AS.";

            s_TabLib[CodeErreurEntite.ERR_CERTIF_INTROUVABLE] = "Impossible de charger les certificats du magasin.";
            s_TabLib[CodeErreurEntite.ERR_CERTIF_SERVEUR_INVALIDE] = "Le certificat émis par le serveur est invalide.";
            s_TabLib[CodeErreurEntite.ERR_CERTIF_SERVEUR_REVOQUE] = "Le certificat émis par le serveur est révoqué.";
            s_TabLib[CodeErreurEntite.ERR_LISTE_REVOCATION_INVALIDE] = "La liste de révocation est invalide.";
            s_TabLib[CodeErreurEntite.ERR_CHAINE_CERTIF_INVALIDE] = "La chaîne de certification émise par le serveur est invalide.";

            s_TabLib[CodeErreurEntite.ERR_CV_DATE_NAISSANCE_INVALIDE] = "Le bénéficiaire a moins de 16 ans.";

            s_TabLib[CodeErreurEntite.ERR_ID_FACTURATION_INVALIDE] = "Le format de l'identifiant de facturation du PS est invalide.";

            s_TabLib[CodeErreurEntite.ERR_LISTES_NON_CHARGEES] = "Il est nécessaire de mettre à jour les listes de motifs/durées.";
            s_TabLib[CodeErreurEntite.ERR_DUREES_INTROUVABLE] = "Aucune durée indicative n'est disponible pour ce motif d'arrêt de travail.";
            s_TabLib[CodeErreurEntite.ERR_MOTIF_INTROUVABLE] = "Ce motif d'arrêt de travail est introuvable.";

            s_TabLib[CodeErreurEntite.ERR_INCONNUE]         = "Erreur inconnue.";
        }

        /// <summary>
        /// Constructeur basé sur un code d'erreur prédéfini dans CodeErreurEntite.
        /// </summary>
        /// <param name="CodErr">Code de l'erreur</param>
        public ExceptionsEntite(CodeErreurEntite CodErr)
            : base(GetLibelle(CodErr))
        {
            // The message is the table label, and the code is kept separately so exported
            // functions can return it.
            m_CodErr = CodErr;
        }

        /// <summary>
        /// Constructeur "custom" permettant de spécifier un message d'erreur customisé.
        /// </summary>
        /// <param name="CodErr">Code de l'erreur</param>
        /// <param name="Message">Message d'erreur</param>
        public ExceptionsEntite(CodeErreurEntite CodErr, string Message)
            : base(Message)
        {
            // This message replaces the table label, but GetLibelle on CodeErreur still returns
            // the table text.
            m_CodErr = CodErr;
        }

        /// <summary>
        /// Permet de récupérer le libellé intégré à la dll depuis un code d'erreur en paramètre.
        /// </summary>
        /// <param name="CodErr">Code de l'erreur</param>
        /// <returns>Le libellé permettant d'expliquer l'erreur</returns>
        public static string GetLibelle(CodeErreurEntite CodErr)
        {
            // Unmapped codes, such as an arbitrary short cast in Entite_GetLibelleErreur, get the
            // ERR_INCONNUE label instead of throwing.
            if (!s_TabLib.ContainsKey(CodErr)) return s_TabLib[CodeErreurEntite.ERR_INCONNUE];
            return s_TabLib[CodErr];
        }

        /// <summary>
        /// Accesseur du code d'erreur
        /// </summary>
        public CodeErreurEntite CodeErreur
        {
            get { return m_CodErr; }
        }

        /// <summary>
        /// Surcharge du ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder Res = new StringBuilder();
            // The code prints as its enum name, or as a number if the value is not defined.
            Res.AppendLine("[Exception] Code    : " + CodeErreur);
            // TargetSite is empty for an exception that was built but never thrown.
            Res.AppendLine("            Source  : " + TargetSite);
            Res.AppendLine("            Message : " + Message);
            return Res.ToString();
        }
    }
}
