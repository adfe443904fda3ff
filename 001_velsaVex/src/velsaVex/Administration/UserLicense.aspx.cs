/*
 * Runs an administration page where a SuperUser manages the licences of one licence group, whose
 * Id comes from the query string. Page_Load checks access, spots a replayed post with a GUID token
 * kept in both ViewState and Session, and shows the group owner's name. One popup serves both to
 * create up to 99 licences at once and to edit a single licence. ButtonOK_Click validates the
 * popup, has SetValues copy its fields onto a LicenseUser while collecting change lines, saves
 * through LicenseUserController and mails the lines through SendChangesMail. The module choices
 * live in ViewState between postbacks and are folded into one TipoSoftware flag value on save.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using static velsaVex.BLL.OfferteTestataBLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using StringTable = ResourceStrings.StringTable;

namespace velsaVex.Administration
{
    public partial class UserLicense : BaseClass
    {
        /// <summary>
        /// Set by Page_Load, which runs before postback event handlers in the page lifecycle, so
        /// ButtonOK_Click sees it. True means the posted token did not match the session token or
        /// could not be read.
        /// </summary>
        public bool IsPageRefresh = false;

        protected void Page_Init(object sender, EventArgs e)
        {
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The page continues only for a signed-in SuperUser. A missing login session entry, a
            // session value that is not a LoginUser, or a user whose Tipo is not SuperUser each
            // lead to LoginRedirect.
            if (Session[StringTable.GetParameterName(930186)] == null)
            {
                LoginRedirect();
            }
            else
            {
                if (Session[StringTable.GetParameterName(1181500)] is LoginUser)
                {
                    if (((LoginUser)Session[StringTable.GetParameterName(930186)]).Tipo.GetValueOrDefault() != TipoUser.SuperUser)
                    {
                        LoginRedirect();
                    }
                }
                else
                {
                    LoginRedirect();
                }
            }


            // The first GET stores the same new GUID in ViewState and Session, and each postback
            // compares the two and then rotates both to a fresh GUID. Example: the GET stores A/A,
            // and the first post matches A and rotates to B/B. Resubmitting the earlier form posts
            // ViewState A against session B, so IsPageRefresh becomes true.
            if (!IsPostBack)
            {
                ViewState[StringTable.GetParameterName(930368)] = Guid.NewGuid().ToString();
                Session[StringTable.GetParameterName(930383)] = ViewState[StringTable.GetParameterName(930368)].ToString();
            }
            else
            {
                try
                {
                    if (ViewState[StringTable.GetParameterName(930368)].ToString() != Session[StringTable.GetParameterName(930383)].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    Session[StringTable.GetParameterName(930383)] = Guid.NewGuid().ToString();
                    ViewState[StringTable.GetParameterName(930368)] = Session[StringTable.GetParameterName(930383)].ToString();
                }
                catch
                {
                    // A ViewState or Session token that is not there throws on ToString, and the
                    // post is treated as a replay, so it is ignored rather than saved.
                    IsPageRefresh = true;
                }
            }

            // Pressing Enter in the form submits through ButtonOK, so it runs ButtonOK_Click.
            Page.Form.DefaultButton = ButtonOK.UniqueID;


            // The group owner's name is resolved once and cached in ViewState, so later postbacks
            // read the cache instead of querying the group again.
            if (ViewState[StringTable.GetParameterName(1181515)] == null)
            {
                LicenseGroupController lc = new LicenseGroupController();
                string ParentGroup = Request.QueryString[StringTable.GetParameterName(1181544)];
                LoginUser lg = null;
                // A missing or malformed group Id makes the Guid constructor throw. The empty
                // catch leaves lg null, and the label is not set.
                try
                {
                    lg = lc.FindById(new Guid(ParentGroup)).RifUser;
                }
                catch { }

                if (lg != null)
                {
                    ViewState[StringTable.GetParameterName(1181515)] = lg.CognomeNome;
                }
            }

            if (ViewState[StringTable.GetParameterName(1181515)] != null)
            {
                // Only a cached string is shown; otherwise the label keeps its markup text.
                if (ViewState[StringTable.GetParameterName(1181515)] is string)
                {
                    LabelNomeUser.Text = (string)ViewState[StringTable.GetParameterName(1181515)];
                }
            }
        }

        /// <summary>
        /// Builds the login URL by formatting a StringTable pattern with an appSettings value. The
        /// one-argument Response.Redirect ends the response with a ThreadAbortException, which the
        /// runtime raises again after the empty catch, so the caller's remaining code does not run.
        /// The catch swallows only other failures.
        /// </summary>
        public void LoginRedirect()
        {
            try
            {
                Response.Redirect(String.Format(StringTable.GetParameterName(930431), ConfigurationManager.AppSettings[StringTable.GetParameterName(27862)]));
            }
            catch
            { }
        }

        /// <summary>
        /// Saves the popup. An empty IdEditedObject means create and a filled one means edit. In
        /// create mode one filled template is copied into N new licences. In edit mode the single
        /// licence loaded by PopupButton_Click is updated. Validation failures register an alert
        /// and return, while save failures go through ClearValues.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {

            string HeaderChanges = "";
            List<string> Changes = new List<string>();

            // A replayed post is dropped before any validation, so refreshing the browser after a
            // save does not create a second batch of licences.
            if (IsPageRefresh)
            {
                return;
            }


            LicenseUserController lc = new LicenseUserController();
            LicenseUser lu;

            bool isNew = false;
            // IdEditedObject is filled by PopupButton_Click and emptied by ButtonNew_Click and
            // ClearValues.
            if (String.IsNullOrEmpty(IdEditedObject.Value))
            {
                isNew = true;
            }
            else
            {
                isNew = false;
            }


            // Editing needs at least one key. The request is rejected only when both the hardware
            // and the software serial boxes are empty.
            if (!isNew)
            {
                if (String.IsNullOrEmpty(SerialNumber.Text))
                {
                    if (String.IsNullOrEmpty(SerialNumberSoftware.Text))
                    {
                        // Errors are shown by registering a client script built from two
                        // StringTable fragments around a localized message. The script runs when
                        // the response is rendered.
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.InsertSerialNumber + StringTable.GetParameterName(918939), true);
                        return;
                    }
                }
            }

            // Creating needs at least one of the two generate boxes checked. In create mode
            // EnableDisableControls hides the serial text boxes, and the serials come from the
            // controller.
            if(isNew)
            {
                if (!CheckBoxGenerateHardwareSN.Checked)
                {
                    if (!CheckBoxGenerateSoftwareSN.Checked)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.InsertSerialNumber + StringTable.GetParameterName(918939), true);
                        return;
                    }
                }

                int tCreate = 0;
                try
                {
                    // The spin edit's Number is turned into text and parsed. If that text is not
                    // an integer, tCreate stays 0 and fails the range check. Example: 5 passes,
                    // while 0 and 100 are rejected.
                    bool tryCreate = int.TryParse(SpinEditNumberOfLicensesToCreate.Number.ToString(), out tCreate);
                }
                catch { }

                if (tCreate < 1 || tCreate > 99)
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.NotValidNumberOfLicenses + StringTable.GetParameterName(918939), true);
                    return;
                }

                // Hardware keys come from a pool of unassigned licences, so the whole batch is
                // refused up front when it is larger than the pool. Example: 7 requested with 4
                // available is rejected, and 4 with 4 passes.
                if (CheckBoxGenerateHardwareSN.Checked)
                {
                    int av = lc.CountUnassignedLicenses();
                    if (tCreate > av)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.NotEnoughAvailableHWKeys + StringTable.GetParameterName(918939), true);
                        return;
                    }
                }
            }


            // Create path: lu is only a template that SetValues fills from the popup, and it is
            // never posted itself.
            if (String.IsNullOrEmpty(IdEditedObject.Value))
            {
                //New
                lu = new LicenseUser();

                if (SetValues(lu, Changes, true))
                {
                    if (lu.GroupMembership != null)
                    {
                        // The header states the batch size and names the group owner. It becomes
                        // both the mail subject and the first body line, placed before the lines
                        // SetValues added.
                        HeaderChanges = String.Format(StringTable.GetParameterName(1181563), SpinEditNumberOfLicensesToCreate.Number, lu.GroupMembership.RifUser.CognomeNome, lu.GroupMembership.RifUser.LogName);


                        Changes.Insert(0, HeaderChanges);

                        // The count is parsed a second time. A zero here redirects to a
                        // StringTable page before anything is saved.
                        int t = 0;
                        try
                        {
                            int.TryParse(SpinEditNumberOfLicensesToCreate.Number.ToString(), out t);
                        }
                        catch { }
                        if (t == 0)
                        {
                            Response.Redirect(StringTable.GetParameterName(9683));
                        }
                        List<string> LicenseChanges = new List<string>();
                        // Each iteration copies the template's dates, group, note, state and
                        // modules into a new LicenseUser and gives it its own serials. If a later
                        // iteration fails and returns, the licences posted in earlier iterations
                        // stay saved, and no mail is sent.
                        for (int i = 0; i < t; i++)
                        {
                            LicenseUser lusingle = new LicenseUser()
                            {
                                DataScadenza = lu.DataScadenza,
                                GroupMembership = lu.GroupMembership,
                                Note = lu.Note,
                                ScadenzaTemporarySN = lu.ScadenzaTemporarySN,
                                Stato = lu.Stato,
                                TipoApplicazione = lu.TipoApplicazione
                            };


                            if (CheckBoxGenerateHardwareSN.Checked)
                            {
                                // Each hardware licence takes its own serial from
                                // FindSerialNumberWithGroup. If none is left, the redirect ends
                                // both the request and the loop.
                                lusingle.SerialNumber = lc.FindSerialNumberWithGroup();
                                if (lusingle.SerialNumber == null)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.NoAvailableSerialNumbers + StringTable.GetParameterName(918939), true);
                                    Response.Redirect(Request.RawUrl);
                                }
                            }
                            if (CheckBoxGenerateSoftwareSN.Checked)
                            {
                                // A software serial is generated fresh for each licence. A licence
                                // can get both kinds when both boxes are checked.
                                lusingle.TemporarySN = lc.CreateNewSerialNumber();
                            }

                            var res = lc.PostLicenseUser(Guid.Empty, lusingle);
                            // Success is judged from lusingle after the post, and an Id still
                            // empty counts as failed. The exception is a hardware-only licence
                            // that FindLicenseUserBySerial now finds with a group, which counts as
                            // assigned.
                            if (lusingle.Id == Guid.Empty)
                            {
                                bool assigned = false;
                                if (CheckBoxGenerateHardwareSN.Checked)
                                {
                                    if (!CheckBoxGenerateSoftwareSN.Checked)
                                    {
                                        var add = lc.FindLicenseUserBySerial(lusingle.SerialNumber);
                                        if (add != null && add.GroupMembership != null)
                                        {
                                            assigned = true;
                                        }
                                        else
                                        {
                                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.SaveError + StringTable.GetParameterName(918939), true);
                                            ClearValues();
                                            return;
                                        }

                                    }
                                }
                                if (!assigned)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.SaveError + StringTable.GetParameterName(918939), true);
                                    ClearValues();
                                    return;
                                }
                            }

                            // One mail line per licence lists its hardware and software serials,
                            // with a StringTable placeholder for either serial that is null.
                            string s = String.Format(StringTable.GetParameterName(1181664), lusingle.SerialNumber ?? StringTable.GetParameterName(932176), lusingle.TemporarySN ?? StringTable.GetParameterName(932176));
                            LicenseChanges.Add(s);
                        }
                        // The separator goes between the header and template lines and the
                        // per-licence lines that follow.
                        string SepararorChanges = StringTable.GetParameterName(1181693);
                        Changes.Add(SepararorChanges);
                        foreach (string c in LicenseChanges)
                        {
                            Changes.Add(c);
                        }

                        SendChangesMail(HeaderChanges, Changes);
                    }
                }
                else
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.SaveError + StringTable.GetParameterName(918939), true);
                    ClearValues();
                    return;
                }
            }
            else
            {
                //Edit
                lu = GetEditedObject(IdEditedObject.Value);
                // Edit path: an unknown or malformed Id leaves lu null, and the method falls
                // through to ClearValues without saving.
                if (lu != null)
                {
                    if (SetValues(lu, Changes, false))
                    {
                        // The key named in the header prefers the software serial. Only a hardware
                        // serial gives the hardware one, while only a software serial or both give
                        // the software one. d1 picks the matching one of two StringTable labels,
                        // the same two strings GetStatoHWSW compares against.
                        string l1 = String.IsNullOrEmpty(lu.SerialNumber) ? lu.TemporarySN : (String.IsNullOrEmpty(lu.TemporarySN) ? lu.SerialNumber : lu.TemporarySN);
                        string d1 = String.IsNullOrEmpty(lu.SerialNumber) ? StringTable.GetParameterName(1168351) : (String.IsNullOrEmpty(lu.TemporarySN) ? StringTable.GetParameterName(929295) : StringTable.GetParameterName(1168351));
                        HeaderChanges = String.Format(StringTable.GetParameterName(1181738), l1, d1, lu.GroupMembership.RifUser.CognomeNome, lu.GroupMembership.RifUser.LogName);
                        // The header is added only when SetValues recorded changes. With an empty
                        // list SendChangesMail returns false, so an edit that changes nothing is
                        // still saved but sends no mail.
                        if (Changes != null)
                        {
                            if (Changes.Count > 0)
                            {
                                Changes.Insert(0, HeaderChanges);
                            }
                        }
                        // Without a group the edit is refused. Otherwise the licence is updated
                        // and the change lines are mailed afterwards.
                        if (lu.GroupMembership != null)
                        {

                            var res = lc.PutLicenseUser(lu.Id, lu);



                            bool res1 = SendChangesMail(HeaderChanges, Changes);
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.SaveError + StringTable.GetParameterName(918939), true);
                            ClearValues();
                            return;
                        }

                    }
                    else
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.SaveError + StringTable.GetParameterName(918939), true);
                        ClearValues();
                        return;
                    }

                }
            }

            // Each completed save ends here: ClearValues resets the popup and redirects to the
            // same URL.
            ClearValues();
        }

        /// <summary>
        /// Copies the popup's fields onto lu and appends one readable line per field to Changes.
        /// Edits get old-to-new lines, and only for values that changed; new licences get
        /// initial-value lines. Returns false when the query-string group cannot be found or the
        /// module list is not in ViewState, and by then earlier fields may already be written to
        /// lu. Serials are read from the text boxes only when editing, because creation assigns
        /// them per licence in ButtonOK_Click.
        /// </summary>
        public bool SetValues(LicenseUser lu, List<string> Changes, bool isNew)
        {
            string ParentGroup = Request.QueryString[StringTable.GetParameterName(1181544)];



            LicenseGroupController lc = new LicenseGroupController();
            LicenseGroup lg = null;
            // A missing or malformed group Id throws in the Guid constructor and is reported as a
            // failed save.
            try
            {
                lg = lc.FindById(new Guid(ParentGroup));
            }
            catch { return false; }
            if (lg == null)
            {
                return false;
            }
            lu.GroupMembership = lg;



            if (lu.SerialNumber != SerialNumber.Text)
            {
                // A serial change is logged only when the value differs and at least one side is
                // non-empty. So null against an empty box is not reported as a change.
                if (!String.IsNullOrEmpty(lu.SerialNumber) || !String.IsNullOrEmpty(SerialNumber.Text))
                {
                    if (!isNew)
                    {
                        string text = String.Format(StringTable.GetParameterName(1181872), String.IsNullOrEmpty(lu.SerialNumber) ? StringTable.GetParameterName(932176) : lu.SerialNumber, SerialNumber.Text);
                        Changes.Add(text);
                    }
                }
            }
            if (!isNew) 
            {
                lu.SerialNumber = SerialNumber.Text;
            }

            DateTime? odataScadenza = lu.DataScadenza;
            // Only the date part is kept, so a picker value with a time of day becomes midnight of
            // that day. A cleared date edit stores null.
            if (DataScadenza.Value is DateTime)
            {
                lu.DataScadenza = ((DateTime)DataScadenza.Value).Date;
            }
            else
            {
                lu.DataScadenza = null;
            }

            // For edits a line is added only when the date changed. For new licences the chosen
            // date, or a placeholder, is always listed.
            if (odataScadenza != lu.DataScadenza && !isNew)
            {
                string string2 = String.Format(StringTable.GetParameterName(1181931), odataScadenza == null ? StringTable.GetParameterName(932176) : String.Format(StringTable.GetParameterName(929396), odataScadenza), lu.DataScadenza == null ? StringTable.GetParameterName(932176) : String.Format(StringTable.GetParameterName(929396), lu.DataScadenza));
                Changes.Add(string2);
            }
            else if (isNew)
            {
                string string2 = String.Format(StringTable.GetParameterName(1181986), (lu.DataScadenza == null ? StringTable.GetParameterName(932176) : String.Format(StringTable.GetParameterName(929396), lu.DataScadenza)));
                Changes.Add(string2);
            }



            // For new licences TemporarySN is not read here, so old and new are equal and nothing
            // is logged. ButtonOK_Click sets it per licence later.
            string oTemporarySN = lu.TemporarySN;
            if (!isNew)
            {
                lu.TemporarySN = SerialNumberSoftware.Text;
            }

            if (oTemporarySN != lu.TemporarySN)
            {
                if (!String.IsNullOrEmpty(oTemporarySN) || !String.IsNullOrEmpty(lu.TemporarySN))
                {
                    if (!isNew)
                    {
                        string text = String.Format(StringTable.GetParameterName(1182025), String.IsNullOrEmpty(oTemporarySN) ? StringTable.GetParameterName(932176) : oTemporarySN, lu.TemporarySN);
                        Changes.Add(text);
                    }
                }
            }
            DateTime? oScadenzaTemporarySN = lu.ScadenzaTemporarySN;
            if (DataScadenzaSoftware.Value is DateTime)
            {
                lu.ScadenzaTemporarySN = ((DateTime)DataScadenzaSoftware.Value).Date;
            }
            else
            {
                lu.ScadenzaTemporarySN = null;
            }

            if (oScadenzaTemporarySN != lu.ScadenzaTemporarySN && !isNew)
            {
                string string5 = String.Format(StringTable.GetParameterName(1182084), oScadenzaTemporarySN == null ? StringTable.GetParameterName(932176) : String.Format(StringTable.GetParameterName(929396), oScadenzaTemporarySN), lu.ScadenzaTemporarySN == null ? StringTable.GetParameterName(932176) : String.Format(StringTable.GetParameterName(929396), lu.ScadenzaTemporarySN));
                Changes.Add(string5);
            }
            else if (isNew)
            {
                string string5 = String.Format(StringTable.GetParameterName(1182139), (lu.ScadenzaTemporarySN == null ? StringTable.GetParameterName(918944) : String.Format(StringTable.GetParameterName(929396), lu.ScadenzaTemporarySN)));
                Changes.Add(string5);
            }

            // A checked blocked box wins. Otherwise the state text that PopupButton_Click left in
            // OriginalState is matched against each enum name and restored. A previously blocked
            // licence becomes Attiva instead, which is how unchecking the box unblocks it. The
            // marker PopupButton_Click writes for a null state restores null, and text matching
            // nothing leaves lu.Stato unchanged.
            StatoLicenza? oStato = lu.Stato;
            if (CheckBoxBlockedState.Checked)
            {
                lu.Stato = StatoLicenza.Bloccata;
            }
            else
            {
                if (OriginalState != null)
                {

                    if (OriginalState.Value != null)
                    {
                        string oStatostring = OriginalState.Value.ToString();

                        if (oStatostring == StringTable.GetParameterName(918944))
                        {
                            lu.Stato = null;
                        }
                        if (oStatostring == StatoLicenza.Attiva.ToString())
                        {
                            lu.Stato = StatoLicenza.Attiva;
                        }
                        if (oStatostring == StatoLicenza.GracePeriod.ToString())
                        {
                            lu.Stato = StatoLicenza.GracePeriod;
                        }
                        if (oStatostring == StatoLicenza.Scaduta.ToString())
                        {
                            lu.Stato = StatoLicenza.Scaduta;
                        }
                        if (oStatostring == StatoLicenza.Bloccata.ToString())
                        {
                            lu.Stato = StatoLicenza.Attiva;
                        }
                    }
                    else
                    {
                        // An OriginalState with a null value, or no hidden field at all, defaults
                        // the state to Attiva.
                        lu.Stato = StatoLicenza.Attiva;
                    }

                }
                else
                {
                    lu.Stato = StatoLicenza.Attiva;
                }
            }

            // Edits log a state change line. New licences always get an initial-state line, with a
            // StringTable placeholder for null.
            if (oStato != lu.Stato && !isNew)
            {
                string string6 = String.Format(StringTable.GetParameterName(1179498), (oStato == null ? StringTable.GetParameterName(918944) : oStato.ToString()), (lu.Stato == null ? StringTable.GetParameterName(918944) : lu.Stato.ToString()));
                Changes.Add(string6);
            }
            else if (isNew)
            {
                string string6 = String.Format(StringTable.GetParameterName(1179535), (lu.Stato == null ? StringTable.GetParameterName(918944) : lu.Stato.ToString()));
                Changes.Add(string6);
            }

            TipoSoftware? oTipoApplicazione = lu.TipoApplicazione;
            // Modules come from the ViewState list that PopupButton_Click or ButtonNew_Click
            // stored and CheckBoxModulo_CheckedChanged updates. Without that list the save fails.
            if (ViewState[StringTable.GetParameterName(15330)] != null)
            {
                if (ViewState[StringTable.GetParameterName(15330)] is List<ModuloLicenza>)
                {
                    TipoSoftware? Modulo = null;
                    // Granted modules are OR-ed into one TipoSoftware flag value. Example: Win and
                    // Revit granted give Win | Revit, and none granted leaves null.
                    foreach (ModuloLicenza Modulo1 in (List<ModuloLicenza>)ViewState[StringTable.GetParameterName(15330)])
                    {
                        if (Modulo1.Grant)
                        {
                            if (Modulo == null)
                            {
                                Modulo = Modulo1.TipoModulo;
                            }
                            else
                            {
                                TipoSoftware? NewModulo = Modulo;
                                TipoSoftware? NewModulo1 = Modulo1.TipoModulo;
                                
                                // This is the lifted | operator on nullable enums. Both operands
                                // are non-null here, so the result holds both modules' flags.
                                Modulo = NewModulo | NewModulo1;
                            }
                        }
                    }
                    lu.TipoApplicazione = Modulo;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            TipoSoftware? Modulo2 = lu.TipoApplicazione;
            // Module changes are logged through ConvertModules, so the mail lists module names
            // rather than the raw number.
            if (oTipoApplicazione != Modulo2 && !isNew)
            {
                string stype = ConvertModules(oTipoApplicazione);
                string nstype = ConvertModules(lu.TipoApplicazione);


                string string7 = String.Format(StringTable.GetParameterName(1182178), stype, nstype);
                Changes.Add(string7);
            }
            else if (isNew)
            {
                string nstype = ConvertModules(lu.TipoApplicazione);
                string string7 = String.Format(StringTable.GetParameterName(1182219), nstype);
                Changes.Add(string7);
            }
            return true;
        }


        /// <summary>
        /// Lists every TipoSoftware member whose bits are all present in the value, in ascending
        /// enum value order, each formatted with a StringTable pattern. Example: Win | Revit yields
        /// the Win entry followed by the Revit entry. Null, or a value that matches no member,
        /// yields the placeholder string.
        /// </summary>
        public string ConvertModules(TipoSoftware? TipoApplicazione)
        {
            string Modul = "";
            if (TipoApplicazione == null)
            {
                return StringTable.GetParameterName(932176);
            }
            foreach (TipoSoftware Item in Enum.GetValues(typeof(TipoSoftware)))
            {

                ModuloLicenza modulo = new ModuloLicenza();
                modulo.TipoModulo = Item;
                if (TipoApplicazione != null)
                {
                    TipoSoftware? lhs = TipoApplicazione & Item;
                    if (lhs == Item)
                    {
                        Modul = Modul + (String.Format(StringTable.GetParameterName(1182244), Item));
                    }
                }
            }
            if (String.IsNullOrEmpty(Modul))
            {
                return StringTable.GetParameterName(932176);
            }

            return Modul;

        }

        /// <summary>
        /// Returns the licence with the given Id from the rows LicenseUserDataSource selects, or
        /// null when Id is not a Guid or no row matches. Select raises
        /// LicenseUserDataSource_Selecting, which passes the current culture.
        /// </summary>
        public LicenseUser GetEditedObject(string Id)
        {
            Guid LUId;
            try
            {
                LUId = new Guid(Id);
            }
            catch { return null; }

            return ((List<LicenseUser>)LicenseUserDataSource.Select()).Where(i => i.Id == LUId).FirstOrDefault();
        }

        /// <summary>
        /// Opens the popup in edit mode for the licence whose Id is in the clicked LinkButton's
        /// CommandName. It copies the licence's fields into the controls and records its state text
        /// in OriginalState so SetValues can restore it. IdEditedObject must be set before
        /// GridModules.DataBind and ModulesDataSource.Select, because ModulesDataSource_Selecting
        /// reads it to choose that licence's modules.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton button = (LinkButton)sender;
                if (!String.IsNullOrEmpty(button.CommandName))
                {
                    AddEditWindow.ShowOnPageLoad = true;
                    if (LicenseUserDataSource != null)
                    {
                        // The whole list is selected, then the row is matched on the Guid parsed
                        // from CommandName.
                        LicenseUser LU = ((List<LicenseUser>)LicenseUserDataSource.Select()).Where(i => i.Id == new Guid(button.CommandName)).FirstOrDefault();
                        if (LU != null)
                        {
                            IdEditedObject.Value = LU.Id.ToString();
                            if (LU.DataScadenza == null)
                            {
                                DataScadenza.Value = null;
                            }
                            else
                            {
                                DataScadenza.Value = LU.DataScadenza;
                            }

                            // Any state other than the three non-blocked ones and null is shown as
                            // blocked: the box is checked and OriginalState records Bloccata.
                            if (LU.Stato == StatoLicenza.GracePeriod || LU.Stato == StatoLicenza.Scaduta || LU.Stato == StatoLicenza.Attiva || LU.Stato == null)
                            {
                                if (LU.Stato == null)
                                {
                                    OriginalState.Value = StringTable.GetParameterName(918944);
                                }
                                else
                                {
                                    OriginalState.Value = LU.Stato.ToString();
                                }
                            }
                            else
                            {
                                CheckBoxBlockedState.Checked = true;
                                OriginalState.Value = StatoLicenza.Bloccata.ToString();
                            }

                            if (!String.IsNullOrEmpty(LU.SerialNumber))
                            {
                                SerialNumber.Text = LU.SerialNumber;
                            }
                            else
                            {
                                SerialNumber.Text = null;
                            }
                            if (!String.IsNullOrEmpty(LU.TemporarySN))
                            {
                                SerialNumberSoftware.Text = LU.TemporarySN;
                            }
                            else
                            {
                                SerialNumberSoftware.Text = null;
                            }
                            if (LU.ScadenzaTemporarySN == null)
                            {
                                DataScadenzaSoftware.Value = null;
                            }
                            else
                            {
                                DataScadenzaSoftware.Value = LU.ScadenzaTemporarySN;
                            }
                            GridModules.DataBind();

                            // The module list is kept in ViewState, so checkbox postbacks and the
                            // final save work on the same list.
                            ViewState[StringTable.GetParameterName(15330)] = (List<ModuloLicenza>)ModulesDataSource.Select();
                            EnableDisableControls(false);
                        }
                    }
                }
            }
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Resets the popup controls and redirects to the page's own URL. The redirect turns the
        /// post into a fresh GET, so a browser refresh repeats the GET and not the post, and
        /// Page_Load issues a new token. Callers do not continue past this call.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            OriginalState.Value = StatoLicenza.Attiva.ToString();
            SerialNumber.Text = null;
            DataScadenza.Value = null;
            CheckBoxBlockedState.Checked = false;
            AddEditWindow.ShowOnPageLoad = false;
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Deletes the licence whose Id is in the clicked LinkButton's CommandName. A malformed Id
        /// or a failing delete lands in the catch, which registers the delete-error alert. The page
        /// then redirects to itself whether or not the delete succeeded.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            LinkButton button = (LinkButton)sender;
            LicenseUserController lc = new LicenseUserController();
            if (!String.IsNullOrEmpty(button.CommandName))
            {
                try
                {
                    var c = lc.DeleteLicenseUser(new Guid(button.CommandName));
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.DeleteError + StringTable.GetParameterName(918939), true);
                }
            }
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Opens the popup in create mode. With IdEditedObject empty, ModulesDataSource_Selecting
        /// passes Guid.Empty, and the resulting module list is stored in ViewState for SetValues.
        /// The label shows the unassigned hardware key count, the same number ButtonOK_Click checks
        /// the batch size against.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            IdEditedObject.Value = null;
            OriginalState.Value = StatoLicenza.Attiva.ToString();
            DataScadenza.Value = null;
            CheckBoxBlockedState.Checked = false;
            AddEditWindow.ShowOnPageLoad = true;
            GridModules.DataBind();
            ViewState[StringTable.GetParameterName(15330)] = (List<ModuloLicenza>)ModulesDataSource.Select();
            EnableDisableControls(true);
            LicenseUserController lc = new LicenseUserController();
            int av = lc.CountUnassignedLicenses();
            LabelAvailableHWKeys.Text = String.Format(StringTable.GetParameterName(1182255), Resources.velsaVexResource.AvailableKeys, av);
        }

        /// <summary>
        /// Maps a state value to its localized label by comparing its ToString text with four
        /// StringTable strings. Null or any other text gives null. GetColorState checks the same
        /// four strings in the same order.
        /// </summary>
        public string GetStato(object Stato)
        {
            if (Stato == null)
            {
                return null;
            }
            string stringed = Stato.ToString();
            if (stringed != null)
            {
                if (stringed == StringTable.GetParameterName(1168229))
                {
                    return Resources.velsaVexResource.LicenseActive;
                }
                else
                {
                    if (stringed == StringTable.GetParameterName(1168242))
                    {
                        return Resources.velsaVexResource.LicenseBlocked;
                    }
                    else
                    {
                        if (stringed == StringTable.GetParameterName(1168259))
                        {
                            return Resources.velsaVexResource.LicenseGracePeriod;
                        }
                        else
                        {
                            if (stringed == StringTable.GetParameterName(1168282))
                            {
                                return Resources.velsaVexResource.LicenseExpired;
                            }
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Gives the colour for the same four state texts as GetStato. The text GetStato reads as
        /// active gives green, blocked gives red, grace period orange and expired red. Null or
        /// anything else gives black.
        /// </summary>
        public System.Drawing.Color GetColorState(object Stato)
        {
            if (Stato == null)
            {
                return System.Drawing.Color.Black;
            }
            string stringed = Stato.ToString();
            if (stringed != null)
            {
                if (stringed == StringTable.GetParameterName(1168229))
                {
                    return System.Drawing.Color.Green;
                }
                else
                {
                    if (stringed == StringTable.GetParameterName(1168242))
                    {
                        return System.Drawing.Color.Red;
                    }
                    else
                    {
                        if (stringed == StringTable.GetParameterName(1168259))
                        {
                            return System.Drawing.Color.Orange;
                        }
                        else
                        {
                            if (stringed == StringTable.GetParameterName(1168282))
                            {
                                return System.Drawing.Color.Red;
                            }
                        }
                    }
                }
            }

            return System.Drawing.Color.Black;
        }
        /// <summary>
        /// Chooses which key to judge. When HWSW equals the first StringTable string, the hardware
        /// date and key are used; the second string selects the software ones. A null state is
        /// replaced by the text GetStato reads as active, so GetLicenseState can call ToString on
        /// it. Empty or unrecognized HWSW gives null.
        /// </summary>
        public string GetStatoHWSW(string HWSW, object DateTimeHW, object DateTimeSW, object Stato, object ChiaveHardware, object ChiaveSoftware)
        {
            if (String.IsNullOrEmpty(HWSW))
            {
                return null;
            }

            if (Stato == null)
            {
                Stato = StringTable.GetParameterName(1168229);
            }

            if (HWSW == StringTable.GetParameterName(929295))
            {
                return GetLicenseState(DateTimeHW, Stato, ChiaveHardware);
            }
            if (HWSW == StringTable.GetParameterName(1168351))
            {
                return GetLicenseState(DateTimeSW, Stato, ChiaveSoftware);
            }

            return null;
        }
        /// <summary>
        /// Colour counterpart of GetStatoHWSW, with the same key selection and the same null-state
        /// default. Empty or unrecognized HWSW gives black.
        /// </summary>
        public System.Drawing.Color GetStatoHWSWColor(string HWSW, object DateTimeHW, object DateTimeSW, object Stato, object ChiaveHardware, object ChiaveSoftware)
        {
            if (String.IsNullOrEmpty(HWSW))
            {
                return System.Drawing.Color.Black;
            }

            if (Stato == null)
            {
                Stato = StringTable.GetParameterName(1168229);
            }

            if (HWSW == StringTable.GetParameterName(929295))
            {
                return GetLicenseColor(DateTimeHW, Stato, ChiaveHardware);
            }
            if (HWSW == StringTable.GetParameterName(1168351))
            {
                return GetLicenseColor(DateTimeSW, Stato, ChiaveSoftware);
            }

            return System.Drawing.Color.Black;
        }
        /// <summary>
        /// Derives the shown state from the key, the stored state and the expiry. No key, or an
        /// empty one, gives null, and the blocked state text wins over any date. No expiry means
        /// active. A DateTime expiry in the past gives expired, fewer than 10 days left gives
        /// expiring, and otherwise it is active. Example: 7 days ahead gives 7 &lt; 10, so
        /// expiring, while 12 days ahead gives active. A non-DateTime value gives null.
        /// </summary>
        public string GetLicenseState(object DateTimeLicense,object Stato, object Chiave)
        {

            if (Chiave == null)
            {
                return null;
            }
            if (String.IsNullOrEmpty(Chiave.ToString()))
            {
                return null;
            }
            if(Stato.ToString() == StringTable.GetParameterName(1168242))
            {
                return Resources.velsaVexResource.LicenseBlocked;
            }
            if (DateTimeLicense == null)
            {
                return Resources.velsaVexResource.LicenseActive;
            }
            if(DateTimeLicense is DateTime)
            {
                DateTime d = (DateTime)DateTimeLicense;
                // SetValues stores expiries as dates at midnight, so a licence whose expiry is
                // today already counts as expired here.
                if(d < DateTime.UtcNow)
                {
                    return Resources.velsaVexResource.LicenseExpired;
                }
                if((d - DateTime.UtcNow).TotalDays < 10 )
                {
                    return Resources.velsaVexResource.LicenseExpiring;
                }
                return Resources.velsaVexResource.LicenseActive;
            }
            return null;
        }
        /// <summary>
        /// Colour counterpart of GetLicenseState, with the same order of checks. No key gives
        /// transparent, and blocked or past dates give red. No expiry, or 10 or more days left,
        /// gives green, and fewer than 10 days gives orange. A non-DateTime expiry gives black.
        /// </summary>
        public System.Drawing.Color GetLicenseColor(object DateTimeLicense,object Stato, object Chiave)
        {
            if (Chiave == null)
            {
                return System.Drawing.Color.Transparent;
            }
            if (String.IsNullOrEmpty(Chiave.ToString()))
            {
                return System.Drawing.Color.Transparent;
            }
            if(Stato.ToString() == StringTable.GetParameterName(1168242))
            {
                return System.Drawing.Color.Red;
            }
            if (DateTimeLicense == null)
            {
                return System.Drawing.Color.Green;
            }
            if (DateTimeLicense is DateTime)
            {
                DateTime d = (DateTime)DateTimeLicense;
                if(d < DateTime.UtcNow)
                {
                    return System.Drawing.Color.Red;
                }
                if((d - DateTime.UtcNow).TotalDays < 10)
                {
                    return System.Drawing.Color.Orange;
                }
                return System.Drawing.Color.Green;
            }

            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Builds a text of localized module names for a stored module value. The object is unboxed
        /// as int and cast to TipoSoftware. Every member whose bits are all set then contributes
        /// its name and a StringTable separator, and the last two characters are cut when the text
        /// ends with that separator. Null gives null; a value that cannot be unboxed as int, or
        /// that matches no member, gives an empty string.
        /// </summary>
        public string GetTipoApplicazione(object TipoApplicazione)
        {
            if (TipoApplicazione == null)
            {
                return null;
            }
            TipoSoftware? ts = null;
            string ret = "";
            try
            {
                ts = (TipoSoftware)(int)TipoApplicazione;
            }
            catch { }
            if (ts != null)
            {
                foreach (TipoSoftware Item in Enum.GetValues(typeof(TipoSoftware)))
                {
                    TipoSoftware? lhs = ts & Item;
                    if (lhs == Item)
                    {
                        string newline = "";
                        if (Item == TipoSoftware.Cad_App)
                        {
                            newline = Resources.velsaVexResource.TipoSoftware_Cad_App;
                        }
                        if (Item == TipoSoftware.Cad_OEM)
                        {
                            newline = Resources.velsaVexResource.TipoSoftware_Cad_OEM;
                        }
                        if (Item == TipoSoftware.Win)
                        {
                            newline = Resources.velsaVexResource.TipoSoftware_Win;
                        }
                        if (Item == TipoSoftware.Revit)
                        {
                            newline = Resources.velsaVexResource.Revit;
                        }
                        if (Item == TipoSoftware.iQuoteCloud) 
                        {
                            newline = Resources.velsaVexResource.iQuoteCloud;
                        }
                        ret = ret + newline + StringTable.GetParameterName(929425);

                    }
                };
            }
            if (ret.EndsWith(StringTable.GetParameterName(929425)))
            {
                ret = ret.Remove(ret.Length - 2);
            }
            return ret;
        }

        /// <summary>
        /// Each module checkbox in GridModules identifies its module by the text in
        /// CheckedImage.SpriteProperties.DisabledCssClass, compared with five StringTable strings.
        /// The matching ModuloLicenza in the ViewState list gets Grant set from the box, so
        /// SetValues later ORs it into TipoApplicazione. An empty or unrecognized tag, or no list
        /// in ViewState, changes nothing.
        /// </summary>
        protected void CheckBoxModulo_CheckedChanged(object sender, EventArgs e)
        {
            ASPxCheckBox cb = (ASPxCheckBox)sender;
            if (!String.IsNullOrEmpty(cb.CheckedImage.SpriteProperties.DisabledCssClass))
            {
                TipoSoftware? ModuloChanged = null;
                if (cb.CheckedImage.SpriteProperties.DisabledCssClass == StringTable.GetParameterName(1168824))
                {
                    ModuloChanged = TipoSoftware.Win;
                }
                if (cb.CheckedImage.SpriteProperties.DisabledCssClass == StringTable.GetParameterName(1182276))
                {
                    ModuloChanged = TipoSoftware.Cad_App;
                }
                if (cb.CheckedImage.SpriteProperties.DisabledCssClass == StringTable.GetParameterName(1182291))
                {
                    ModuloChanged = TipoSoftware.Cad_OEM;
                }
                if (cb.CheckedImage.SpriteProperties.DisabledCssClass == StringTable.GetParameterName(20193))
                {
                    ModuloChanged = TipoSoftware.Revit;
                }
                if (cb.CheckedImage.SpriteProperties.DisabledCssClass == StringTable.GetParameterName(11719))
                {
                    ModuloChanged = TipoSoftware.iQuoteCloud;
                }
                if (ViewState[StringTable.GetParameterName(15330)] != null)
                {
                    if (ViewState[StringTable.GetParameterName(15330)] is List<ModuloLicenza>)
                    {
                        if (ModuloChanged != null)
                        {
                            List<ModuloLicenza> ModuliLicenza = (List<ModuloLicenza>)ViewState[StringTable.GetParameterName(15330)];
                            ModuloLicenza ModuloCorrente = ModuliLicenza.Where(t => t.TipoModulo == ModuloChanged).FirstOrDefault();
                            if (ModuloCorrente != null)
                            {
                                ModuloCorrente.Grant = cb.Checked;
                            }
                            ViewState[StringTable.GetParameterName(15330)] = ModuliLicenza;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the edited licence's Id to the module select, so the grid and the ViewState list
        /// start from that licence's modules. A new licence uses Guid.Empty, and a hidden value
        /// that is not a Guid throws here.
        /// </summary>
        protected void ModulesDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            if (!String.IsNullOrEmpty(IdEditedObject.Value))
            {
                e.InputParameters[StringTable.GetParameterName(1182306)] = new Guid(IdEditedObject.Value);
            }
            else
            {
                e.InputParameters[StringTable.GetParameterName(1182306)] = Guid.Empty;
            }
        }

        /// <summary>
        /// Gives the localized name of exactly one module. A combined flag value, another type or
        /// null gives null, because unlike GetTipoApplicazione this method does not split flags.
        /// </summary>
        public string GetTipoModulo(object TipoModulo)
        {
            if (TipoModulo is TipoSoftware)
            {
                TipoSoftware modu = (TipoSoftware)TipoModulo;
                if (modu == TipoSoftware.Cad_App)
                {
                    return Resources.velsaVexResource.TipoSoftware_Cad_App;
                }
                if (modu == TipoSoftware.Cad_OEM)
                {
                    return Resources.velsaVexResource.TipoSoftware_Cad_OEM;
                }
                if (modu == TipoSoftware.Win)
                {
                    return Resources.velsaVexResource.TipoSoftware_Win;
                }
                if (modu == TipoSoftware.Revit)
                {
                    return Resources.velsaVexResource.Revit;
                }
                if (modu == TipoSoftware.iQuoteCloud)
                {
                    return Resources.velsaVexResource.iQuoteCloud;
                }


            }

            return null;
        }

        /// <summary>
        /// Replaces every occurrence of one StringTable string with another in the value's text;
        /// null gives null.
        /// </summary>
        public string ReplaceNewLinesWithBr(object stringa)
        {
            if (stringa == null)
            {
                return null;
            }
            return stringa.ToString().Replace(StringTable.GetParameterName(943832), StringTable.GetParameterName(919322));
        }

        /// <summary>
        /// A non-blank software serial takes precedence over the hardware one, like the key
        /// ButtonOK_Click names in its mail header. Example: hardware A1 with a blank software
        /// serial shows A1, and both set shows the software serial. Both blank gives an empty
        /// string, and both null gives null.
        /// </summary>
        public string SerialNumberToShow(object SerialNumberHardware, object SerialNumberSoftware)
        {
            if (SerialNumberHardware == null && SerialNumberSoftware == null)
            {
                return null;
            }

            string ret = "";

            if (SerialNumberHardware != null)
            {
                ret = String.IsNullOrWhiteSpace(SerialNumberHardware.ToString()) ? "" : SerialNumberHardware.ToString();
            }
            if (SerialNumberSoftware != null)
            {
                ret = String.IsNullOrWhiteSpace(SerialNumberSoftware.ToString()) ? ret : SerialNumberSoftware.ToString();
            }

            return ret;
        }
        /// <summary>
        /// Answers Yes only when a hardware serial object is present and the software one is null.
        /// Any non-null software value, even an empty string, gives No, and both null gives null.
        /// </summary>
        public string IsChiaveHardware(object SerialNumberHardware, object SerialNumberSoftware)
        {
            if (SerialNumberHardware == null && SerialNumberSoftware == null)
            {
                return null;
            }
            bool tile = true;
            if (SerialNumberSoftware != null || SerialNumberHardware == null)
            {
                tile = false;
            }
            if (tile)
            {
                return Resources.velsaVexResource.Yes;
            }
            else
            {
                return Resources.velsaVexResource.No;
            }

        }

        /// <summary>
        /// Formats a DateTime with the same StringTable pattern SetValues uses in its date lines.
        /// Anything else, including null, gives null.
        /// </summary>
        public string FormatDate(object Date)
        {
            if (Date is DateTime)
            {
                return String.Format(StringTable.GetParameterName(929396), (DateTime)Date);
            }
            return null;
        }

        /// <summary>
        /// Fills the software serial box with a newly generated serial only while the box is empty,
        /// so this handler does not overwrite an existing serial. Otherwise it registers an alert.
        /// </summary>
        protected void GenerateSoftwareSerialNumber_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(SerialNumberSoftware.Text))
            {
                LicenseUserController lc = new LicenseUserController();
                SerialNumberSoftware.Text = lc.CreateNewSerialNumber();
                lc = null;
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.SoftwareSerialNumberAlreadyPresent + StringTable.GetParameterName(918939), true);
            }
        }
        /// <summary>
        /// Takes the next hardware serial from FindSerialNumberWithGroup for an empty box. A null
        /// from the controller is reported as no available serial numbers.
        /// </summary>
        protected void GenerateHardwareSerialNumber_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(SerialNumber.Text))
            {
                LicenseUserController lc = new LicenseUserController();
                string newSN = lc.FindSerialNumberWithGroup();

                if (newSN != null)
                {
                    SerialNumber.Text = newSN;
                }
                else
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.NoAvailableSerialNumbers + StringTable.GetParameterName(918939), true);
                }
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.HardwareSerialNumberAlreadyPresent + StringTable.GetParameterName(918939), true);
            }
        }

        /// <summary>
        /// Joins the lines into one body and passes it, with the subject, to
        /// CustomerLogger.SendMail, returning that call's result. It returns false without sending
        /// when the list is null or empty, or when IQuoteContext.SendLicenseMails is off. An
        /// exception registers the mail-error alert and returns false, so a mail failure does not
        /// undo a save that already happened.
        /// </summary>
        public bool SendChangesMail(string Subject, List<string> Body)
        {
            try
            {
                if (Body == null)
                {
                    return false;
                }
                if (Body != null)
                {
                    if (Body.Count == 0)
                    {
                        return false;
                    }
                }
                string BodyString = "";
                foreach (string s in Body)
                {
                    // Every line, including the last, is followed by the separator.
                    BodyString = BodyString + s + StringTable.GetParameterName(936699);
                }
                if (!IQuoteContext.SendLicenseMails)
                {
                    return false;
                }
                string Type = StringTable.GetParameterName(1083685);
                return ResourceStrings.CustomerLogger.SendMail(BodyString, Subject, Type, true, false, false, null, null);
            }
            catch
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, StringTable.GetParameterName(918924) + Resources.velsaVexResource.SendMailError + StringTable.GetParameterName(918939), true);
                return false;
            }
        }

        /// <summary>
        /// The four HW buttons set the hardware expiry and the four SW buttons set the software
        /// expiry, each through SetDataScadenza with 30, 60, 90 or 365 days.
        /// </summary>
        protected void Button30DaysHW_Click(object sender, EventArgs e)
        {
            SetDataScadenza(30, true);
        }

        protected void Button60DaysHW_Click(object sender, EventArgs e)
        {
            SetDataScadenza(60, true);
        }

        protected void Button90DaysHW_Click(object sender, EventArgs e)
        {
            SetDataScadenza(90, true);
        }

        protected void Button1YearHW_Click(object sender, EventArgs e)
        {
            SetDataScadenza(365, true);
        }

        protected void Button30DaysSW_Click(object sender, EventArgs e)
        {
            SetDataScadenza(30, false);
        }

        protected void Button60DaysSW_Click(object sender, EventArgs e)
        {
            SetDataScadenza(60, false);
        }

        protected void Button90DaysSW_Click(object sender, EventArgs e)
        {
            SetDataScadenza(90, false);
        }

        protected void Button1YearSW_Click(object sender, EventArgs e)
        {
            SetDataScadenza(365, false);
        }

        /// <summary>
        /// Sets the chosen date edit to the current UTC time plus the given days. 365 is handled as
        /// one calendar year minus one day, so a one-year licence ends the day before the same
        /// calendar day next year, leap years included. Other counts are plain day additions; for
        /// example, 30 puts the expiry 30 days ahead. SetValues drops the time of day when saving.
        /// </summary>
        public void SetDataScadenza(int giorni, bool HW)
        {
            // The base is UTC, so close to midnight it can fall on a different day from the local
            // calendar.
            DateTime dt = DateTime.UtcNow;
            if (giorni == 365)
            {
                dt = dt.AddYears(1);
                dt = dt.AddDays(-1);
            }
            else
            {
                dt = dt.AddDays(giorni);
            }

            if (HW)
            {
                DataScadenza.Value = dt;
            }
            else
            {
                DataScadenzaSoftware.Value = dt;
            }
        }

        /// <summary>
        /// Passes the current thread culture name, for example it-IT, as a parameter of the licence
        /// list select.
        /// </summary>
        protected void LicenseUserDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            e.InputParameters[StringTable.GetParameterName(938228)] = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
        }

        /// <summary>
        /// Shows the unassigned hardware key count each time the label loads, using the same
        /// controller count that ButtonNew_Click and ButtonOK_Click use.
        /// </summary>
        protected void LabelRemainingHardwareKeys_Load(object sender, EventArgs e)
        {
            if (sender is Label)
            {

                Label l = (Label)sender;
                LicenseUserController lc = new LicenseUserController();
                int av = lc.CountUnassignedLicenses();
                l.Text = String.Format(StringTable.GetParameterName(1182333), Resources.velsaVexResource.NumberOfAvailableHardwareKeys, av);
            }
        }

        /// <summary>
        /// Switches the popup between create mode (true) and edit mode (false). Create mode shows
        /// the two generate checkboxes, the key count and the number-of-licences row, and hides the
        /// serial text boxes and their generate buttons; edit mode does the opposite.
        /// ButtonOK_Click validates the visible controls: the checkboxes when creating, the text
        /// boxes when editing.
        /// </summary>
        public void EnableDisableControls(bool IsCreatingNewLicenses)
        {

            CheckBoxGenerateHardwareSN.Visible = IsCreatingNewLicenses;
            SerialNumber.Visible = !IsCreatingNewLicenses;
            GenerateHardwareSerialNumber.Visible = !IsCreatingNewLicenses;
            CheckBoxGenerateSoftwareSN.Visible = IsCreatingNewLicenses;
            SerialNumberSoftware.Visible = !IsCreatingNewLicenses;
            GenerateSoftwareSerialNumber.Visible = !IsCreatingNewLicenses;
            LabelAvailableHWKeys.Visible = IsCreatingNewLicenses;
            SpinEditNumberOfLicensesToCreate.Visible = IsCreatingNewLicenses;
            LabelLicensesToCreate.Visible = IsCreatingNewLicenses;
            TRLicensesToCreate.Visible = IsCreatingNewLicenses;
        }
    }
}
