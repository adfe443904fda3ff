/*
 * Builds display rows for two customer screens. The first lists the brands a brand manager can see
 * for one customer user, each with a state, label and colour taken from that user's brand
 * requests. The second lists the licenses held by a customer, or by the users under a customer
 * administrator. GetCustomerListsBrandsForUser resolves the manager and the customer through
 * controllers, then passes each brand's final state to GetUserBrandState, GetUserBrandStateString
 * and UserBrandStateColor. GetLicensesForCustomer copies each license record into a
 * LicenseGroupAndUser row and hands it to SetDIMValuesFromLicenseUser, which fills the display
 * fields; GetColorState picks the colour from status and expiry. Each call creates its own
 * controllers, and no state is kept between calls.
 */
#pragma warning disable 1591

namespace velsaVex.BLL
{

    using System.Collections.Generic;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using velsaVex.Controllers;
    using velsaVex.Models;
    using System.Linq;
    using System.Drawing;
    using velsaVex.Enums;

    public partial class OfferteTestataBLL
    {



        /// <summary>
        /// Returns null, not an empty list, when the manager id is empty, no workgroup is found for
        /// UserId, access is refused, or the manager is missing or is not one of the three
        /// brand-manager types. An empty list means the checks passed but the customer has no login
        /// user, no anagrafica, no address or no accessible brand.
        /// </summary>
        public List<LoginUsersAndBrands> GetCustomerListsBrandsForUser(Guid ManagerId, Guid UserId, string CurrentCulture)
        {
            if (ManagerId == Guid.Empty)
            {
                return null;
            }
            // CultureInfo 1033 is en-US and 1040 is it-IT. Any CurrentCulture other than exactly
            // "it-IT", including null or "it", falls back to en-US for the resource strings built
            // below.
            CultureInfo ci = CultureInfo.GetCultureInfo(1033);
            if (CurrentCulture == "it-IT")
            {
                ci = CultureInfo.GetCultureInfo(1040);
            }
            LoginController Lc = new LoginController();
            CountryManagementController Cm = new CountryManagementController();
            BrandManagementController Bmc = new BrandManagementController();
            UserAnagraficaWorkgroupController Uawc = new UserAnagraficaWorkgroupController();
            RichiestaBrandController Rbmc = new RichiestaBrandController();
            // UserId is looked up as a workgroup id and ManagerId as a login user; the row data
            // comes from the workgroup's RifUser and RifAnagrafica.
            UserAnagraficaWorkgroup a = Uawc.FindWorkgroupById(UserId);
            LoginUser c = Lc.FindLoginUserById(ManagerId);
            if (a == null)
            {
                return null;
            }
            // The access check runs before the manager type check below, and a refusal ends the
            // method with null.
            if (!(Uawc.CanAccessUser(c, a.RifUser)))
            {
                return null;
            }
            List<Brand> AccessBrand = new List<Brand>();
            // Only BrandManager, BrandManagerAdministrator and BrandManagerApice continue, and the
            // empty branch is the pass case. A null manager, or any other Tipo, returns null.
            if (c != null)
                if (c.Tipo != null && (c.Tipo == TipoUser.BrandManager || c.Tipo == TipoUser.BrandManagerAdministrator || c.Tipo == TipoUser.BrandManagerApice))
                {
                }
                else
                {
                    return null;
                }
            else
            {
                return null;
            }
            AccessBrand = new List<Brand>();
            // A plain BrandManager sees only the brands from GetManagedBrands, while Apice and
            // Administrator managers see the set from GetBrandsForUser. Either result replaces the
            // empty list created just above.
            if (c.Tipo == TipoUser.BrandManager)
            {
                AccessBrand = Bmc.GetManagedBrands(ManagerId);
            }
            if (c.Tipo == TipoUser.BrandManagerApice || c.Tipo == TipoUser.BrandManagerAdministrator)
            {
                AccessBrand = Bmc.GetBrandsForUser(ManagerId);
            }
            List<LoginUsersAndBrands> List = new List<LoginUsersAndBrands>();
            Anagrafica RifAn = a.RifAnagrafica;
            LoginUser myuser = a.RifUser;
            // Rows are built only when the customer has a login user and an anagrafica with at
            // least one address; otherwise the empty list is returned.
            if (myuser != null && RifAn != null)
            {
                if (RifAn.Indirizzi != null && RifAn.Indirizzi.Count > 0)
                {
                    foreach (Brand i in AccessBrand)
                    {
                        var m = new LoginUsersAndBrands();
                        // With the default Guid format each part is 36 characters, so the Id is 72
                        // characters with no separator. ParentId and BrandId2 keep the two halves
                        // separately.
                        m.Id = myuser.Id.ToString() + i.Id.ToString();//L'Id di questo record è la combinazione di UserId e BrandId
                        // Every brand row gets RifAnagraficaId as Guid.Empty and IsLoginUser
                        // false; ParentId ties the row to the customer's user id.
                        m.RifAnagraficaId = Guid.Empty;
                        m.DescrizioneBrand = i.Label;
                        m.ParentId = myuser.Id.ToString();
                        m.BrandId2 = i.Id.ToString();
                        m.IsLoginUser = false;
                        //add parent field, to make sortable data
                        if (i.Parent != null)
                        {
                            m.ParentBrand = i.Parent.Label;
                            m.ParentBrandId = i.Parent.Id.ToString();
                        }
                        else
                        {
                            // A brand without a parent acts as its own parent, so ParentBrand and
                            // ParentBrandId are always filled and rows can be grouped under the
                            // root label.
                            m.ParentBrand = i.Label;
                            m.ParentBrandId = i.Id.ToString();
                        }
                        // Requests are fetched with one controller call per accessible brand. The
                        // code treats Accettata true as accepted and null as pending.
                        List<RichiestaBrand> brandRequests = Rbmc.ListBrandUserRequestsWithManager(myuser.Id, i.Id);
                        // Only the first accepted request counts: it sets Attivo and takes
                        // RequestOwner from that request's RifManager.
                        RichiestaBrand acceptedRequest = brandRequests.Where(p1 => p1.Accettata == true).FirstOrDefault();
                        if (acceptedRequest != null)
                        {
                            m.StatoBrand = BrandStateUser.Attivo;
                            m.RichiestaAccettataId = acceptedRequest.Id;
                            m.RequestOwner = acceptedRequest.RifManager.CognomeNome;
                        }
                        // A pending request that has a manager overrides the accepted one, because
                        // it is applied afterwards. The pending manager's name and request date
                        // are kept for GetUserBrandStateString.
                        RichiestaBrand pendingRequest = brandRequests.Where(p1 => p1.Accettata == null).FirstOrDefault();
                        if (pendingRequest != null)
                        {
                            if (pendingRequest.RifManager != null)
                            {
                                m.RichiestaPendingId = pendingRequest.Id;
                                m.StatoBrand = BrandStateUser.Pending;
                                m.CognomeNomeRifManagerPending = pendingRequest.RifManager.CognomeNome;
                                m.RequestOwner = pendingRequest.RifManager.CognomeNome;
                                m.DataRichiestaPending = pendingRequest.Data_Richiesta;
                            }
                        }
                        // This check runs last and overrides both earlier states: when no request
                        // has Accettata == false, the state becomes NonAttivo and the owner is
                        // cleared. Traced: {accepted} gives Attivo and then NonAttivo; {accepted,
                        // refused} stays Attivo; no requests gives NonAttivo; {refused} alone
                        // leaves StatoBrand at its initial value.
                        if (!brandRequests.Where(dd => dd.Accettata == false).Any())
                        {
                            m.StatoBrand = BrandStateUser.NonAttivo;
                            m.RequestOwner = null;
                        }
                        // Only a plain BrandManager loses the edit button, and only on Pending
                        // rows; every other combination shows it.
                        if (m.StatoBrand == BrandStateUser.Pending)
                        {
                            if (c.Tipo == TipoUser.BrandManager)
                            {
                                m.EditButtonVisible = false;
                            }
                            else
                            {
                                m.EditButtonVisible = true;
                            }
                        }
                        else
                        {
                            m.EditButtonVisible = true;
                        }
                        // Text and colour both come from the final StatoBrand, after the override
                        // above. The manager c decides the wording of the second string.
                        m.StatoBrandString = GetUserBrandState(m.StatoBrand, ci);
                        m.StatoBrand2String = GetUserBrandStateString(m.StatoBrand, m.CognomeNomeRifManagerPending, m.DataRichiestaPending, m.RequestOwner, ci, c);
                        m.BrandStateColor = UserBrandStateColor(m.StatoBrand);
                        List.Add(m);
                    }
                }
            }
            return List;
        }
        /// <summary>
        /// Pending maps to the same "NotActive" text as NonAttivo, so the two differ only in
        /// StatoBrand2String and in colour. A null or unlisted state gives null.
        /// </summary>
        public string GetUserBrandState(BrandStateUser? StatoBrand, CultureInfo Culture)
        {
            if (StatoBrand == BrandStateUser.Attivo)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("Active", Culture);
            }
            if (StatoBrand == BrandStateUser.NonAttivo)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("NotActive", Culture);
            }
            if (StatoBrand == BrandStateUser.Pending)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("NotActive", Culture);
            }
            return null;
        }
        public string GetUserBrandStateString(BrandStateUser? StatoBrand, string CognomeNomeRifManagerPending, DateTime? DataRichiestaPending, string RequestOwner, CultureInfo CurrentCulture, LoginUser Manager)
        {
            if (StatoBrand == null)
            {
                return null;
            }
            if (StatoBrand == BrandStateUser.Attivo)
            {
                // The "Assigned" text is joined to RequestOwner with no separator, so any spacing
                // must come from the resource. A null owner adds nothing. A manager type other
                // than the three handled here falls through to the final null.
                if (Manager.Tipo == TipoUser.BrandManagerAdministrator || Manager.Tipo == TipoUser.BrandManagerApice)
                {
                    return Resources.velsaVexResource.ResourceManager.GetString("Assigned", CurrentCulture) + RequestOwner;
                }
                if (Manager.Tipo == TipoUser.BrandManager)
                {
                    return Resources.velsaVexResource.ResourceManager.GetString("YouAreTheOwner", CurrentCulture);
                }
            }
            if (StatoBrand == BrandStateUser.NonAttivo)
            {
                // This reads the NotActive property, which resolves with the resource class's own
                // culture rather than the CurrentCulture passed in.
                return Resources.velsaVexResource.NotActive;
            }
            if (StatoBrand == BrandStateUser.Pending)
            {
                // Both the manager name and the request date must be present. The date is only
                // checked, not shown, so the result is the WaitingConfirmation text, a space and
                // the name. Any missing value ends at the final null.
                if (CognomeNomeRifManagerPending != null && 
                    CognomeNomeRifManagerPending != null &&
                    DataRichiestaPending.HasValue &&
                    DataRichiestaPending.HasValue)
                {
                    return string.Format("{0} {1}", Resources.velsaVexResource.ResourceManager.GetString("WaitingConfirmation", CurrentCulture),
                     CognomeNomeRifManagerPending);
                }
            }
            return null;
        }
        /// <summary>
        /// Null, NonAttivo and any other value give Black; only Attivo (Green) and Pending (Orange)
        /// stand out.
        /// </summary>
        public Color UserBrandStateColor(BrandStateUser? StatoBrand)
        {
            if (StatoBrand == null)
            {
                return Color.Black;
            }
            if (StatoBrand == BrandStateUser.Attivo)
            {
                return Color.Green;
            }
            if (StatoBrand == BrandStateUser.NonAttivo)
            {
                return Color.Black;
            }
            if (StatoBrand == BrandStateUser.Pending)
            {
                return Color.Orange;
            }
            return Color.Black;
        }
        /// <summary>
        /// Returns null if the user is unknown or, for a Customer, if no license group is found.
        /// User types other than Customer and CustomerAdministrator get an empty list.
        /// </summary>
        public List<LicenseGroupAndUser> GetLicensesForCustomer(Guid UserId, string CurrentCulture)
        {
            // Uses the same culture mapping as GetCustomerListsBrandsForUser.
            // GetTipoApplicazioneOrTipoLicenza receives the raw CurrentCulture string, not ci.
            CultureInfo ci = CultureInfo.GetCultureInfo(1033);
            if (CurrentCulture == "it-IT")
            {
                ci = CultureInfo.GetCultureInfo(1040);
            }
            LoginController Lc = new LoginController();
            LicenseGroupController Lgc = new LicenseGroupController();
            LicenseUserController Luc = new LicenseUserController();
            UserAnagraficaWorkgroupController Uawc = new UserAnagraficaWorkgroupController();
            LoginUser c = Lc.FindLoginUserById(UserId);
            if (c == null)
            {
                return null;
            }
            List<LicenseGroupAndUser> List = new List<LicenseGroupAndUser>();
            if (c.Tipo == TipoUser.Customer)
            {
                // The group supplies TipoLicenza for every row of this customer, so a missing
                // group drops the whole result rather than single rows.
                LicenseGroup a = Lgc.FindByRifUserId(UserId);
                if (a == null) { return null; }
                // A null or empty result from GetUserLicenseUsers yields an empty list.
                List<LicenseUser> b = Luc.GetUserLicenseUsers(UserId);
                if (b != null)
                {
                    if (b.Count > 0)
                    {
                        foreach (var i in b)
                        {
                            // Licenses that have neither a serial number nor a temporary serial
                            // are skipped.
                            if (!String.IsNullOrEmpty(i.SerialNumber) || !String.IsNullOrEmpty(i.TemporarySN))
                            {
                                var m = new LicenseGroupAndUser();
                                m.Id = i.Id;
                                m.IsGroup = false;
                                m.Stato = i.Stato;
                                // Dates become strings through string.Format with no provider, so
                                // the current thread culture shapes the text. GetColorState later
                                // parses that text with the Italian format.
                                m.DataScadenza = !i.DataScadenza.HasValue ? null : string.Format("{0}", i.DataScadenza);
                                m.SerialNumber = i.SerialNumber;
                                m.TemporarySN = i.TemporarySN;
                                m.ScadenzaTemporarySN = i.ScadenzaTemporarySN == null ? null : string.Format("{0}", i.ScadenzaTemporarySN);
                                m.TipoApplicazione = i.TipoApplicazione;
                                m.TipoLicenza = a.TipoLicenza;
                                m.Note = i.Note;
                                // Modules and the DIM fields are computed from the values copied
                                // above, so these calls must come after those assignments.
                                m.Modules = GetTipoApplicazioneOrTipoLicenza(m.TipoApplicazione, m.TipoLicenza, m.IsGroup, CurrentCulture);
                                SetDIMValuesFromLicenseUser(m, ci);
                                List.Add(m);
                            }
                        }
                    }
                }
            }
            else
            {
                if (c.Tipo == TipoUser.CustomerAdministrator)
                {
                    // For an administrator, the rows are the license users returned for its id.
                    // Each row carries its own GroupMembership, which supplies TipoLicenza and the
                    // owner label.
                    List<LicenseUser> Qry2 = Luc.GetChildLicenseUsers(c.Id);
                    if (Qry2 != null)
                    {
                        if (Qry2.Count > 0)
                        {
                            foreach (var g in Qry2)
                            {
                                // Same skip rule as for a customer: a row is dropped only when
                                // both serials are empty.
                                if (string.IsNullOrEmpty(g.SerialNumber))
                                {
                                    if (String.IsNullOrEmpty(g.TemporarySN))
                                    {
                                        continue;
                                    }
                                }
                                List<UserAnagraficaWorkgroup> UserWorkgroups = new List<UserAnagraficaWorkgroup>();
                                var m = new LicenseGroupAndUser();
                                m.Id = g.Id;
                                m.IsGroup = false;
                                m.Stato = g.Stato;
                                m.DataScadenza = !g.DataScadenza.HasValue ? null : string.Format("{0}", g.DataScadenza);
                                m.SerialNumber = g.SerialNumber;
                                m.TemporarySN = g.TemporarySN;
                                m.ScadenzaTemporarySN = g.ScadenzaTemporarySN == null ? null : string.Format("{0}", g.ScadenzaTemporarySN);
                                m.TipoApplicazione = g.TipoApplicazione;
                                m.TipoLicenza = g.GroupMembership.TipoLicenza;
                                m.Note = g.Note;
                                // The owner label is built only when the group has a user whose
                                // workgroup and anagrafica are found; otherwise
                                // LicenseGroupCognomeNomeRif stays unset.
                                if (g.GroupMembership.RifUser != null)
                                {
                                    UserAnagraficaWorkgroup UserWorkgroup = UserWorkgroups.Where(c9 => c9.RifUser.Id == g.GroupMembership.RifUser.Id).FirstOrDefault();
                                    if (UserWorkgroup == null)
                                    {
                                        UserWorkgroup = Uawc.FindWorkgroupById(g.GroupMembership.RifUser.Id);
                                        if (UserWorkgroup != null)
                                        {
                                            UserWorkgroups.Add(UserWorkgroup);
                                        }
                                    }
                                    if (UserWorkgroup != null)
                                    {
                                        if (UserWorkgroup.RifAnagrafica != null)
                                        {
                                            if (g.GroupMembership.RifUser.Id == c.Id)
                                            {
                                                m.LicenseGroupCognomeNomeRif = "***" + UserWorkgroup.RifAnagrafica.Ragionesociale + "_" + g.GroupMembership.RifUser.CognomeNome;
                                            }
                                            else
                                            {
                                                m.LicenseGroupCognomeNomeRif = UserWorkgroup.RifAnagrafica.Ragionesociale + "_" + g.GroupMembership.RifUser.CognomeNome;
                                            }
                                            if (UserWorkgroup.RifAnagrafica.Indirizzi != null)
                                            {
                                                if (UserWorkgroup.RifAnagrafica.Indirizzi.Count == 1)
                                                {
                                                    // Any exception while reading the country is
                                                    // swallowed and the label keeps no country. A null
                                                    // address or country appends only "_".
                                                    try
                                                    {
                                                        m.LicenseGroupCognomeNomeRif = m.LicenseGroupCognomeNomeRif + "_" + UserWorkgroup.RifAnagrafica.Indirizzi.FirstOrDefault()?.RifCountry?.Descrizione;
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            // The trailing #LogName_ is added whether or not a
                                            // country was added.
                                            m.LicenseGroupCognomeNomeRif = m.LicenseGroupCognomeNomeRif + "#"+ g.GroupMembership.RifUser.LogName + "_";
                                        }
                                    }
                                }
                                m.Modules = GetTipoApplicazioneOrTipoLicenza(m.TipoApplicazione, m.TipoLicenza, m.IsGroup, CurrentCulture);
                                SetDIMValuesFromLicenseUser(m, ci);
                                List.Add(m);
                            }
                        }
                    }
                }
            }
            return List;
        }
        /// <summary>
        /// Call this only after the row's serials, state, dates, TipoLicenza and Note are set. Each
        /// display field is computed from those raw fields, never from another display field, so
        /// the order of the lines below does not matter.
        /// </summary>
        public void SetDIMValuesFromLicenseUser(LicenseGroupAndUser lgau, CultureInfo Culture)
        {
            lgau.SerialNumberToShow = SerialNumberToShow(lgau.SerialNumber, lgau.TemporarySN);
            lgau.IsChiaveHardware = IsChiaveHardware(lgau.SerialNumber, lgau.TemporarySN, Culture);
            lgau.TipoLicenzaForDIM = GetTipoLicenza(lgau.TipoLicenza, Culture);
            lgau.StateColorForDIM = GetColorState(lgau.Stato, lgau.DataScadenza, lgau.ScadenzaTemporarySN, lgau.SerialNumber, lgau.TemporarySN);
            lgau.StateForDIM = GetStato(lgau.Stato, lgau.DataScadenza, lgau.ScadenzaTemporarySN, lgau.SerialNumber, lgau.TemporarySN, Culture);
            lgau.DateToShowForDIM = DateToShow(lgau.DataScadenza, lgau.ScadenzaTemporarySN, lgau.SerialNumber, lgau.TemporarySN);
            // Only Environment.NewLine sequences become spaces, so the note fits on one display
            // line. A null or empty note is stored as null.
            lgau.NoteForDIM = string.IsNullOrEmpty(lgau.Note) ? null : lgau.Note.Replace(Environment.NewLine, " ");
        }
        /// <summary>
        /// Stato is matched through its ToString text, so only values whose text equals one of the
        /// case labels get a colour; null or unknown text gives Black.
        /// </summary>
        public Color GetColorState(Object Stato, object DataScadenza, object ScadenzaTemporarySN, object HardwareSerialNumber, object SoftwareSerialNumber)
        {
            if (Stato == null)
            {
                return Color.Black;
            }
            switch (Stato.ToString())
            {
                case "Attivo":
                    {//verde o arancio o rosso    
                        // Expiry strings are parsed with the it-IT date format, day before month,
                        // whatever culture produced them.
                        CultureInfo ci = CultureInfo.GetCultureInfo(1040);
                        // Hardware keys use DataScadenza and the others use ScadenzaTemporarySN;
                        // both use the same thresholds.
                        if (IsHardware(HardwareSerialNumber, SoftwareSerialNumber) == true)
                        {
                            if (DataScadenza == null)
                            {
                                return Color.Green;
                            }
                            else
                            {
                                // MinValue marks a failed parse: the empty catch leaves it in
                                // place, and the row then shows Green rather than expired.
                                DateTime datatomorrow = DateTime.MinValue;
                                try
                                {
                                    datatomorrow = Convert.ToDateTime(DataScadenza, ci.DateTimeFormat);
                                }
                                catch
                                {
                                }
                                if (datatomorrow != DateTime.MinValue)
                                {
                                    // A past expiry is Red, less than 10 days left is Orange,
                                    // anything else is Green. For example, expiry 9.5 days ahead
                                    // gives TotalDays 9.5 and Orange, while 10 days or more gives
                                    // Green.
                                    if (datatomorrow < DateTime.Now)
                                    {
                                        return Color.Red;
                                    }
                                    else
                                    {
                                        TimeSpan diff = datatomorrow - DateTime.Now;
                                        if (diff.TotalDays < 10)
                                        {
                                            return Color.Orange;
                                        }
                                        else
                                        {
                                            return Color.Green;
                                        }
                                    }
                                }
                                else
                                {
                                    return Color.Green;
                                }
                            }
                        }
                        else
                        {
                            // If this second test does not return, control reaches the break and
                            // the method returns Black.
                            if (IsHardware(HardwareSerialNumber, SoftwareSerialNumber) == false)
                            {
                                if (ScadenzaTemporarySN == null)
                                {
                                    return Color.Green;
                                }
                                else
                                {
                                    DateTime datatomorrow = DateTime.MinValue;
                                    try
                                    {
                                        datatomorrow = Convert.ToDateTime(ScadenzaTemporarySN, ci.DateTimeFormat);
                                    }
                                    catch
                                    {
                                    }
                                    if (datatomorrow != DateTime.MinValue)
                                    {
                                        if (datatomorrow < DateTime.Now)
                                        {
                                            return Color.Red;
                                        }
                                        else
                                        {
                                            TimeSpan diff = datatomorrow - DateTime.Now;
                                            if (diff.TotalDays < 10)
                                            {
                                                return Color.Orange;
                                            }
                                            else
                                            {
                                                return Color.Green;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        return Color.Green;
                                    }
                                }
                            }
                        }
                        break;
                    }
                // These three states fix the colour regardless of expiry: suspended and
                // invalidated licenses are Red, NonInVendita is Orange.
                case "SospesaPerInsolvenza":
                    {//rosso
                        return Color.Red;
                    }
                case "NonInVendita":
                    {//arancio
                        return Color.Orange;
                    }
                case "Invalidata":
                    {//rosso
                        return Color.Red;
                    }
                default:
                    break;
            }
            return Color.Black;
        }
    }
}

#pragma warning restore 1591
