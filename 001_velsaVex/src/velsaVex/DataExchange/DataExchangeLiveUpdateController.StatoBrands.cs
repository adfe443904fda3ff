/*
 * Builds the lists shown by the live-update screen by merging what the group server reports with
 * what the local database already holds. Both methods read the group credentials from an
 * IQuoteContext and throw when the group user is empty, then call GenericClient for the remote
 * data. GetApplicazioniDispnibiliSistema turns the server's enabled-application bit flags into one
 * entry per supported CAD, CAD-language and Revit version, carrying over the stored selection.
 * GetStatoBrands returns the server's brand list, with each brand's state replaced by that of the
 * matching local System brand.
 */
using ArticleImport;
using velsaVex.Clients;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using velsaVex.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
    {
        #region GetApplicazioniDispnibiliSistema

        /// <summary>
        /// Returns one entry per qualifying version for each update family the group has enabled,
        /// with CAD base, CAD language and Revit entries appended in that order.
        /// </summary>
        private async Task<List<ApplicazioniDisponibili>> GetApplicazioniDispnibiliSistema()
        {
            GenericClient objClient = null;

            List<ApplicazioniDisponibili> applicazioniList = new List<ApplicazioniDisponibili>();

            List<ApplicazioniDisponibili> brandsSistema;

            // The context is needed only for the credentials and the stored selections, so it is
            // disposed before the remote call, which uses just the client built here.
            using (var db = new IQuoteContext())
            {
                if (!string.IsNullOrEmpty(db.GroupUser))
                {
                    objClient = new GenericClient(db.GroupUser, db.GroupPassword);
                }
                else
                {
                    throw new System.Exception(CommonMessages.GroupUserEmpty);
                }

                brandsSistema = this.GetApplicazioniDisponibili(db);
            }

            var applicazioniDisponibili = await objClient.GetApplicazioniDispnibiliGruppo();

            // Cad
            IEnumerable<VersioneCad> vCad = Enum.GetValues(typeof(VersioneCad)).Cast<VersioneCad>();
            // Max on an enum compares the underlying numeric values, so the newest CAD version is
            // the member with the highest value once NONE is excluded.
            VersioneCad currentVersioneCad = vCad.Where(x => x != VersioneCad.NONE).Max();

            var versioneCadInt = this.GetVersioneInt(currentVersioneCad.ToString());

            // The newest version and the three before it are offered. For example, if the newest
            // converts to 2024, then 2021 through 2024 qualify.
            var supportedVersioneCad = versioneCadInt - 3;

            // EnumsApplicazioni is a bit mask, so this block runs whenever the
            // AggiornamentiCADBase bit is set, whatever other bits are also present.
            if ((applicazioniDisponibili.EnumsApplicazioni & (int)CommonEnums.EnumApplicazioni.AggiornamentiCADBase) == (int)CommonEnums.EnumApplicazioni.AggiornamentiCADBase)
            {
                string cadDescrMask = "Maschere Cad - compatibili versione ";
                // Versions are visited in the text order of their enum member names, not in
                // numeric order.
                var cadList = vCad.Where(x => x != VersioneCad.NONE)
                                  .OrderBy(x => x.ToString());
                foreach (var versione in cadList)
                {
                    var versioneInt = GetVersioneInt(versione.ToString());

                    // A stored row counts only if both the CAD version and the exact application
                    // value match, so rows of other families for the same version are ignored.
                    var esistente = brandsSistema.FirstOrDefault(x => x.VersioneC == versione && x.EnumsApplicazioni == (int)CommonEnums.EnumApplicazioni.AggiornamentiCADBase);

                    if (versioneInt <= versioneCadInt && versioneInt >= supportedVersioneCad)
                    {
                        ApplicazioniDisponibili app = new ApplicazioniDisponibili();

                        app.Descrizione = cadDescrMask + this.GetVersioneInt(versione.ToString());
                        app.VersioneC = versione;
                        app.VersioneR = VersioneRevit.NONE;
                        app.EnumsApplicazioni = (int)CommonEnums.EnumApplicazioni.AggiornamentiCADBase;
                        // A version with no stored row defaults to selected; otherwise the stored
                        // choice is kept.
                        app.Selected = esistente == null || esistente.Selected;
                        app.VersioneCAD = versioneInt;
                        applicazioniList.Add(app);
                    }
                }
            }

            if ((applicazioniDisponibili.EnumsApplicazioni & (int)CommonEnums.EnumApplicazioni.AggiornamentiCADLanguage) == (int)CommonEnums.EnumApplicazioni.AggiornamentiCADLanguage)
            {

                var cadLanguageList = vCad.Where(x => x != VersioneCad.NONE)
                                          .OrderBy(x => x.ToString());
                foreach (var versione in cadLanguageList)
                {
                    var lang = GetCadLanguage(versione.ToString());

                    // Here the stored row is matched by CAD version and language only, not by
                    // application value.
                    var esistente = brandsSistema.FirstOrDefault(x => x.VersioneC == versione && x.Language == lang);

                    var versioneInt = GetVersioneInt(versione.ToString());

                    if (versioneInt >= supportedVersioneCad)
                    {
                        // A version above the newest ends the whole loop rather than skipping just
                        // that version, so versions later in the name order are not added.
                        if (versioneInt > versioneCadInt) break;

                        ApplicazioniDisponibili app = new ApplicazioniDisponibili();

                        app.Descrizione = $@"Maschere Cad - compatibili versione {GetVersioneInt(versione.ToString())} Versioning L:" + lang;
                        app.VersioneC = versione;
                        app.VersioneR = VersioneRevit.NONE;
                        app.EnumsApplicazioni = (int)CommonEnums.EnumApplicazioni.AggiornamentiCADLanguage;
                        app.Selected = esistente == null || esistente.Selected;
                        app.VersioneCAD = versioneInt;
                        app.Language = lang;
                        applicazioniList.Add(app);
                    }
                }
            }


            // REVIT
            IEnumerable<VersioneRevit> vReivt = Enum.GetValues(typeof(VersioneRevit)).Cast<VersioneRevit>();
            VersioneRevit currentVersioneReivt = vReivt.Where(x => x != VersioneRevit.NONE).Max();

            var versioneRevitInt = this.GetVersioneInt(currentVersioneReivt.ToString());

            // The same variable is reused for the Revit window, which runs from three below the
            // newest Revit version up to the newest.
            supportedVersioneCad = versioneRevitInt - 3;

            if ((applicazioniDisponibili.EnumsApplicazioni & (int)CommonEnums.EnumApplicazioni.AggiornamentiRevit) == (int)CommonEnums.EnumApplicazioni.AggiornamentiRevit)
            {
                var reviteList = vReivt.Where(x => x != VersioneRevit.NONE)
                                  .OrderBy(x => x.ToString());
                foreach (var versione in reviteList)
                {
                    var versioneInt = GetVersioneInt(versione.ToString());

                    // Revit rows are matched by Revit version alone.
                    var esistente = brandsSistema.FirstOrDefault(x => x.VersioneR == versione);

                    if (versioneInt <= versioneRevitInt && versioneInt >= supportedVersioneCad)
                    {


                        ApplicazioniDisponibili app = new ApplicazioniDisponibili();

                        app.Descrizione = $@"Maschere Revit - compatibili versione {GetVersioneInt(versione.ToString())}";
                        app.VersioneR = versione;
                        app.VersioneC = VersioneCad.NONE;
                        app.EnumsApplicazioni = (int)CommonEnums.EnumApplicazioni.AggiornamentiRevit;
                        app.Selected = esistente == null || esistente.Selected;
                        app.VersioneRevit = versioneInt;
                        applicazioniList.Add(app);
                    }
                }
            }


            return applicazioniList;
        }


        #endregion

        #region GetStatoBrands

        /// <summary>
        /// Returns the server's brand list rather than the local rows; local data contributes only
        /// the StatoBrand values.
        /// </summary>
        public async Task<List<Brand>> GetStatoBrands()
        {

            using (var db = new IQuoteContext())
            {
                GenericClient objClient = null;
                if (!string.IsNullOrEmpty(db.GroupUser))
                {
                    objClient = new GenericClient(db.GroupUser, db.GroupPassword);
                }
                else
                {
                    throw new System.Exception(CommonMessages.GroupUserEmpty);
                }

                var brands = await objClient.GetListaBrands();
                
                // Only local brands of type System are read, so other local brands never affect
                // the result.
                var brandsSystem = db.Brands.Where(x=>x.Tipo == TipoBrand.System).ToList();

                foreach (var brand in brandsSystem) 
                {
                    // faccio il join tramite linq tra Codice da aggiornare e Codice recuperato dall'operazione a monte.
                    var brandRefreshed = brands.FirstOrDefault(x => x.Codice == brand.Codice);

                    if (brandRefreshed != null)
                    {
                        // Aggiorno lo stato.
                        brandRefreshed.StatoBrand = brand.StatoBrand;
                    }

                }

                db.Dispose();

                return brands;

            }
        }

        #endregion

    }
}
