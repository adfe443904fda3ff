/*
 * Serves data-bound pages by turning controller calls into plain lists and values for offers,
 * users, workgroups, currencies, calculation types and units of measurement. Several offer methods
 * first look up a database context by session id in MainPage.contextsBySession and pass it to an
 * OffertaTestataController, while the rest build their controllers with default constructors. The
 * class holds no fields beyond a constant RTF template, so its methods share no state and need no
 * call order. Error handling varies: some methods log and return null, some only return null, and
 * the rest let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Collections.Concurrent;
using System.Threading;
using System.Web.Http;
using System.ComponentModel;

using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.Controllers;
using velsaVex.Frontend;
using System.Linq.Expressions;
using System.Globalization;
using System.Xml.Linq;
using System.Diagnostics.Contracts;
using System.Xml.XPath;

namespace velsaVex.BLL
{
    [DataObject]
    public partial class OfferteTestataBLL
    {
        /// <summary>
        /// Returned by GetOpeningClosingText when an offer has no stored text, so the caller gets
        /// an RTF document instead of an empty array.
        /// </summary>
        private const string DefaultRtfTemplate = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\nouicompat\\deflang1040{\\fonttbl{\\f0\\fnil\\fcharset0 Calibri;}}\\nouicompat\\splytwnine\\htmautsp\\sectd\\marglsxn75\\margrsxn0\\margtsxn0\\margbsxn0\\pgwsxn10425\\pghsxn9000\\pard\\plain\\ql\\fs22\\par\r\n                                            {\\*\\generator Riched20 10.0.17134}\\viewkind4\\uc1 \r\n                                            \\pard\\sa200\\sl276\\slmult1\\f0\\fs22\\lang16 \\par\r\n                                            }";

        public OfferteTestataBLL()
        {
        }

        /// <summary>
        /// Reads only the opening (TestoApertura) or closing (TestoChiusura) column, without change
        /// tracking, and disposes the context before encoding. An unknown offerId also yields null
        /// here and falls through to the default template.
        /// </summary>
        public byte[] GetOpeningClosingText(Guid offerId, bool opening)
        {
            string off;
            byte[] buffer;
            using (IQuoteContext db = new IQuoteContext())
            {
                if (opening)
                    off = db.OfferteTestata.AsNoTracking().Where(x => x.Id == offerId).Select(x => x.TestoApertura).FirstOrDefault();
                else
                    off = db.OfferteTestata.AsNoTracking().Where(x => x.Id == offerId).Select(x => x.TestoChiusura).FirstOrDefault();
            }

            // Null covers both a missing offer and an unset column; an empty string is treated the
            // same way.
            if (off == null || off.Length == 0)
            {
                // The template contains only ASCII characters, so ASCII encoding loses nothing.
                // Stored text is encoded as UTF-8 so that non-ASCII characters survive.
                buffer = System.Text.Encoding.ASCII.GetBytes(DefaultRtfTemplate);
            }
            else
                buffer = System.Text.Encoding.UTF8.GetBytes(off);

            return buffer;
        }

        /// <summary>
        /// Any exception from the SystemInformation constructor is logged at VeryHigh level and
        /// turned into a null result, so callers must handle null.
        /// </summary>
        public SystemInformation GetSystemInformation(Guid? WorkgroupId)
        {
            try
            {
                return new SystemInformation(WorkgroupId);
            }
            catch (Exception ex)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ProcessName = "General.GetSystemInformation",
                    ErrorMessage = ex.Message,
                    LivelloLogMessaggio = Enums.LivelloLog.VeryHigh
                }.WriteLogEntry();

                return null;
            }
        }

        /// <summary>
        /// Sums the sizes of all attachment files belonging to the workgroup's offers and returns
        /// them as readable text. It returns "cancelled" when the token fires and null after a
        /// logged exception, which uses the same process name as GetSystemInformation.
        /// </summary>
        public string GetSystemInformation2(string tenantName, Guid? WorkgroupId, CancellationToken token)
        {
            long size = 0;

            try
            {
                List<OffertaTestaStatistics> offers;
                using (OffertaTestataController offer_ctr = new OffertaTestataController(tenantName))
                {
                    WorkgroupController workgroupController = new WorkgroupController(tenantName);

                    offers = offer_ctr.GetOfferteByWorkgroup(WorkgroupId);

                    // When the attachment directory does not exist, no offer is scanned, size
                    // stays 0 and the result is "0 B".
                    DirectoryInfo di = new DirectoryInfo(GetPrivateAttachmentPath(tenantName));

                    if (di.Exists)
                    {
                        foreach (var offer in offers)
                        {
                            // The offer id string is used as the search pattern, so only a
                            // subfolder whose name is that Guid is taken; offers without a folder
                            // add nothing.
                            var offerFolder = di.EnumerateDirectories(offer.Id.ToString()).FirstOrDefault();

                            if (offerFolder != null)
                            {
                                // SearchOption.AllDirectories includes files in nested subfolders
                                // of the offer folder.
                                size += offerFolder.EnumerateFiles("*", SearchOption.AllDirectories).Sum(
                                    delegate (FileInfo file)
                                    {
                                        return file.Length;
                                    }
                                );
                            }

                            // Cancellation is checked only after each offer's folder has been
                            // fully summed, so one large folder is always finished first.
                            if (token.IsCancellationRequested)
                                return "cancelled";
                        }
                    }
                }


                // Suffix index i means the value has been divided by 1024 i times.
                var Suffix = new[] { " B", " KB", " MB", " GB", " TB" };
                var SuffixIndex = 0;
                var devicesize = (decimal)size;

                // Division continues while the next quotient rounds to at least 1. For example,
                // 1536 bytes gives 1.5, which rounds to 2, so the value becomes 1.5 with index 1;
                // 1.5/1024 then rounds to 0 and the loop stops. Decimal rounding is to even, so
                // 512 bytes (quotient 0.5) stays "512 B", while 600 bytes becomes "0.6 KB".
                while (Math.Round(devicesize / 1024) >= 1)
                {
                    devicesize = devicesize / 1024;
                    SuffixIndex++;
                }

                // The "0.#" format prints at most one decimal and drops a trailing zero, so 2.0
                // prints as "2".
                return string.Format("{0:0.#}{1}", devicesize, Suffix[SuffixIndex]);
            }
            catch (Exception ex)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ProcessName = "General.GetSystemInformation",
                    ErrorMessage = ex.Message,
                    LivelloLogMessaggio = Enums.LivelloLog.VeryHigh
                }.WriteLogEntry();
            }

            return null;
        }

        /// <summary>
        /// The controller receives the workgroup and login in authInfo. A non-empty OfferId returns
        /// a list holding only that offer, or an empty list if it is not found. Otherwise it runs
        /// an unpaged filter that excludes hidden offers and templates, then loads localized
        /// descriptions for each result.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public List<OffertaTestata> GetOfferteConDettagli(Guid UserId, string Username, string Workgroup, string SessionId, bool ShowCurrentCheckouts, Guid? OfferId = null)
        {
            Dictionary<string, string> authInfo = new Dictionary<string, string>();
            authInfo.Add(iQuoteConstants.SessionCookie.WorkgroupsGuids, Workgroup);
            authInfo.Add(iQuoteConstants.SessionCookie.Login, Username);

            // The first entry whose key equals SessionId supplies the context. When none matches,
            // db stays null and is passed to the controller as is.
            var dbquery = MainPage.contextsBySession.Where(x => x.Key == SessionId);
            IQuoteContext db = null;
            if (dbquery != null)
            {
                if (dbquery.Count() > 0)
                {
                    var v = dbquery.First();
                    db = v.Value;
                }
            }

            OffertaTestataController ctr = new OffertaTestataController(db);

            if (OfferId != null && OfferId != Guid.Empty)
            {
                var outOffersSingle = new List<OffertaTestata>();

                // The ?? fallback is never reached here, because OfferId has already been checked
                // to be neither null nor empty.
                OffertaTestata retOfferSingle = ctr.GetOffertaConDettagli(OfferId ?? Guid.Empty);
                if (retOfferSingle != null) outOffersSingle.Add(retOfferSingle);

                return outOffersSingle;
            }

            OfferFilter offers = new OfferFilter
            {
                UserId = UserId,
                ShowCurrentCheckouts = ShowCurrentCheckouts,
                ShowHiddenOffers = false,
                ShowTemplates = false,
                ShowOnlyClosed = false,
                LastUpdateDate = null,
                GetAllResults = true
            };

            // The filter goes in and a result object comes back in its place; a null result makes
            // the method return a null list.
            offers = ctr.GetOfferteConDettagli(offers, authInfo);

            List<OffertaTestata> outOffers = offers?.OutOffers;
            if (outOffers != null)
            {
                if (outOffers.Count() > 0)
                {
                    foreach (var offertaTestata in outOffers)
                    {
                        ctr.LoadDescrizioniLocalizzate(offertaTestata, true);
                    }
                }
            }
            return outOffers;
        }

        /// <summary>
        /// Uses a default-built controller rather than the session context and passes Guid.Empty
        /// for the two further parameters. Only an Ok result with content adds the offer, so any
        /// other outcome returns an empty list.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public List<OffertaTestata> GetOffertaConRighe(Guid OffertaTestataId)
        {
            List<OffertaTestata> OutOffers = new List<OffertaTestata>();

            OffertaTestataController ctr = new OffertaTestataController();

            IHttpActionResult ret = ctr.GetOffertaConRighe(OffertaTestataId, Guid.Empty, Guid.Empty);
            if (ret is System.Web.Http.Results.OkNegotiatedContentResult<OffertaTestata>)
            {
                var v = ret as System.Web.Http.Results.OkNegotiatedContentResult<OffertaTestata>;
                if (v.Content != null)
                {
                    OutOffers.Add(v.Content);
                }
            }

            return OutOffers;
        }

        /// <summary>
        /// Returns the rows of the offer version fetched through the session's context. It returns
        /// null, not an empty list, when the result is not Ok or has no content.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public List<OffertaRiga> GetRighe(Guid OffertaTestataId, string IsZona, string SessionId)
        {
            IQuoteContext db = null;

            var dbquery = MainPage.contextsBySession.Where(x => x.Key == SessionId);

            if (dbquery != null && dbquery.Count() > 0)
                db = dbquery.First().Value;

            OffertaTestataController ctr = new OffertaTestataController(db);

            IHttpActionResult ret = ctr.GetOffertaVersion(OffertaTestataId, Guid.Empty, IsZona);

            if (ret is System.Web.Http.Results.OkNegotiatedContentResult<OffertaTestata>)
            {
                var v = ret as System.Web.Http.Results.OkNegotiatedContentResult<OffertaTestata>;
                if (v.Content != null)
                {
                    foreach (var row in v.Content.Righe)
                    {
                        // Each returned row is stamped with the requested header id, whatever the
                        // controller filled in.
                        row.RifIdOfferta_Id = OffertaTestataId;
                    }

                    return v.Content.Righe;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike GetOffertaConRighe, this returns null rather than an empty list when the offer is
        /// not found.
        /// </summary>
        public List<OffertaTestata> GetSoloOfferta(Guid OffertaTestataId)
        {
            List<OffertaTestata> OutOffers = new List<OffertaTestata>();

            OffertaTestataController ctr = new OffertaTestataController();

            IHttpActionResult ret = ctr.GetOfferta(OffertaTestataId);

            if (ret is System.Web.Http.Results.OkNegotiatedContentResult<OffertaTestata>)
            {
                var v = ret as System.Web.Http.Results.OkNegotiatedContentResult<OffertaTestata>;
                if (v.Content != null)
                {
                    OutOffers.Add(v.Content);
                    return OutOffers;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes only the first user whose Id is Guid.Empty; a null result from the controller
        /// passes through unchanged.
        /// </summary>
        public List<LoginUser> GetLoginUsers(bool includeWorkgroups, bool includeLastAccessInfo)
        {
            LoginController lc = new LoginController();

            var users = lc.RetrieveLoginUsers(includeWorkgroups, includeLastAccessInfo);
            if (users != null)
            {
                var systemUser = users.Where(item => item.Id == Guid.Empty).FirstOrDefault();
                if (systemUser != null)
                {
                    users.Remove(systemUser);
                }
            }
            return users;
        }

        /// <summary>
        /// The default overload leaves out workgroups and includes last-access information.
        /// </summary>
        public List<LoginUser> GetLoginUsers()
        {
            return GetLoginUsers(false, true);
        }


        public List<Listino> GetListini()
        {
            ListinoController ctr = new ListinoController();

            return ctr.GetListiniForCurrentTenant();
        }

        public List<Ruolo> GetRoles()
        {
            RuoloController ctr = new RuoloController();

            return ctr.GetAll();
        }

        /// <summary>
        /// A null id lists all workgroups; otherwise the list holds just the result of
        /// FindWorkgroup.
        /// </summary>
        public List<Workgroup> GetWorkgroups(Guid? WorkgroupId)
        {
            WorkgroupController ctr = new WorkgroupController();

            if (WorkgroupId == null)
            {
                return ctr.GetWorkgroups();
            }
            else
            {
                return new List<Workgroup> { ctr.FindWorkgroup(WorkgroupId.Value) };
            }
        }

        /// <summary>
        /// Builds a flat node list for a tree view. With no id, a root node with Guid.Empty is
        /// added first, then one node per workgroup. With an id, a single node with no parent is
        /// returned and its sub-workgroups are not added.
        /// </summary>
        public List<WorkgroupTree> GetWorkgroupsTree(Guid? WorkgroupId)
        {
            Guid empty = Guid.Empty;

            List<WorkgroupTree> tree = new List<WorkgroupTree>();

            WorkgroupController ctr = new WorkgroupController();

            if (WorkgroupId == null)
            {
                // Creazione dell'albero
                tree.Add(new WorkgroupTree
                {
                    Id = empty,
                    Parent = null,
                    Descrizione = "Massimo contesto"
                });

                // A workgroup whose SuperId is Guid.Empty gets a null Parent, which places it at
                // the top level beside the root node rather than under it.
                ctr.GetWorkgroups().ForEach(w =>
               tree.Add(new WorkgroupTree
               {
                   Id = w.Id,
                   Parent = w.SuperId == empty ? null : w.SuperId,
                   Descrizione = w.Descrizione,
               })
                );
            }
            else
            {
                Workgroup ret = ctr.FindWorkgroup(WorkgroupId.Value);

                tree.Add(new WorkgroupTree
                {
                    Id = ret.Id,
                    Descrizione = ret.Descrizione,
                    Parent = null
                });
            }

            return tree;
        }

        /// <summary>
        /// Prepends a "?" placeholder with Guid.Empty only when the list has entries; an empty or
        /// null list is returned unchanged.
        /// </summary>
        public List<Valuta> GetValute()
        {
            ValutaController ctr = new ValutaController();

            List<Valuta> OutList = GetValuteWithoutNull();

            if (OutList != null)
            {
                if (OutList.Count > 0)
                    OutList.Insert(0, new Valuta { Sigla = "?", Id = Guid.Empty });
            }

            return OutList;
        }

        /// <summary>
        /// List order, not Value order, sets the display order (0, 2, 1, 3). Descriptions come from
        /// resources in the current UI culture, and ResourceManager.GetString gives null for a
        /// missing key.
        /// </summary>
        public List<CalcType> GetCalculationTypes()
        {
            List<CalcType> OutList = new List<CalcType>()
            {
                new CalcType{ Value = 0, Description = Resources.velsaVexResource.ResourceManager.GetString("Normale", CultureInfo.CurrentUICulture)},
                new CalcType{ Value = 2, Description = Resources.velsaVexResource.ResourceManager.GetString("Material", CultureInfo.CurrentUICulture)},
                new CalcType{ Value = 1, Description = Resources.velsaVexResource.ResourceManager.GetString("RIGA_WorkingTime", CultureInfo.CurrentUICulture)},
                new CalcType{ Value = 3, Description = Resources.velsaVexResource.ResourceManager.GetString("RIGA_Transport", CultureInfo.CurrentUICulture)},
            };

            return OutList;
        }

        /// <summary>
        /// The controller is disposed as soon as the filtered list has been returned.
        /// </summary>
        public List<int> GetUsedCalcTypes(List<int> lista)
        {
            using (OffertaTestataController ctr = new OffertaTestataController())
            {
                return ctr.FilterOfferCalcTypes(lista);
            }
        }

        public List<ConfigurazioneUnitaMisura> GetConfigurazioniUnitaMisura()
        {
            ConfigurazioneUnitaMisuraController ctr = new ConfigurazioneUnitaMisuraController();

            return ctr.GetSortedRecords();
        }

        /// <summary>
        /// Wraps each unit item of one configuration with its localized property name and unit
        /// description. It returns an empty list for an unknown configuration and null for any
        /// exception, which is not logged.
        /// </summary>
        public List<ConfigurazioneUnitaMisuraItemWrapper> GetConfigurazioneUnitaMisuraItems(Guid ConfigurazioneId, System.Globalization.CultureInfo cultureInfo)
        {
            try
            {
                List<ConfigurazioneUnitaMisuraItemWrapper> outList = new List<ConfigurazioneUnitaMisuraItemWrapper>();

                ConfigurazioneUnitaMisuraController ctr = new ConfigurazioneUnitaMisuraController();

                ConfigurazioneUnitaMisura ConfUnita = ctr.FindById(ConfigurazioneId);
                if (ConfUnita != null)
                {
                    foreach (ConfigurazioneUnitaMisuraItem item in ConfUnita.Items)
                    {
                        ConfigurazioneUnitaMisuraItemWrapper wrapperItem = new ConfigurazioneUnitaMisuraItemWrapper();

                        wrapperItem.Id = item.Chiave;
                        wrapperItem.PropertyName = ctr.GetLocalizedText(item.Chiave, cultureInfo);
                        // An item whose Valore is Guid.Empty has no unit assigned and gets an
                        // empty unit name.
                        wrapperItem.UMName = item.Valore != Guid.Empty ? ctr.GetUnitDescription(item.Valore) : "";
                        wrapperItem.IdGrandezza = item.IdGrandezza;
                        wrapperItem.ConfUM = item;
                        // A configuration with no Tenant is reported as workgroup level; any other
                        // is reported as company level.
                        wrapperItem.Level = ConfUnita.Tenant == null ? TipoLivello.Workgroup : TipoLivello.Azienda;

                        outList.Add(wrapperItem);
                    }
                }

                return outList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Retrieve the units of measurement of a given type
        /// </summary>
        /// <param name="IdGrandezza">Guid value of unit of measurement type</param>
        /// <returns>Returns list of UnitaMisura</returns>
        public List<UnitaMisura> GetUnitaMisuraByGrandezza(Guid IdGrandezza)
        {
            var UMController = new UnitaMisuraController();

            return UMController.GetByGrandezza(IdGrandezza);
        }

        /// <summary>
        /// Returns the currency list without the placeholder entry that GetValute prepends.
        /// </summary>
        public List<Valuta> GetValuteWithoutNull()
        {
            ValutaController ctr = new ValutaController();

            return ctr.LoadValuteWithTenantData();
        }
    }
}
