using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EmbeddedResources;
using velsaVex.Models;

namespace iQuoteLibraryImport
{
    public partial class frmiQuoteLibraryImport : Form
    {
        /// <summary>
        /// Returns false for a missing article or one whose Codice is already in Articoli; the
        /// rejected row is logged with its ProQuote id.
        /// </summary>
        public bool CheckIfArticleToAdd(List<Articolo> Articoli, Articolo Articolo, string LogFileName, long pqID) {
            if (Articolo == null) {
                return false;
            }

            if (Articoli != null) {
                if (Articoli.Where(x => x.Codice == Articolo.Codice).Any()) {
                    string textLog = string.Format("Articolo ApplicationID: {0} non importato perchè il codice '{1}' è già presente.", pqID, Articolo.Codice);
                    ImportValidator.AppendLog(LogFileName, textLog, false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// One description per article code and language: a second one is logged and not added.
        /// </summary>
        public bool CheckIfArticleDescriptionToAdd(List<ArticoloDescrizione> ArticoliDescrizione, ArticoloDescrizione ArticoloDescrizione, string LogFileName, long pqID) {
            if (ArticoloDescrizione == null) {
                return false;
            }

            if (ArticoliDescrizione != null) {
                if (ArticoliDescrizione.Where(x => x.RifArticolo.Codice == ArticoloDescrizione.RifArticolo.Codice
                    && x.RifLanguage.DescrizioneBreve == ArticoloDescrizione.RifLanguage.DescrizioneBreve).Any()) {
                    string textLog = string.Format("Descrizione ApplicationID: {0} non importata perchè l'articolo '{1}' ha già una descrizione in lingua '{2}'.", pqID, ArticoloDescrizione.RifArticolo.Codice, ArticoloDescrizione.RifLanguage.DescrizioneBreve);
                    ImportValidator.AppendLog(LogFileName, textLog, false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The same accessory may be linked to an article only once, matched by the two codes.
        /// </summary>
        public bool CheckIfItemAccessoryToAdd(List<ArticoloLegameAccessorio> Legami, ArticoloLegameAccessorio Legame, string LogFileName, long pqID) {
            if (Legame == null) {
                return false;
            }

            if (Legami != null) {
                if (Legami.Where(x => x.RifArticolo.Codice == Legame.RifArticolo.Codice
                    && x.RifAccessorio.Codice == Legame.RifAccessorio.Codice).Any()) {
                    string textLog = string.Format("Accessorio ApplicationID: {0} non importato perchè l'articolo '{1}' ha già l'accessorio '{2}'.", pqID, Legame.RifArticolo.Codice, Legame.RifAccessorio.Codice);
                    ImportValidator.AppendLog(LogFileName, textLog, false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Holds the navigation list so its filters can be passed to Where as method groups.
        /// </summary>
        private sealed class NavigationFilterState
        {
            public List<Navigazione> Navigations;

            /// <summary>
            /// True for an entry with no Next and no Parent that no other entry points at.
            /// </summary>
            internal bool HasOrphanNavigation(Navigazione navigation)
                => navigation.Next == null && navigation.Parent == null
                && !Navigations.Where(n => (n.Next != null && n.Next.Id == navigation.Id) || (n.Parent != null && n.Parent.Id == navigation.Id)).Any();

            /// <summary>
            /// True for an entry holding a plain article that another entry names as its Parent.
            /// </summary>
            internal bool HasArticleChildNavigation(Navigazione navigation)
                => navigation.Articolo != null && navigation.Articolo.Type == TipoArticolo.Articolo
                && Navigations.Where(n => n.Parent != null && n.Parent.Id == navigation.Id).Any();
        }

        /// <summary>
        /// Matches an article already in the exchange against a row of the folder's contained
        /// articles by its code (column G, as in the other ProQuote tables).
        /// </summary>
        private sealed class ArticleCodeMatcher
        {
            public DataRow Row;

            internal bool MatchesArticleCodeAlternate(Articolo articolo) => articolo.Codice == ToStringOrNull(Row["G"]);
        }
    }
}
