/*
 * Lists brands, grouped under parent brands, with each brand's request state for the current user,
 * and lets a logged-in user request the brands they select. During PreInit a user can be signed in
 * from query-string credentials. Init checks that user's licences and processes a brand id left in
 * session, and Load sets control visibility and, on first load, seeds four state filters in
 * session. Every filter, search, page-size or page change sets the page index kept in ViewState
 * and calls LoadRequestsListView, which flattens the brands into header and child rows, cuts out
 * one page and binds the repeater; rptBrands_ItemDataBound then renders each row. The request
 * button sends every selected id through EvaluateRequest, which either creates a pending request
 * and mails the brand manager, or links a free brand's price lists to the user's workgroup.
 */
using ArticleImport;
using DevExpress.Xpo;
using DevExpress.XtraPrinting;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using iQuoteSQLiteManager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.DIM
{
    public partial class LibraryRequest : Administration.BaseClass
    {
        /// <summary>
        /// Starts true and is only recalculated in Page_Init when a user is in session. It gates
        /// the download link in showDownloadLink, where anonymous visitors are still excluded by
        /// the session check.
        /// </summary>
        public bool IsValidLicense = true;

        /// <summary>
        /// The four checkboxes mirror the session keys LR_toRequest, LR_waiting, LR_onRequest and
        /// LR_acquired, which LoadRequestsListView passes to GetBrands as state filters.
        /// </summary>
        protected DevExpress.Web.ASPxCheckBox chkToRequest;
        protected DevExpress.Web.ASPxCheckBox chkPending;
        protected DevExpress.Web.ASPxCheckBox chkRefused;
        protected DevExpress.Web.ASPxCheckBox chkAccepted;
        protected TextBox txtSearch;
        protected Button btnSearch;
        protected Button btnRequest;

        /// <summary>
        /// rptBrands is bound to one TreeRow per rendered line, and phPager receives the pager
        /// markup built by BuildPaginationForPager.
        /// </summary>
        protected Repeater rptBrands;
        protected Literal litPageInfo;
        protected PlaceHolder phPager;
        protected DropDownList ddlPageSize;

        /// <summary>
        /// hdnPageIndex carries the 0-based target page sent by the submitPage calls that MakeLink
        /// writes, and btnGoPage posts it back. hdnSelection carries the comma-separated brand ids
        /// used by BtnRequest_Click.
        /// </summary>
        protected HiddenField hdnPageIndex;
        protected HiddenField hdnSelection;
        protected Button btnGoPage;

        protected HyperLink lnkLogin;

        /// <summary>
        /// Localised labels resolved through GetLocalizedString on every read; being public, they
        /// can be read from the page markup.
        /// </summary>
        public string Res_RequestSelected => GetLocalizedString("LibraryRequest.Request");
        public string Res_CancelSelection => GetLocalizedString("LibraryRequest.CancelSelection");
        public string Res_BrandsSelected => GetLocalizedString("LibraryRequest.Selected");
        public string Res_BrandSelected => GetLocalizedString("LibraryRequest.Selected0");
        // ===== Helpers =====
        // pagina corrente(0 - based) salvata in ViewState
        private int CurrentPageIndex
        {
            // The index is kept in ViewState, so it survives postbacks of this page only; when the
            // key is missing or not an int it reads as 0.
            get => (ViewState["LR_CurPage"] as int?) ?? 0;
            set => ViewState["LR_CurPage"] = value;
        }

        /// <summary>
        /// Page size corrente: int.MaxValue se l’utente sceglie "Tutte le righe",
        /// altrimenti il valore numerico selezionato nel DropDownList.
        /// </summary>
        private int CurrentPageSize
        {
            get
            {
                if (ddlPageSize != null)
                {
                    // Any value other than "ALL" or a positive integer, for example "0" or "abc",
                    // falls through to the default of 15.
                    var raw = ddlPageSize.SelectedValue;          // es. "15" | "25" | "100" | "ALL"
                    // With int.MaxValue, LoadRequestsListView computes ceiling(n / int.MaxValue) =
                    // 1 for any realistic n, so the whole list fits on one page and no pager is
                    // drawn.
                    if (raw == "ALL") return int.MaxValue;      // nessuna paginazione

                    int val;
                    if (int.TryParse(raw, out val) && val > 0)
                        return val;
                }

                // fallback di sicurezza (valore iniziale di default)
                return 15;
            }
        }


        protected void Page_PreInit(object sender, EventArgs e)
        {
            // PreInit is the last stage where MasterPageFile may still be changed, which is why
            // the query-string sign-in runs here and not in Page_Init.
            SetDimUserFromQueryParams();
        }

        public void SetDimUserFromQueryParams()
        {
            // The credential check runs only when both query parameters are non-empty. Otherwise
            // the page keeps whatever user is already in session, or none.
            if (!string.IsNullOrEmpty(Request.QueryString["iQuote"]))
            {
                if (!string.IsNullOrEmpty(Request.QueryString["token"]))
                {
                    LoginController logCdr = new LoginController();
                    LoginUser user = logCdr.FindByCredentials(Request.QueryString["iQuote"], Request.QueryString["token"]);
                    if (user != null)
                    {
                        // The forms-authentication cookie is non-persistent. The session keys set
                        // here are what the rest of the page reads: LoggedUser gates requests,
                        // UserId feeds GetBrands and PasswordChanged drives the change-password
                        // prompt in Page_Init.
                        System.Web.Security.FormsAuthentication.SetAuthCookie(user.LogName, false);
                        Session["LoggedUser"] = user;
                        Session["UserId"] = user.Id;
                        Session["PasswordChanged"] = user.CambioPassword;
                        // The empty master page makes this.Master a DIMEmptyMasterPage, which
                        // Page_Init needs before it can show the change-password prompt.
                        this.Page.MasterPageFile = "~/DIM/DIMEmpty.Master";
                    } else
                    {
                        // Unknown credentials send the browser to the back-office login page,
                        // whose base address comes from the SiteBackoffice app setting.
                        Response.Redirect(ConfigurationManager.AppSettings["SiteBackoffice"] + "/Login.aspx");
                        this.Page.MasterPageFile = "~/DIM/DIMEmpty.Master";
                    }
                }
            }
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            // loginUser stays null for anonymous visitors, which skips both the licence check and
            // the evaluation of a pending brand id below.
            LoginUser loginUser = null;
            var userObj = Session["LoggedUser"] as LoginUser;
            if (userObj != null)
            {
                loginUser = userObj;

                // Controlla validità licenza
                LicenseUserController licCdr = new LicenseUserController();
                // Licences are fetched again on every request for the session user. A null or
                // empty list means no valid licence.
                List<LicenseUser> licenses = licCdr.GetUserLicenseUsers(loginUser.Id);
                if (licenses == null || licenses.Count == 0)
                {
                    IsValidLicense = false;
                }
                else
                {
                    // A licence counts when its state is Attiva or GracePeriod and either its
                    // expiry date or its temporary serial expiry is now or later. One such licence
                    // is enough; for example, an active licence that expired yesterday but whose
                    // temporary expiry is next week still validates.
                    IsValidLicense = licenses.Any(l =>
                        (l.Stato == StatoLicenza.Attiva || l.Stato == StatoLicenza.GracePeriod) &&
                        ((l.DataScadenza.HasValue && l.DataScadenza.Value >= DateTime.Now) ||
                         (l.ScadenzaTemporarySN.HasValue && l.ScadenzaTemporarySN.Value >= DateTime.Now)));
                }

            }

            // The prompt appears only under DIMEmptyMasterPage, that is after a query-string
            // sign-in, and only when the session flag holds a bool true.
            var emptyMasterPage = this.Master as DIMEmptyMasterPage;
            if (emptyMasterPage != null && 
                 Session["PasswordChanged"] is bool mustChangePassword && mustChangePassword)
            {
                emptyMasterPage.ShowChangePassword();
            }

            // se in sessione c'è un brand in attesa, valuta la richiesta
            if (Session["laMessage"] != null && loginUser != null)
            {
                // The laMessage value is treated as a brand id string. It is cleared before
                // evaluation, so it is processed once even when EvaluateRequest returns early.
                string lvFilter = Session["laMessage"].ToString();
                Session["laMessage"] = null;

                // Named arguments bind by name, so each list reaches the parameter of the same
                // name despite the different order. Both lists are discarded afterwards, so
                // nothing from this evaluation is shown to the user.
                EvaluateRequest(
                    cId: lvFilter,
                    loginUser: loginUser,
                    warningMessages: new List<string>(),
                    succeededMessages: new List<string>()
                );
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Garantisce che l’opzione “Tutte le righe” usi il valore sentinel nel codice
            var allOpt = ddlPageSize.Items.FindByValue("ALL");
            // Only the display text of the option is replaced; its value stays "ALL", which
            // CurrentPageSize maps to int.MaxValue.
            if (allOpt != null)
            {
                allOpt.Text = Resources.velsaVexResource.AllRows; // ad esempio “Tutte le righe”
            }

            // Bottone Request visibile/cliccabile solo se loggato
            bool isLogged = Session["LoggedUser"] != null;
            // Visibility is set on every request, postbacks included, so it always follows the
            // current session. chkToRequest is never hidden, so anonymous visitors can still use
            // that filter.
            btnRequest.Visible = isLogged;
            chkPending.Visible = isLogged;
            chkRefused.Visible = isLogged;
            chkAccepted.Visible = isLogged;
            lnkLogin.Visible = !isLogged;
            if (!isLogged)
            {
                lnkLogin.NavigateUrl = ConfigurationManager.AppSettings["SiteBackoffice"] + "/Login.aspx?iQuoteRedirect=true";
            }

            // On first load the session filters are reset to "to request" only and the checkboxes
            // are set to match, so filters from an earlier visit in the same session are not
            // carried over.
            if (!IsPostBack)
            {
                // imposta pagina e bounds
                Session["LR_toRequest"] = true;
                Session["LR_waiting"] = false;
                Session["LR_onRequest"] = false;
                Session["LR_acquired"] = false;
                chkToRequest.Checked = true;
                chkPending.Checked = false;
                chkRefused.Checked = false;
                chkAccepted.Checked = false;
                LoadRequestsListView();
            }
        }
        // Esegue quando spunti una checkbox (AutoPostBack attivo)
        protected void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            // Each checkbox change copies all four checkbox states into session, so the session
            // flags always match the visible filters after any change.
            Session["LR_toRequest"] = this.chkToRequest.Checked;
            Session["LR_waiting"] = this.chkPending.Checked;
            Session["LR_onRequest"] = this.chkRefused.Checked;
            Session["LR_acquired"] = this.chkAccepted.Checked;
            // dopo un cambio filtro, torna a pagina 0
            CurrentPageIndex = 0;
            LoadRequestsListView();
        }

        // Esegue quando si preme il bottone di ricerca
        protected void BtnSearch_Click(object sender, EventArgs e)
        {
            // ripartiamo dalla prima pagina
            CurrentPageIndex = 0;
            LoadRequestsListView();
        }

        /// <summary>
        /// Anonymous users are redirected to the back-office login. A logged-in user's selection is
        /// evaluated one id at a time, the results are shown once through a startup script, and
        /// then the list is rebuilt.
        /// </summary>
        protected void BtnRequest_Click(object sender, EventArgs e)
        {
            // Se non c’è user loggato → redirect
            if (Session["LoggedUser"] == null)
            {
                Response.Redirect(ConfigurationManager.AppSettings["SiteBackoffice"] + "/Login.aspx?iQuoteRedirect=true");
                return;
            }

            // 1) Prendi la stringa dei brand selezionati
            var raw = hdnSelection.Value ?? "";
            // RemoveEmptyEntries drops blanks in input such as ",a,,b,". Entries are not trimmed
            // or deduplicated here, and EvaluateRequest skips anything that does not parse as a
            // Guid.
            var ids = raw
                      .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                      .ToArray();

            if (ids == null || ids.Length == 0)
            {
                // nessuna selezione: basta ricaricare la lista
                LoadRequestsListView();
                return;
            }

            // EvaluateRequest takes its successes list third and its warnings list fourth, so
            // successBrand receives successes and failedBrand receives warnings.
            var user = (LoginUser)Session["LoggedUser"];
            var successBrand = new List<string>();
            var failedBrand = new List<string>();

            // 2) Per ogni ID valuta la richiesta
            foreach (var rawId in ids)
            {
                EvaluateRequest(rawId, user, successBrand, failedBrand);
            }

            // 3) Messaggi di riepilogo in JS
            if (successBrand.Count > 0 || failedBrand.Count > 0)
            {
                // Costruiamo un riepilogo con righe di testo
                var sb = new System.Text.StringBuilder();
                if (successBrand.Count > 0)
                {
                    // Each message first loses its |CLASS| markers and is then HTML-encoded, so
                    // only the <br /> separators added here remain markup.
                    sb.Append(string.Join("<br />",
                        successBrand.Select(msg => HttpUtility.HtmlEncode(msg.Replace("|CLASS|titleOk", "").Replace("|CLASS|boldTxt", "")))
                    ));
                }
                // Warnings follow the successes after one separator. The combined text is passed
                // through JavaScriptStringEncode with quotes added, producing a string literal for
                // showMessages, and both kinds share the 'success' style there.
                if (failedBrand.Count > 0)
                {
                    if (sb.Length > 0) sb.Append("<br />");
                    sb.Append(string.Join("<br />",
                        failedBrand.Select(msg => HttpUtility.HtmlEncode(msg.Replace("|CLASS|titleOk", "").Replace("|CLASS|boldTxt", "")))
                    ));
                }

                // Utilizzo showMessages
                ClientScript.RegisterStartupScript(
                    this.GetType(),
                    "MostraLibraryResult",
                    string.Format(
                        "showMessages('Richieste User Under Request / Elenco Iniziale:', {0}, 'success', false, '', '');",
                        HttpUtility.JavaScriptStringEncode(sb.ToString(), true)
                    ),
                    true
                );
            }

            // 4) reset del campo nascosto
            hdnSelection.Value = "";

            // 5) infine, ricarica la ListView dalla DataSource per aggiornare la UI
            LoadRequestsListView();
        }
        /// <summary>
        /// A new page size changes which rows each index covers, so paging restarts at page 0.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            CurrentPageIndex = 0;
            LoadRequestsListView();
        }
        protected void BtnGoPage_Click(object sender, EventArgs e)
        {
            int pg;
            // A non-numeric value keeps the previous index. A number past the last page is reset
            // to 0 by LoadRequestsListView.
            if (int.TryParse(hdnPageIndex.Value, out pg))
            {
                CurrentPageIndex = pg;
            }
            LoadRequestsListView();
        }
        /// <summary>
        /// Rebuilds the list from the data layer on every call. It reuses nothing from the previous
        /// bind and replaces both the repeater data and the pager.
        /// </summary>
        private void LoadRequestsListView()
        {
            // 1) recupera userId e i 4 check
            Guid lvUserId = Session["UserId"] is Guid g ? g : Guid.Empty;
            bool lvtoRequest = Session["LR_toRequest"] as bool? ?? false;
            bool lvwaiting = Session["LR_waiting"] as bool? ?? false;
            bool lvonRequest = Session["LR_onRequest"] as bool? ?? false;
            bool lvacquired = Session["LR_acquired"] as bool? ?? false;

            // 2) recupera full list
            OfferteTestataBLL lvOffTesBLL = new OfferteTestataBLL();
            // A null result from GetBrands becomes an empty list, which gives one empty page and
            // the NoRequests label.
            var allBrands = lvOffTesBLL.GetBrands(lvUserId, lvtoRequest, lvwaiting, lvonRequest, lvacquired)
                            ?? new List<OfferteTestataBLL.BrandWithState>();

            // 2.b) applica il filtro di ricerca sulla descrizione (case-insensitive)
            var lvFilter = txtSearch.Text?.Trim().ToLowerInvariant();
            // Only children are matched, as lower-case substrings of Descrizione; parents survive
            // only through their children. Example: with the filter "ab", a parent whose children
            // are "Abc" and "Xyz" keeps only "Abc", and a parent with no matching child is
            // dropped.
            if (!string.IsNullOrEmpty(lvFilter))
            {
                // Teniamo tutti i padri e solo i figli la cui descrizione matcha il filtro
                allBrands = allBrands
                    .Where(br => br.IsFather
                                 || br.Descrizione?.ToLowerInvariant().Contains(lvFilter) == true)
                    .ToList();

                // Poi teniamo solo i padri che hanno almeno un figlio rimasto
                allBrands = allBrands
                    .Where(br => !br.IsFather
                                 || allBrands.Any(ch => !ch.IsFather && ch.Parent?.Id == br.Id))
                    .ToList();
            }

            // 3) separo padri e figli
            var fathers = allBrands.Where(b => b.IsFather).ToList();
            // Parent or child is decided only by IsFather. A child is tied to its parent through
            // Parent.Id, not through list position.
            var children = allBrands.Where(b => !b.IsFather).ToList();

            // 4) raggruppo i figli per padre (ordinati per descrizione) e isolo quelli senza padre
            var childrenByFather = children
                .Where(ch => ch.Parent != null)
                .GroupBy(ch => ch.Parent.Id)
                .ToDictionary(grp => grp.Key, grp => grp.OrderBy(ch => ch.Descrizione).ToList());
            // A child is placed in a group only when its Parent.Id matches a row in fathers,
            // because groups are built by walking fathers. A child with a null Parent becomes a
            // standalone row.
            var loneChildren = children.Where(ch => ch.Parent == null).ToList();

            // 5) costruisco lista piatta “espansa” in treeRows
            var treeRows = new List<TreeRow>();
            // Each pair is one display group: a father with its sorted children, or a null father
            // with exactly one child that has no parent.
            var expandedPairs = new List<(OfferteTestataBLL.BrandWithState father,
                                          List<OfferteTestataBLL.BrandWithState> kids)>();

            // 5.a) prima i padri con figli
            foreach (var f in fathers)
            {
                // A father with no remaining children is left out, so an empty header is never
                // rendered.
                if (childrenByFather.TryGetValue(f.Id, out var kids) && kids.Count > 0)
                    expandedPairs.Add((f, kids));
            }
            // 5.b) poi i figli senza padre
            foreach (var loneKid in loneChildren)
                expandedPairs.Add((null, new List<OfferteTestataBLL.BrandWithState> { loneKid }));

            // 5.c) ordino per descrizione (padre se presente, altrimenti primo figlio)
            expandedPairs = expandedPairs
                .OrderBy(p => p.Item1?.Descrizione ?? p.Item2[0].Descrizione)
                .ToList();

            // 5.d) genero treeRows: prima l’intestazione, poi i figli
            foreach (var (ftr, kids) in expandedPairs)
            {
                // A header and its children share the GroupCssId "grp-" followed by the father's
                // id. The chevron's data-target uses the same id to toggle the group on the
                // client.
                if (ftr != null)
                {
                    var groupCssId = "grp-" + ftr.Id.ToString();
                    treeRows.Add(new TreeRow
                    {
                        IsGroupHeader = true,
                        BrandData = ftr,
                        ChildCount = kids.Count,
                        GroupCssId = groupCssId
                    });
                    foreach (var kid in kids)
                    {
                        treeRows.Add(new TreeRow
                        {
                            IsGroupHeader = false,
                            BrandData = kid,
                            GroupCssId = groupCssId
                        });
                    }
                }
                else
                {
                    // A standalone row has no GroupCssId. Later this means no child CSS class, no
                    // row id and no header copied in front of it.
                    treeRows.Add(new TreeRow
                    {
                        IsGroupHeader = false,
                        BrandData = kids[0]
                    });
                }
            }

            int pageSz = this.CurrentPageSize;              // metodo che legge il valore dal DropDownList
            int totalItems = treeRows.Count;               // numero totale “espanso”
            // Headers count as rows. Example: 31 rows at page size 15 gives ceiling(2.07) = 3
            // pages, and 0 rows still gives 1 page through Math.Max.
            int totalPages = Math.Max(1, (int)Math.Ceiling((double)totalItems / pageSz));

            // 6) correggi pageIndex se fuori range (dopo filtro o cambio page size)
            if (CurrentPageIndex >= totalPages) CurrentPageIndex = 0;

            // 7) fetta il sottoinsieme che appare nella pagina corrente
            var pageRows = treeRows
                .Skip(CurrentPageIndex * pageSz)
                .Take(pageSz)
                .ToList();

            // ✅ Se questa pagina inizia con un child (non header), prepend dell’header corrispondente
            if (pageRows.Count > 0 && !pageRows[0].IsGroupHeader && pageRows[0].GroupCssId != null)
            {
                // A group split across pages gets a copy of its header at the top of the next
                // page, so that page binds one row more than the page size. Example: at size 15,
                // with a header at index 10 and its children at 11 to 20, page 2 starts at child
                // index 15, gets the header copy and binds 16 rows.
                var expectedHeaderCssId = pageRows[0].GroupCssId;
                var headerRow = treeRows.FirstOrDefault(r => r.IsGroupHeader && r.GroupCssId == expectedHeaderCssId);
                if (headerRow != null)
                {
                    pageRows.Insert(0, new TreeRow
                    {
                        IsGroupHeader = true,
                        BrandData = headerRow.BrandData,
                        ChildCount = headerRow.ChildCount,
                        GroupCssId = headerRow.GroupCssId
                    });
                }
            }

            // 8) binding su pageRows
            rptBrands.DataSource = pageRows;
            rptBrands.DataBind();

            // 9) aggiorna etichette/paginazione con il numero di brand e “totalPages”
            int count = children.Count;
            litPageInfo.Text = count > 0
                ? string.Format(Resources.velsaVexResource.PageInfo, CurrentPageIndex + 1, totalPages, count)
                : Resources.velsaVexResource.NoRequests;

            BuildPaginationForPager(totalPages, CurrentPageIndex);
        }

        private void BuildPaginationForPager(int totalPages, int current)
        {
            // The pager is cleared first, so a single page leaves it empty rather than showing
            // stale links.
            phPager.Controls.Clear();
            if (totalPages <= 1) return;

            var sb = new StringBuilder();

            if (current > 0)
                sb.Append(MakeLink(Resources.velsaVexResource.PreviousPage, current - 1));

            int? prev = null;
            // An ellipsis goes between two listed pages that are not adjacent. The active page is
            // a plain span, and every other page is a link to its 0-based index.
            foreach (var p in SmartPageRange(totalPages, current))
            {
                if (prev.HasValue && p - prev.Value > 1)
                    sb.Append("<span class=\"rqst_page_ellipsis\">…</span>");

                if (p == current)
                    sb.Append($"<span class=\"rqst_page_active\">{p + 1}</span>");
                else
                    sb.Append(MakeLink((p + 1).ToString(), p));

                prev = p;
            }

            if (current < totalPages - 1)
                sb.Append(MakeLink(Resources.velsaVexResource.NextPage, current + 1));

            phPager.Controls.Add(new Literal { Text = sb.ToString() });
        }

        /// <summary>
        /// The target is the 0-based page index handed to the client-side submitPage. The label is
        /// inserted into the anchor as given; callers pass resource strings or page numbers.
        /// </summary>
        private static string MakeLink(string label, int target)
        {
            return $"<a href=\"javascript:void(0);\" onclick=\"submitPage({target});\" class=\"rqst_searchButton button_standard\">{label}</a>";
        }

        /// <summary>
        /// Always includes the first and the last page, plus up to two pages on each side of the
        /// current one, sorted and unique. Example: total 10 and current 5 give {0,3,4,5,6,7,9},
        /// displayed as 1 … 4 5 6 7 8 … 10. BuildPaginationForPager never calls it with a single
        /// page.
        /// </summary>
        private static List<int> SmartPageRange(int total, int current)
        {
            var set = new SortedSet<int> { 0, total - 1 };
            for (int p = Math.Max(1, current - 2); p <= Math.Min(total - 2, current + 2); p++)
                set.Add(p);
            return set.ToList();
        }

        /// <summary>
        /// Handles one brand id for one user and reports only through the two lists. An id that
        /// does not parse, a missing brand, a missing manager, or a free brand for a user without a
        /// workgroup ends the call without any message.
        /// </summary>
        private void EvaluateRequest(
            string cId,
            LoginUser loginUser,
            List<string> succeededMessages,
            List<string> warningMessages
            )
        {
            // cId può già arrivare “puro” come Guid come stringa
            if (!Guid.TryParse(cId, out Guid brandId)) return;

            // ----------------------------------------------------
            // 2) Carica UserAnag & Country ISO (come prima)
            // ----------------------------------------------------
            UserAnagraficaWorkgroupController cdrUserAna = new UserAnagraficaWorkgroupController();
            UserAnagraficaWorkgroup userAnaWrkGrp = cdrUserAna.FindWorkgroupById(loginUser.Id);
            // A main address with a country is required for both sharing types, because the
            // manager lookup below is per country. Missing addresses add CountryNotSetError and
            // stop the call.
            if (userAnaWrkGrp?.RifAnagrafica?.Indirizzi == null || userAnaWrkGrp.RifAnagrafica.Indirizzi.Count == 0)
            {
                warningMessages.Add(Resources.velsaVexResource.CountryNotSetError);
                return;
            }

            // Only an address of type Principale that has a country qualifies; any other address
            // is ignored.
            AnagraficaIndirizzo indiPrinc = userAnaWrkGrp.RifAnagrafica.Indirizzi
                .FirstOrDefault(i => i.RifCountry != null && i.Type == TipoIndirizzo.Principale);
            if (indiPrinc == null)
            {
                warningMessages.Add(Resources.velsaVexResource.CountryNotSetError);
                return;
            }
                

            // ----------------------------------------------------
            // 3) Ricavo il Brand dal DB
            // ----------------------------------------------------
            BrandController brdCdr = new BrandController();
            Brand brand = brdCdr.FindBrandById(brandId);
            if (brand == null)
                return;

            // ----------------------------------------------------
            // 4) Caso “UnderRequest” → crea RichiestaBrand
            // ----------------------------------------------------
            if (brand.Tipo_Condivisione == TipoCondivisioneBrand.UnderRequest)
            {
                BrandManagementController brdMgmtCdr = new BrandManagementController();
                LoginController logCdr = new LoginController();
                // The brand's manager for the user's country is preferred, and LoginController's
                // fallback manager is used otherwise. If neither exists, the id is skipped
                // silently.
                LoginUser manager = brdMgmtCdr.GetBrandManager(brandId, indiPrinc.RifCountry.Id)
                                    ?? logCdr.FindBrandManagerDranedex();
                if (manager == null)
                    return;

                // 4.a) Cerco una RichiestaBrand “non-refused” già esistente (isWaiting=true)
                RichiestaBrandController reqCdr = new RichiestaBrandController();
                // The user's existing requests for this brand decide whether a new one may be
                // created. An accepted request wins over a pending one when both exist, so only
                // RequestAlreadyAccepted is reported.
                var existingRequests = reqCdr.GetRequestsByBrandAndUser(brandId, loginUser.Id, true);

                // Se esiste almeno un Accettato → messaggio di errore e esco
                if (existingRequests != null )
                    if (existingRequests.Any(r => r.Stato == StatoRichiesta.Accettato))
                    {
                        warningMessages.Add(brand.Label + " - " + Resources.velsaVexResource.RequestAlreadyAccepted);
                        return;
                    }

                // Se esiste almeno un null (pending) → messaggio di errore e esco
                if (existingRequests != null)
                    if (existingRequests.Any(r => r.Stato == null))
                    {
                        warningMessages.Add(brand.Label + " - " + Resources.velsaVexResource.RequestAlreadyInPending);
                        return;
                    }

                // Se ci sono richieste in altro stato (Rifiutato), consentiamo un secondo tentativo
                if (existingRequests != null && existingRequests.Count > 0)
                {
                    if (existingRequests.Any(r => r.Stato == StatoRichiesta.Accettato || r.Stato == null))
                        return;
                }

                // 4.b) Creo la RichiestaBrand “Pending” (Stato = null)
                RichiestaBrand newReq = new RichiestaBrand
                {
                    RifBrand = brand,
                    RifManager = manager,
                    RifUser = loginUser,
                    Stato = null,    // Pending
                    Data_Richiesta = DateTime.UtcNow
                };
                // The returned value is not read. Success is judged from newReq.Id, so the check
                // below depends on the post assigning the Id on this same object.
                var rReq = reqCdr.PostRichiestaBrand(Guid.Empty, newReq);

                // An Id still equal to Guid.Empty after the post is treated as a failed save.
                if (newReq.Id == Guid.Empty)
                {
                    warningMessages.Add(brand.Label + " - " + Resources.velsaVexResource.RequestError);
                    return;
                }

                succeededMessages.Add(brand.Label + " - " + Resources.velsaVexResource.RequestSent);
                // The success message is added before the mail is sent, and the mail's outcome is
                // not reflected in any message.
                bool result = this.SendNewRequestMail(newReq, manager, loginUser, userAnaWrkGrp.RifAnagrafica);
                return;
            }

            // ----------------------------------------------------
            // 5) Caso “FreeScaricabile” → TenantListino
            // ----------------------------------------------------
            if (brand.Tipo_Condivisione == TipoCondivisioneBrand.FreeScaricabile)
            {
                // Free brands are added per workgroup. A user without a workgroup gets neither a
                // success nor a warning.
                if (userAnaWrkGrp.RifWorkgroup != null)
                {

                    WorkgroupTenantListinoController wrkGrpTenLstinoCdr = new WorkgroupTenantListinoController();

                    
                    // The brand-level assignment is checked before any price list is touched, so a
                    // brand already assigned is reported once and left unchanged.
                    if (wrkGrpTenLstinoCdr.IsAssigned(userAnaWrkGrp.RifWorkgroup.Id, brand.Id))
                    {
                        warningMessages.Add(brand.Label + " - " + Resources.velsaVexResource.BrandAlreadyAdded);
                        return;
                    }
                        

                    TenantListinoController tenLstCdr = new TenantListinoController();
                    TenantController tenCdr = new TenantController();
                    ListinoController lstCdr = new ListinoController();
                    // SystemGroup brands get their price lists through GetListiniForGroup and all
                    // other brands through GetListiniByBrand. Cancelled and Dummy lists are then
                    // removed, and nothing left means RequestError.
                    var allListini = brand.Tipo == TipoBrand.SystemGroup
                        ? lstCdr.GetListiniForGroup(brand.Id)
                        : lstCdr.GetListiniByBrand(brand.Id);

                    if (allListini != null)
                        allListini = allListini.Where(l => l.Status != Stato.Cancellato && l.TipoListino != TipoListino.Dummy).ToList();

                    if (allListini == null || allListini.Count == 0)
                    {
                        warningMessages.Add(brand.Label + " - " + Resources.velsaVexResource.RequestError);
                        return;
                    }

                    // Lista temporanea di listini da aggiornare su CLOUD
                    List<Tuple<Guid, bool>> listiniToUpdate = new List<Tuple<Guid, bool>>();
                    //-------------------------------------------------------------------
                    Tenant cTenant = tenCdr.FindTenantByDescription((Session["TenantIdSelected"]?.ToString()));


                    // The tenant is found by using the session's TenantIdSelected value as a
                    // description. For each price list, a TenantListino for that tenant is reused
                    // or created, and then a new workgroup link is posted. A failed link stops the
                    // loop with RequestError, keeps the links already made and skips the cloud
                    // update.
                    foreach (var listino in allListini)
                    {
                        TenantListino cTenLinst = tenLstCdr.FindTenantListinoByTenantAndListino(cTenant.Id, listino.Id);
                        if (cTenLinst == null)
                        {
                            cTenLinst = new TenantListino
                            {
                                Listino = listino,
                                Tenant = cTenant
                            };
                            var rcTenLinst = tenLstCdr.PostTenantListino(Guid.Empty, cTenLinst);
                        }

                        // Every processed list is queued with true for the cloud update, whether
                        // its TenantListino already existed or was just created.
                        listiniToUpdate.Add(new Tuple<Guid, bool>(cTenLinst.Listino.Id, true));

                        WorkgroupTenantListino newWrkGrpTenLinst = new WorkgroupTenantListino
                        {
                            TenantListino = cTenLinst,
                            Workgroup = userAnaWrkGrp.RifWorkgroup
                        };
                        var rwrkgTnLst = wrkGrpTenLstinoCdr.PostWorkgroupTenantListino(Guid.Empty, newWrkGrpTenLinst);

                        if (newWrkGrpTenLinst.Id == Guid.Empty)
                        {
                            warningMessages.Add(brand.Label + " - " + Resources.velsaVexResource.RequestError);
                            return;
                        }
                    }

                    if (listiniToUpdate.Count > 0)
                    {
                        iQuoteCloudUtilsBLL clBLL = new iQuoteCloudUtilsBLL();
                        // A single batched cloud call follows the loop, keyed by the
                        // CloudTenant_Id of the workgroup's user.
                        clBLL.UpdateTenantListinoTable(userAnaWrkGrp.RifUser.CloudTenant_Id, listiniToUpdate);
                    }

                    succeededMessages.Add(brand.Label + " - " + Resources.velsaVexResource.BrandAdded);
                }
            }
        }

        /// <summary>
        /// Sends an HTML mail to the manager, adding the parent's address after "; " when the
        /// parent has SendEmail set. The user fields are HTML-encoded in the body but not in the
        /// subject, and address details come from the first address of the registry record. Any
        /// exception makes it return false instead of propagating.
        /// </summary>
        public bool SendNewRequestMail(RichiestaBrand richiesta, LoginUser managerTo, LoginUser userFrom, Anagrafica anag)
        {
            try
            {
                string to = managerTo.Email;
                if (managerTo.Parent?.SendEmail == true)
                {
                    to += "; " + managerTo.Parent.Email;
                }
                string subj = "Request New Brand: " + richiesta.RifBrand.Label + " User:" + anag?.Ragionesociale;
                string body = "The User with informations: <BR>" +
                                "Brand: " + HttpUtility.HtmlEncode(richiesta.RifBrand.Label) + "<BR>" +
                                "User: " + HttpUtility.HtmlEncode(anag?.Ragionesociale) + "<BR>" +
                                "Address: " + HttpUtility.HtmlEncode(anag?.Indirizzi?.FirstOrDefault()?.Indirizzo) + "<BR>" +
                                "City: " + HttpUtility.HtmlEncode(anag?.Indirizzi?.FirstOrDefault()?.Localita) + "<BR>" +
                                "Province: " + HttpUtility.HtmlEncode(anag?.Indirizzi?.FirstOrDefault()?.Provincia) + "<BR>" +
                                "Cap: " + HttpUtility.HtmlEncode(anag?.Indirizzi?.FirstOrDefault()?.Cap) + "<BR>" +
                                "Country: " + HttpUtility.HtmlEncode(anag?.Indirizzi?.FirstOrDefault()?.RifCountry?.Descrizione) + "<BR>" +
                                "Phone: " + HttpUtility.HtmlEncode(anag?.Telefono) + "<BR>" +
                                "Mail: " + HttpUtility.HtmlEncode(anag?.Email) + "<BR>" +
                                "Has required this Brand to your company.<BR> Please enter your reserved Area to accpet or refuse it.<BR>" +
                                "<BR><BR> Rgs.<BR>" + HttpUtility.HtmlEncode(userFrom.CognomeNome) + "<BR> By iQuote Dim.";

                // The result is whatever CustomerLogger.SendMail returns. The caller stores it but
                // does not act on it.
                return CustomerLogger.SendMail(body, subj, to, true, false, true, null, null);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Header, footer and separator items are skipped; only data items carry a TreeRow.
        /// </summary>
        protected void rptBrands_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Verifica: ci interessano solo le righe dati (Item) e alternating (AlternatingItem)
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem) return;

            // Cast del data‐item al TreeRow
            TreeRow row = (TreeRow)e.Item.DataItem;
            var brand = row.BrandData;

            // RIFERIMENTI AI CONTROLLI NEL ASPX:
            var rowContainer = (System.Web.UI.HtmlControls.HtmlTableRow)e.Item.FindControl("rowContainer");
            var pnlLogo = (Panel)e.Item.FindControl("pnlLogo");
            var imgLogo = (Image)e.Item.FindControl("imgLogo");
            var ltDesc = (Literal)e.Item.FindControl("ltDescrizione");
            var phFileTypes = (PlaceHolder)e.Item.FindControl("phFileTypes");
            var phLanguages = (PlaceHolder)e.Item.FindControl("phLanguages");
            var lblStato = (Label)e.Item.FindControl("lblStato");
            var lblDataRichiesta = (Label)e.Item.FindControl("lblDataRichiesta");

            // ----- 1) Imposto logo/immagine pre‐download (invariato) -----
            imgLogo.ImageUrl = brand.LogoPath ?? "";
            imgLogo.AlternateText = HttpUtility.HtmlEncode(brand.Descrizione);


            // **** CASO “RIGA INTESTAZIONE” ****
            if (row.IsGroupHeader)
            {
                // 1) attributo class & id
                rowContainer.Attributes["class"] = "rqst_brandRow rqst_brandHeader";
                rowContainer.Attributes["id"] = row.GroupCssId;

                pnlLogo.Controls.Add(new Literal
                {
                    Text = "<span class=\"rqst_chevron\" data-target=\"" + HttpUtility.HtmlAttributeEncode(row.GroupCssId) + "\">" +
                                        "<img src=\"Images/arrow_down.svg\" class=\"rqst_arrowIco\" />" +
                                        "</span>" +
                                        "<div class=\"rqst_logoPrimary\"><span class=\"rqst_textFixedSize\">" + HttpUtility.HtmlAttributeEncode(row.BrandData.Descrizione) + "</span></div>"
                });


                ltDesc.Text =
                      "<div class=\"rqst_descPrimary\">"
                      + "<span class=\"rqst_textFixedSize\">" + HttpUtility.HtmlEncode(brand.Descrizione) + "</span>"
                      + "<span class=\"rqst_countBadge\">(" + row.ChildCount + ")</span>"
                      + "</div>";

                return;
            }

            // **** CASO “RIGA FIGLIO O SINGOLO” ****
            bool dwnld = showDownloadLink(row.BrandData.Stato, row.BrandData.RifBrand?.FileLogo);
            // Only rows inside a group get the child class and the group id as their row id;
            // standalone rows keep just rqst_brandRow.
            string clses = "rqst_brandRow " + (row.GroupCssId != null ? "rqst_brandChild" : "");
            rowContainer.Attributes["class"] = clses;
            if (row.GroupCssId != null)
            {
                rowContainer.Attributes["id"] = row.GroupCssId;
            }

            // Inserisco l’eventuale <a> (downloadLink) prima del logo (pnlLogo)
            // perchè in downloadLink ho pure la classe js brandLogo
            if (dwnld)
            {
                // Only the opening anchor is written here. Its data-brandid attribute carries the
                // brand id, and the downloadLink class marks it for client script.
                pnlLogo.Controls.Add(new Literal
                {
                    Text = $"<a href='javascript:void(0);' class='brand-link downloadLink' data-brandid='{brand.Id}'>"
                });
            }

            // Setto Descrizione + Note
            ltDesc.Text = $"<div class=\"rqst_descPrimary\"><span class=\"rqst_textFixedSize\">{HttpUtility.HtmlEncode(brand.Descrizione)}</span></div>" +
                          (string.IsNullOrEmpty(GetArticolicenterNote(brand.Note)) ? "" : "<div class=\"rqst_descSecondary\">" + HttpUtility.HtmlEncode(GetArticolicenterNote(brand.Note)) + "</div>");

            // File types and languages are added as literal controls, with their text rendered as
            // given; null becomes empty.
            phFileTypes.Controls.Add(new LiteralControl(brand.FileTypes ?? ""));
            phLanguages.Controls.Add(new LiteralControl(brand.Languages ?? ""));

            // The state label is shown only for non-free brands that have a state, and only when
            // SetButtonToolTip returns text. EvaluateStatoText supplies the matching CSS classes.
            if (brand.Stato != null)
            {
                if (!IsFreeFile(brand.RifBrand?.FileLogo))
                {
                    string textStato = EvaluateStatoText(brand.Stato.Value);
                    string toolTip = SetButtonToolTip(brand.Stato.Value);

                    if (!string.IsNullOrEmpty(toolTip))
                    {
                        lblStato.Text = "<div class=\"" + textStato + "  rqst_stateWarning\">" + HttpUtility.HtmlEncode(toolTip) + "</div>";

                    }

                }
            }
            // Request dates are turned into local time with ToLocalTime, matching the
            // DateTime.UtcNow stored when a request is created, and are shown as dd/MM/yyyy.
            lblDataRichiesta.Text = brand.Data_Richiesta.HasValue
            ? brand.Data_Richiesta.Value.ToLocalTime().ToString("dd/MM/yyyy")
            : "";

        }
        /// <summary>
        /// Shows the link only with a valid licence and a logged-in user, for a non-free brand in
        /// state NonAncoraRichiesto, Rifiutato or FreeDaScaricare. Pending, Accettato and
        /// FreeScaricato never get it. The second parameter receives the brand's FileLogo value.
        /// </summary>
        private bool showDownloadLink(OfferteTestataBLL.BrandState? Stato, string rifBrand)
        {
            if (IsValidLicense && Stato != null && Session["LoggedUser"] != null)
            {
                if (!IsFreeFile(rifBrand) && (Stato == OfferteTestataBLL.BrandState.NonAncoraRichiesto || Stato == OfferteTestataBLL.BrandState.Rifiutato || Stato == OfferteTestataBLL.BrandState.FreeDaScaricare))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A brand counts as free when FileLogo equals "FREE" in any letter case; null is never
        /// free.
        /// </summary>
        private static bool IsFreeFile(string fileLogo)
        {
            if (fileLogo != null)
            {
                return fileLogo.Equals("FREE", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Maps each state to CSS classes. Accettato, FreeDaScaricare and FreeScaricato share the
        /// success style, and any other value gives an empty string.
        /// </summary>
        private string EvaluateStatoText(OfferteTestataBLL.BrandState Stato)
        {
            switch (Stato)
            {
                case OfferteTestataBLL.BrandState.NonAncoraRichiesto:
                    return "rqst_brandState warning";
                case OfferteTestataBLL.BrandState.Pending:
                    return "rqst_brandState info";
                case OfferteTestataBLL.BrandState.Accettato:
                    return "rqst_brandState success";
                case OfferteTestataBLL.BrandState.Rifiutato:
                    return "rqst_brandState error";
                case OfferteTestataBLL.BrandState.FreeDaScaricare:
                    return "rqst_brandState success";
                case OfferteTestataBLL.BrandState.FreeScaricato:
                    return "rqst_brandState success";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps each state to its localised label text. An empty result suppresses the state label
        /// in rptBrands_ItemDataBound.
        /// </summary>
        private string SetButtonToolTip(OfferteTestataBLL.BrandState Stato)
        {
            switch (Stato)
            {
                case OfferteTestataBLL.BrandState.NonAncoraRichiesto:
                    return Resources.velsaVexResource.Requestable;
                case OfferteTestataBLL.BrandState.Pending:
                    return Resources.velsaVexResource.Pending;
                case OfferteTestataBLL.BrandState.Accettato:
                    return Resources.velsaVexResource.Accepted;
                case OfferteTestataBLL.BrandState.Rifiutato:
                    return Resources.velsaVexResource.Refused;
                case OfferteTestataBLL.BrandState.FreeDaScaricare:
                    return Resources.velsaVexResource.Available;
                case OfferteTestataBLL.BrandState.FreeScaricato:
                    return Resources.velsaVexResource.Added;
                default:
                    return "";
            }
        }
        /// <summary>
        /// Notes are entries of the form culture=text, matched against the session culture or else
        /// the thread culture. The culture name must match exactly, so "it=..." does not match
        /// "it-IT". Example: culture "it-IT" and the note "it-IT=Nota" give "Nota", and no match
        /// gives an empty string.
        /// </summary>
        private string GetArticolicenterNote(List<string> notes)
        {
            if (notes == null) return string.Empty;
            var culture = (Session["sessCulture"] as CultureInfo)?.Name
                          ?? Thread.CurrentThread.CurrentCulture.Name;
            return notes.FirstOrDefault(n => n.StartsWith(culture + "=", StringComparison.OrdinalIgnoreCase))
                       ?.Replace(culture + "=", string.Empty)
                ?? string.Empty;
        }
        /// <summary>
        /// One rendered repeater line. Headers carry ChildCount, children share their header's
        /// GroupCssId, and standalone rows leave GroupCssId null.
        /// </summary>
        public class TreeRow
        {
            public bool IsGroupHeader { get; set; }
            public OfferteTestataBLL.BrandWithState BrandData { get; set; }
            public int ChildCount { get; set; }
            public string GroupCssId { get; set; }
        }

    }
}
