using DevExpress.Web.Internal;
using velsaVex.Enums;
using velsaVex.Models;
using iQuoteSQLiteManager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// LiveUpdate è la classe che gestisce la generazione del LiveUpdateBuild.csv
    /// </summary>
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
    {
        /// <summary>
        /// Verifica i CommonFiles del programma rispetto alle versioni presenti e alle applicazioni abilitate
        /// </summary>
        /// <param name="liveUpdateBuild"></param>
        /// <param name="provenienza"></param>
        /// <param name="IDApplication"></param>
        /// <param name="pp"></param>
        /// <returns></returns>
        private async Task CampionaCommonFilesProgramma(List<FileAggiornamento> liveUpdateBuild, bool provenienza, Guid? IDApplication, double pp = 100d)
        {
            await Task.Run(() =>
            {
                //provenienza
                //true - ok arriva da backoffice
                //false - ok arriva da iQuote
                var TabellaConfrontoCommon = new List<(string Percorso, string CodiceIxmerel)>();
                // Both lists are merged into one, and the code column ("_Common" or
                // "_WindoorCommon") tells the two groups apart.
                TabellaConfrontoCommon.AddRange(SharedValues.GetCommonToValidate());
                TabellaConfrontoCommon.AddRange(SharedValues.GetWindoorToValidate());

                // The enabled applications are read once here, before the parallel loop, so the
                // loop itself never touches the database.
                var ApplicazioniAbilitate = ConfigurationToolController.Do_specific_query<ApplicazioniDisponibili>(SQL_Queries.GetApplicazioniAbilitate_ByGUID, new() { (Guid)IDApplication })?.ToList();
                Title = "Verifica CommonFiles";
                Message = "Controllo dei file...";

                #region Collego get Dati
                using (GetDatiController cnt = new GetDatiController())
                {
                    // TOT counts entries whose folder is one of the comparison codes and serves
                    // only as the progress denominator.
                    double TOT = liveUpdateBuild.Count(c => TabellaConfrontoCommon.Select(x => x.CodiceIxmerel).Distinct().ToList().Contains(c.Cartella));
                    double perc = 0;
                    double i = 0;

                    var FilesDaRimuovere = new List<FileAggiornamento>();
                    HashSet<string> setCommon = TabellaConfrontoCommon
                        .Where(c => c.CodiceIxmerel == "_Common")
                        .Select(c => Path.GetFileNameWithoutExtension(c.Percorso))
                        .ToHashSet(); // per le lookup veloci

                    HashSet<string> setOEM = TabellaConfrontoCommon
                        .Where(c => c.CodiceIxmerel == "_WindoorCommon")
                        .Select(c => Path.GetFileNameWithoutExtension(c.Percorso))
                        .ToHashSet();

                    // Riunione delle due liste e unione in un HashSet, processamento solo dei file necessari
                    var Applications = liveUpdateBuild
                    .Where(c => setCommon.Contains(c.Cartella) || setOEM.Contains(c.Cartella))
                    .ToArray();

                    // PArallel safe. No acceso DB in loop
                    Parallel.ForEach(Applications, item =>
                    {
                        // The percentage is scaled by pp so this step can report its share of a
                        // larger progress bar. For example, i = 5, TOT = 20 and pp = 100 give 25.
                        perc = Math.Round((i / TOT) * pp);
                        Message = "Controllo dei file..." + perc + "%";

                        // Only CAD comp-common files get the version check. All other files are
                        // added to FilesConfrontati with their selection unchanged.
                        if (item.NomeFile.ToLower().Contains(MaterialiFile.CAD_COMP_COMMON_NAME))
                        {
                            //A seconda dell'applicazione a cui è abilitato il prodotto, non si aggiorna o meno l'_Common e OEM_Common

                            //Versione di aggiornamento o uguali?? verifico se superiori!!

                            var TipoAggiornamento = cnt.VerificaStandardVersioning(TabellaConfrontoCommon, item.NomeFile, item.Cartella, item.VersioneFile);

                            switch (TipoAggiornamento.Aggiorna)
                            {
                                case true:
                                    // This block is skipped only when the check returns no GUID
                                    // and the file is still selected. Old copies are flagged for
                                    // removal only for a selected file whose check reports
                                    // RemovedFile.
                                    if (!(string.IsNullOrEmpty(TipoAggiornamento.GUID) && item.Selected))
                                    {
                                        //C'è il GUID quindi devo solo rimuovere eventualmente il vecchio. Considero la data di Modifca dei files
                                        if (item.Selected && TipoAggiornamento.RemovedFile)
                                        {
                                            //aggiorno la versione con GUID
                                            foreach (var itm in FilesDaRimuovere)
                                            {
                                                itm.GuidRemove = true;
                                            }
                                        }
                                    }

                                    // A newer version alone is not enough. The file is also
                                    // deselected when it does not match the CAD or Revit version,
                                    // or the language, of the enabled applications.
                                    if (!ValidaCopiaCompCommon(
                                            item,
                                            ApplicazioniAbilitate,
                                            TipoAggiornamento.TipoSW
                                    ))
                                    {
                                        item.Selected = false;
                                    }
                                    break;
                                // The installed version is already current, so nothing is copied.
                                case false:
                                    item.Selected = false;
                                    break;
                            }
                        }
                        // Parallel.ForEach runs this body on several threads at once, and List<T>
                        // is not thread-safe, so every add to the shared FilesConfrontati list has
                        // to go through this lock.
                        lock (FilesConfrontati) FilesConfrontati.Add(item);
                        i++;
                    });
                    // Semplicemente segna come da rimuovere sostituendo uno oggetto completo query al DB questo incapsula un acceso al thread sql -> Non PARALLEL
                    foreach (var item in FilesDaRimuovere)
                    {
                        // This runs after the parallel loop has finished, on one thread, so no
                        // lock is needed.
                        FilesConfrontati.Add(item);
                    }
                }
                #endregion
            });
        }

        /// <summary>
        /// Funzione specifica per la valida la copia del comp_common per i file CAD
        /// </summary>
        /// <param name="file"></param>
        /// <param name="applicazioniAbilitate"></param>
        /// <param name="tipoSoftware"></param>
        /// <returns></returns>
        private bool ValidaCopiaCompCommon(FileAggiornamento file, List<ApplicazioniDisponibili> applicazioniAbilitate, TipoSoftware tipoSoftware)
        {
            // A CAD or Revit file starts deselected and is kept only when it matches an enabled
            // application. Software types other than CAD and Revit keep their selection.
            var selected = tipoSoftware != TipoSoftware.Cad_App && tipoSoftware != TipoSoftware.Cad_OEM && tipoSoftware != TipoSoftware.Revit;
            var versione = "";
            foreach (var item in applicazioniAbilitate.Where(c => c.Selected))
            {
                switch (tipoSoftware)
                {
                    case TipoSoftware.Cad_App:
                        versione = item.VersioneCAD.ToString();
                        if (file.NomeFile.Contains(versione))
                        {
                            selected = item.Selected;
                        }
                        break;
                    case TipoSoftware.Cad_OEM:
                        versione = item.VersioneCAD.ToString();
                        // An OEM file must carry both the CAD version and the application language
                        // in its name. Both are substring matches and are case-sensitive.
                        if (file.NomeFile.Contains(versione) &&
                            file.NomeFile.Contains(item.Language))
                        {
                            selected = item.Selected;
                        }
                        break;
                    case TipoSoftware.Revit:
                        versione = item.VersioneRevit.ToString();
                        if (file.NomeFile.Contains(versione))
                        {
                            selected = item.Selected;
                        }
                        break;
                    default:
                        selected = true;
                        break;
                }
            }
            return selected;
        }
    }
}
