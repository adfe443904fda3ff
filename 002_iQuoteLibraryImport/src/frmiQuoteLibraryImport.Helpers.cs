/*
 * Cleans and checks the data lists of an import, resolves suppliers by name and switches the
 * form's controls. RemoveNotValidNavigations runs three filter passes in a fixed order and hands
 * each pass's matches to RemoveItemsFromCollections. That method removes the navigations and their
 * linked articles and description entries from the caller's lists in place, so every later pass
 * and the caller see the shortened lists. The price list and price checks return false for a
 * missing or duplicate entry, and a duplicate also writes a log line. Disable and enable go
 * through Control.Invoke, so a worker thread can call them around an import.
 */
namespace iQuoteLibraryImport {
    using EmbeddedResources;
    using velsaVex.BLL;
    using velsaVex.Models;
    using iQuoteLibraryImport.Properties;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;

    public partial class frmiQuoteLibraryImport : Form {
        public void RemoveNotValidNavigations(List<Navigazione> Navigazioni, List<Articolo> Articoli, List<ArticoloDescrizione> ArticoliDescrizione, string LogFileName) {
            // filterState holds a reference to the same Navigazioni list, not a copy, so once a
            // pass removes items, its Navigations no longer contains them either.
            NavigationFilterState filterState = new NavigationFilterState();
            filterState.Navigations = Navigazioni;
            // With fewer than two navigations no pass runs at all, not even the orphan pass.
            if (Navigazioni == null || Navigazioni != null && Navigazioni.Count < 2) {
                return;
            }

            // ToList evaluates the predicate over the whole list before anything is removed, so
            // one pass's removals cannot change which items that same pass matches.
            List<Navigazione> orphanNavigations = Navigazioni.Where(filterState.HasOrphanNavigation).ToList();
            if (orphanNavigations != null) {
                if (orphanNavigations.Count > 0) {
                    RemoveItemsFromCollections(orphanNavigations, Navigazioni, Articoli, ArticoliDescrizione, NavigationRemoveType.WithoutReferences, LogFileName);
                }
            }

            List<Navigazione> articleChildNavigations = Navigazioni.Where(filterState.HasArticleChildNavigation).ToList();
            if (articleChildNavigations != null) {
                if (articleChildNavigations.Count > 0) {
                    RemoveItemsFromCollections(articleChildNavigations, Navigazioni, Articoli, ArticoliDescrizione, NavigationRemoveType.SubNavigations, LogFileName);
                }
            }

            // This grouping is lazy but is enumerated before the removal below, over the list left
            // after the orphan and sub-navigation passes. Only navigations that have a next id are
            // grouped, so those without one are never treated as duplicates.
            IEnumerable<IGrouping<Guid, Navigazione>> navigationsByNextId = Navigazioni.Where(DelegateCache.Instance.HasNext).GroupBy(DelegateCache.Instance.GetNextId);
            if (navigationsByNextId != null) {
                if (navigationsByNextId.Where(x => x.Count() >= 2).Any()) {
                    List<Navigazione> lstNavigationToRemove = new List<Navigazione>();
                    // GroupBy keeps source order inside each group, so the navigation met first in
                    // the list is kept and the rest are removed. Example: A, B and C share the
                    // same next id, so A stays and B and C go.
                    foreach (IGrouping<Guid, Navigazione> item in navigationsByNextId) {
                        int i = 0;

                        if (item != null) {
                            if (item != null && item.Count() >= 2) {
                                foreach (Navigazione navigation in item) {
                                    if (i == 0) {
                                        i = i + 1;
                                    }
                                    else {
                                        lstNavigationToRemove.Add(navigation);
                                        i = i + 1;
                                    }
                                }
                            }
                        }
                    }

                    if (lstNavigationToRemove != null) {
                        if (lstNavigationToRemove.Count > 0) {
                            RemoveItemsFromCollections(lstNavigationToRemove, Navigazioni, Articoli, ArticoliDescrizione, NavigationRemoveType.DuplicatedNavigations, LogFileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each navigation, removes it and then every article and description whose Id equals
        /// the navigation's article Id, so linked entries are dropped with it. A null Articoli or
        /// ArticoliDescrizione is skipped, and so is a navigation without an article.
        /// </summary>
        public void RemoveItemsFromCollections(List<Navigazione> ItemsToRemove, List<Navigazione> Navigazioni, List<Articolo> Articoli, List<ArticoloDescrizione> ArticoliDescrizione, NavigationRemoveType nrt, string LogFileName) {
            if (ItemsToRemove != null) {
                if (ItemsToRemove.Count > 0) {
                    // An exception on one item, such as a null Navigazioni, clears this flag but
                    // does not stop the loop, so the remaining items are still processed.
                    Boolean OperationOK = true;
                    foreach (Navigazione item in ItemsToRemove) {
                        try {
                            Boolean deletedNavigation = Navigazioni.Remove(item);

                            if (Articoli != null) {
                                if (item.Articolo != null) {
                                    List<Articolo> list = Articoli.Where(x => x.Id == item.Articolo.Id).ToList();
                                    if (list != null) {
                                        if (list.Count > 0) {
                                            foreach (Articolo itemToRemove in list) {
                                                Boolean deletedFromArticoli = Articoli.Remove(itemToRemove);
                                            }
                                        }
                                    }
                                }
                            }

                            if (ArticoliDescrizione != null) {
                                if (item.Articolo != null) {
                                    // Description entries are matched on their own Id against the
                                    // article Id, not through an article reference.
                                    List<ArticoloDescrizione> list = ArticoliDescrizione.Where(x => x.Id == item.Articolo.Id).ToList();
                                    if (list != null) {
                                        if (list.Count > 0) {
                                            foreach (ArticoloDescrizione itemToRemove in list) {
                                                Boolean deletedFromArticliDescrizione = ArticoliDescrizione.Remove(itemToRemove);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch {
                            OperationOK = false;
                        }
                    }

                    // The log line is written only when every item succeeded, and the message is
                    // picked by nrt. For any nrt other than the three handled here, textLog stays
                    // null.
                    string textLog = null;
                    if (OperationOK) {
                        if (nrt == NavigationRemoveType.WithoutReferences) {
                            textLog = Resources.Messaggio_Navigazioni_senza_riferimenti;
                        }

                        if (nrt == NavigationRemoveType.SubNavigations) {
                            textLog = Resources.Messaggio_Sotto_navigazioni;
                        }

                        if (nrt == NavigationRemoveType.DuplicatedNavigations) {
                            textLog = Resources.Messaggio_Navigazioni_duplicate;
                        }

                        ImportValidator.AppendLog(LogFileName, textLog, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a missing price list or one whose Descrizione already exists in Listini. A
        /// null Listini counts as empty, so the price list is added.
        /// </summary>
        public bool CheckIfPriceListToAdd(List<Listino> Listini, Listino Listino, string LogFileName, long pqID) {
            if (Listino == null) {
                return false;
            }

            if (Listini != null) {
                // Matching uses Descrizione only; the log line also shows the quote id for the
                // reader.
                if (Listini.Where(x => x.Descrizione == Listino.Descrizione).Any()) {
                    string textLog = string.Format(Resources.Messaggio_Listino_Price_Quote, Listino.Descrizione, pqID);
                    ImportValidator.AppendLog(LogFileName, textLog, false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false for a null price, or for one whose article code, price list description
        /// and amount all match an existing entry, and logs that case. Example: same code and
        /// description but a different amount returns true. Each existing entry and the candidate
        /// need Articolo and Listino set, because they are dereferenced.
        /// </summary>
        public bool CheckIfPriceListPriceToAdd(List<PrezzoListino> PrezziListino, PrezzoListino PrezzoListino, string LogFileName) {
            if (PrezzoListino == null) {
                return false;
            }

            if (PrezziListino != null) {
                if (PrezziListino.Where(x => x.Articolo.Codice == PrezzoListino.Articolo.Codice
                    && x.Listino.Descrizione == PrezzoListino.Listino.Descrizione
                    && x.Prezzo == PrezzoListino.Prezzo
                    ).Any()) {
                    string textLog = string.Format(Resources.Messaggio_Prezzo_listino_uguale, PrezzoListino.Articolo.Codice, PrezzoListino.Listino.Descrizione, PrezzoListino.Prezzo);
                    ImportValidator.AppendLog(LogFileName, textLog, false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up a supplier by exact, case-sensitive name. When none matches, it creates an
        /// active supplier with a new Guid and adds it to Fornitori, so a later call with the same
        /// name returns that same object. Fornitori must not be null, and an empty name returns
        /// null without a lookup.
        /// </summary>
        public Anagrafica GetFornitoreFromPQ(string FornitorePQ, List<Anagrafica> Fornitori) {
            if (string.IsNullOrEmpty(FornitorePQ)) {
                return null;
            }

            //check if FornitorePQ is already in fornitori
            Anagrafica PQInFornitori = Fornitori.Where(x => x.Ragionesociale == FornitorePQ).FirstOrDefault();
            if (PQInFornitori != null) {
                return PQInFornitori;
            }

            Anagrafica newPQ = new Anagrafica() { Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore, Status = Stato.Attivo, Ragionesociale = FornitorePQ };
            Fornitori.Add(newPQ);
            return newPQ;
        }

        public string GetFilePhotoOrFileDwgName(string filepath) {
            if (string.IsNullOrEmpty(filepath)) {
                return null;
            }

            // Only a path with exactly three backslash-separated parts is cut down to its last
            // part. Example: "a\b\c.jpg" becomes "c.jpg", while "a\c.jpg" and "x\a\b\c.jpg" are
            // returned unchanged.
            string[] lstPath = filepath.Split('\\');
            if (lstPath != null) {
                if (lstPath.Count() == 3) {
                    return lstPath.Last();
                }
            }

            return filepath;
        }

        public void DisableAllControls() {
            // Invoke runs each change on the thread that owns the control and waits for it to
            // finish, so the controls are locked and the progress bar is shown before this method
            // returns.
            this.DataSourceTextBox.Invoke(new Action(this.DisableDataSourceTextBox));
            this.ServiceTextBox.Invoke(new Action(this.DisableServiceTextBox));
            this.FilePathTextBox.Invoke(new Action(this.DisableFilePathTextBox));
            this.ExtraOptionCheckBox.Invoke(new Action(this.DisableExtraOptionCheckBox));
            this.OverwriteCheckBox.Invoke(new Action(this.DisableUseCredentialsCheckBox));
            this.ImportButton.Invoke(new Action(this.DisableImportButton));
            this.ImportProgressBar.Invoke(new Action(this.ShowImportProgressBar));
        }

        public void EnableAllControls() {
            // Mirrors DisableAllControls step for step and hides the progress bar again.
            this.DataSourceTextBox.Invoke(new Action(this.EnableDataSourceTextBox));
            this.ServiceTextBox.Invoke(new Action(this.EnableServiceTextBox));
            this.FilePathTextBox.Invoke(new Action(this.EnableFilePathTextBox));
            this.ExtraOptionCheckBox.Invoke(new Action(this.EnableExtraOptionCheckBox));
            this.OverwriteCheckBox.Invoke(new Action(this.EnableUseCredentialsCheckBox));
            this.ImportButton.Invoke(new Action(this.EnableImportButton));
            this.ImportProgressBar.Invoke(new Action(this.HideImportProgressBar));
        }

        private void BrowseSourceFolder(object sender, EventArgs e) {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            // On cancel the text box keeps its previous value.
            if (dialog.ShowDialog() == DialogResult.OK) {
                this.FilePathTextBox.Text = dialog.SelectedPath;
            }
        }

        private void BrowseDestinationFolder(object sender, EventArgs e) {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == DialogResult.OK) {
                // The chosen destination folder is written into LogTextBox.
                this.LogTextBox.Text = dialog.SelectedPath;
            }
        }

        protected override void Dispose(bool disposing) {
            // The components container is disposed only on an explicit Dispose (disposing is true)
            // and only if it exists. The base class always cleans up its own resources afterwards.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
