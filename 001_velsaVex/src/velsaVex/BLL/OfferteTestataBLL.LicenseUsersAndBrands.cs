/*
 * Builds the lists and display values for license users, brands, countries, address records and
 * support tickets by calling the data controllers and reshaping their results. Each public method
 * creates the controllers it needs, so no state is shared between calls. For license users,
 * GetLicenseUsersByGroupId fills the display fields through GetStatoHWSW, GetStatoHWSWColor and
 * GetTipoApplicazione, and the first two pass through to GetLicenseState and GetLicenseColor. The
 * brand and country methods merge the rows granted to a manager with the full catalogue, putting
 * granted rows first and the ungranted rest after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using velsaVex.Models;
using System.Globalization;
using velsaVex.Enums;
using Newtonsoft.Json;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
        /// <summary>
        /// Passes the controller's list of available brands straight through, with no filtering or
        /// sorting.
        /// </summary>
        public List<velsaVex.Models.Brand> GetAvailableParentBrands()
        {
            var controller = new Controllers.BrandManagementController();
            return controller.GetAvailableBrands();
        }

        /// <summary>
        /// Looks up the brand linked to the given administrator id by delegating to the brand
        /// management controller.
        /// </summary>
        public velsaVex.Models.Brand GetBrandForBrandManagerAdministrator(Guid BrandManagerAdministratorId)
        {
            var controller = new Controllers.BrandManagementController();
            return controller.GetBrandByManager(BrandManagerAdministratorId);
        }

        /// <summary>
        /// Never returns null: a null controller result becomes an empty list before the
        /// placeholder is added.
        /// </summary>
        public List<velsaVex.Models.LoginUser> GetCustomersWithoutLicenseWithNull()
        {
            var controller = new Controllers.LoginController();
            var result = controller.GetCustomersWithoutLicenses();

            if (result == null)
                result = new List<velsaVex.Models.LoginUser>();

            // Puts an entry whose Id is Guid.Empty ahead of the real customers, so the list always
            // holds at least this one item.
            result.Insert(0, new velsaVex.Models.LoginUser() { Id = Guid.Empty, Nome = ResourceStrings.StringTable.GetParameterName(929737) });
            return result;

        }

        /// <summary>
        /// Returns null for an empty group id, for an unknown group or for a group without RifUser.
        /// Otherwise it returns the owner's license users with suspended ones removed and every
        /// display field filled.
        /// </summary>
        public List<velsaVex.Models.LicenseUser> GetLicenseUsersByGroupId(Guid LicenseGroupId, string CurrentCulture)
        {

            // The culture is worked out before the id guard. It defaults to LCID 1033 and switches
            // to 1040 only when CurrentCulture matches the resource key compared below.
            CultureInfo currentCultureForDim = CultureInfo.GetCultureInfo(1033);

            if (CurrentCulture == ResourceStrings.StringTable.GetParameterName(918209))
                currentCultureForDim = CultureInfo.GetCultureInfo(1040);

            if (LicenseGroupId == Guid.Empty)
                return null;

            var ControllerLicenseGroup = new Controllers.LicenseGroupController();
            var LicenseGroup = ControllerLicenseGroup.FindById(LicenseGroupId);

            if (LicenseGroup != null && LicenseGroup.RifUser != null)
            {
                var ControllerLicenseUser = new Controllers.LicenseUserController();
                // License users are loaded through the group's owning user, not through the group
                // id itself.
                var Result = ControllerLicenseUser.GetUserLicenseUsers(LicenseGroup.RifUser.Id);

                if (Result != null)
                {
                    if (Result.Count > 0)
                    {
                        // Drops every user whose Note contains the literal "SUSPENDED". The match
                        // is case-sensitive, and users with a null or empty Note are kept.
                        Result = Result.Where(x => string.IsNullOrEmpty(x.Note) || (!string.IsNullOrEmpty(x.Note) && !x.Note.Contains("SUSPENDED"))).ToList();
                    }
                }

                if (Result != null && Result.Count > 0)
                {
                    foreach (var item in Result)
                    {
                        // Both expiry dates are formatted with one of two format strings, chosen
                        // by the same CurrentCulture comparison that chose currentCultureForDim.
                        item.DataScadenzaForDIM = CurrentCulture == ResourceStrings.StringTable.GetParameterName(918209) ? string.Format(ResourceStrings.StringTable.GetParameterName(929396), item.DataScadenza) : string.Format(ResourceStrings.StringTable.GetParameterName(1168174), item.DataScadenza);
                        item.ScadenzaTemporarySNForDIM = CurrentCulture == ResourceStrings.StringTable.GetParameterName(918209) ? string.Format(ResourceStrings.StringTable.GetParameterName(929396), item.ScadenzaTemporarySN) : string.Format(ResourceStrings.StringTable.GetParameterName(1168174), item.ScadenzaTemporarySN);
                        // The hardware status is built from DataScadenza and SerialNumber. The
                        // software status below is built from ScadenzaTemporarySN and TemporarySN,
                        // and the first argument selects which branch GetStatoHWSW and
                        // GetStatoHWSWColor use.
                        item.HWStateColorForDIM = GetStatoHWSWColor(ResourceStrings.StringTable.GetParameterName(929295), item.DataScadenza, null, item.Stato, item.SerialNumber, null);
                        item.SWStateColorForDIM = GetStatoHWSWColor(ResourceStrings.StringTable.GetParameterName(1168351), null, item.ScadenzaTemporarySN, item.Stato, null, item.TemporarySN);
                        item.HWStateForDIM = GetStatoHWSW(ResourceStrings.StringTable.GetParameterName(929295), item.DataScadenza, null, item.Stato, item.SerialNumber, null, currentCultureForDim);
                        item.SWStateForDIM = GetStatoHWSW(ResourceStrings.StringTable.GetParameterName(1168351), null, item.ScadenzaTemporarySN, item.Stato, null, item.TemporarySN, currentCultureForDim);
                        item.ModulesForDIM = GetTipoApplicazione(item.TipoApplicazione, currentCultureForDim);
                        // A null or empty Note gives a null NoteForDIM. Otherwise one fixed
                        // substring in the note is replaced by another.
                        item.NoteForDIM = !string.IsNullOrEmpty(item.Note) ? item.Note.Replace(ResourceStrings.StringTable.GetParameterName(943832), ResourceStrings.StringTable.GetParameterName(919322)) : null;
                    }
                }

                return Result;
            }

            return null;
        }

        /// <summary>
        /// Turns a flag combination into a list of localized module names joined by a separator. It
        /// returns null when no value is given and an empty string when no flag matches.
        /// </summary>
        public string GetTipoApplicazione(TipoSoftware? TipoApplicazione, CultureInfo Culture)
        {
            if (!TipoApplicazione.HasValue)
                return null;

            string Modules = "";

            if (TipoApplicazione.HasValue)
            {
                foreach (TipoSoftware Modulo in Enum.GetValues(typeof(TipoSoftware)))
                {
                    // A module counts only when all of its bits are set in TipoApplicazione, so a
                    // combined enum value matches only if every part of it is present.
                    if ((TipoApplicazione & Modulo) == Modulo)
                    {
                        string Mod = "";

                        if (Modulo == TipoSoftware.Cad_App)
                            Mod = Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(24022), Culture);

                        if (Modulo == TipoSoftware.Cad_OEM)
                            Mod = Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(24063), Culture);

                        if (Modulo == TipoSoftware.Win)
                            Mod = Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(24104), Culture);

                        if (Modulo == TipoSoftware.Revit)
                            Mod = Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(20193), Culture);

                        if (Modulo == TipoSoftware.iQuoteCloud)
                            Mod = Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(11719), Culture);

                        // The separator is appended after every matched module, including ones
                        // without a name mapping above, which add an empty name.
                        Modules += Mod + ResourceStrings.StringTable.GetParameterName(929425);
                    }

                }

            }

            // Once the text ends with the separator, the last two characters are cut off. For
            // example, two matches give "name1" + sep + "name2" + sep, and the cut takes the
            // trailing characters away.
            if (Modules.EndsWith(ResourceStrings.StringTable.GetParameterName(929425))) { Modules = Modules.Remove(Modules.Length - 2); }

            return Modules;
        }

        /// <summary>
        /// Picks the hardware or software inputs by comparing HWSW with two resource keys, then
        /// delegates to GetLicenseState. An empty or unknown selector returns null.
        /// </summary>
        public string GetStatoHWSW(string HWSW, DateTime? DateTimeHW, DateTime? DateTimeSW, StatoLicenza? Stato, string ChiaveHardware, string ChiaveSoftware, CultureInfo Culture)
        {
            if (string.IsNullOrEmpty(HWSW))
                return null;

            // A missing state is treated as active. GetLicenseState only checks for Bloccata, so
            // null and Attiva give the same result.
            if (!Stato.HasValue)
                Stato = StatoLicenza.Attiva;

            if (HWSW == ResourceStrings.StringTable.GetParameterName(929295))
                return GetLicenseState(DateTimeHW, Stato, ChiaveHardware, Culture);

            if (HWSW == ResourceStrings.StringTable.GetParameterName(1168351))
                return GetLicenseState(DateTimeSW, Stato, ChiaveSoftware, Culture);

            return null;
        }

        /// <summary>
        /// Colour counterpart of GetStatoHWSW, using the same selector and defaulting rules. Empty
        /// or unknown selectors give Black instead of null.
        /// </summary>
        public Color GetStatoHWSWColor(string HWSW, DateTime? DateTimeHW, DateTime? DateTimeSW, StatoLicenza? Stato, string ChiaveHardware, string ChiaveSoftware)
        {
            if (string.IsNullOrEmpty(HWSW))
                return Color.Black;

            if (!Stato.HasValue)
                Stato = StatoLicenza.Attiva;

            if (HWSW == ResourceStrings.StringTable.GetParameterName(929295))
                return GetLicenseColor(DateTimeHW, Stato, ChiaveHardware);

            if (HWSW == ResourceStrings.StringTable.GetParameterName(1168351))
                return GetLicenseColor(DateTimeSW, Stato, ChiaveSoftware);

            return Color.Black;
        }

        /// <summary>
        /// Checks are applied in order: a missing key gives null, a blocked license gives the
        /// blocked text, and a missing date gives the same text as a date more than 10 days away.
        /// After that the date is compared with DateTime.Now.
        /// </summary>
        public string GetLicenseState(DateTime? DateTimeLicense, StatoLicenza? Stato, string Chiave, CultureInfo Culture)
        {
            if (Chiave == null)
                return null;

            if (string.IsNullOrEmpty(Chiave))
                return null;

            if (Stato == StatoLicenza.Bloccata)
                return Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(13431), Culture);

            if (!DateTimeLicense.HasValue)
                return Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(13363), Culture);

            // This check always holds here, because a missing date already returned above, so the
            // final return null is not reached.
            if ((DateTimeLicense as DateTime?).HasValue)
            {
                DateTime Dat = DateTimeLicense.Value;

                // A date already past gives the expired text. A date less than 10 days ahead gives
                // the warning text. For example, a date 5 days away gives TotalDays ≈ 5 < 10, so
                // the warning text is returned.
                if (Dat < DateTime.Now)
                    return Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(13460), Culture);
                else
                if ((Dat - DateTime.Now).TotalDays < 10)
                    return Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(13489), Culture);
                else
                    return Resources.velsaVexResource.ResourceManager.GetString(ResourceStrings.StringTable.GetParameterName(13363), Culture);
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetLicenseState with colours: Transparent for no key, Red for blocked or
        /// expired, Orange for under 10 days left, and Green for no date or a later date.
        /// </summary>
        public Color GetLicenseColor(DateTime? DateTimeLicense, StatoLicenza? Stato, string Chiave)
        {
            if (Chiave == null)
                return Color.Transparent;

            if (string.IsNullOrEmpty(Chiave))
                return Color.Transparent;

            if (Stato == StatoLicenza.Bloccata)
                return Color.Red;

            if (!DateTimeLicense.HasValue)
                return Color.Green;

            DateTime Dat = DateTimeLicense.Value;

            // Uses DateTime.Now, so results shift with the server clock. A date 15 days ahead
            // gives Green today and Orange from about 6 days later.
            if (Dat < DateTime.Now)
                return Color.Red;
            else
                if ((Dat - DateTime.Now).TotalDays < 10)
                return Color.Orange;
            else
                return Color.Green;
        }

        /// <summary>
        /// Returns one entry for every TipoSoftware value, in enum order. Grant is set only for
        /// values whose bits are all present in the user's TipoApplicazione, and an unknown user
        /// leaves every Grant unset.
        /// </summary>
        public List<ModuloLicenza> GetModules(Guid LicenseUserId)
        {
            Controllers.LicenseUserController ControllerLicenseUser = new Controllers.LicenseUserController();
            LicenseUser item = ControllerLicenseUser.GetLicenseUser(LicenseUserId);

            var ListaModuli = new List<ModuloLicenza>();

            foreach (TipoSoftware Modulo in Enum.GetValues(typeof(TipoSoftware)))
            {
                ModuloLicenza Mod = new ModuloLicenza();

                Mod.TipoModulo = Modulo;

                if (item != null)
                {
                    if ((item.TipoApplicazione & Modulo) == Modulo)
                        Mod.Grant = true;
                }
                ListaModuli.Add(Mod);
            }

            return ListaModuli;

        }

        /// <summary>
        /// Sorts the controller's address records by Descrizione. Unlike
        /// GetAnagraficheSenzaLegameDIM, it returns null when the controller does.
        /// </summary>
        public List<AnagraficaIndirizzo> GetAnagrafiche()
        {
            Controllers.AnagraficaController ControllerAnagrafica = new Controllers.AnagraficaController();
            var Result = ControllerAnagrafica.GetAddressesWithDetails();

            if (Result != null)
            {
                Result = Result.OrderBy(x => x.Descrizione).ToList();
            }
            return Result;

        }

        /// <summary>
        /// Sorted by Descrizione, and never null: a null controller result becomes an empty list.
        /// </summary>
        public List<Anagrafica> GetAnagraficheSenzaLegameDIM()
        {
            Controllers.AnagraficaController ControllerAnagrafica = new Controllers.AnagraficaController();
            var Result = ControllerAnagrafica.GetWorkgroupAnagrafiche();

            if (Result != null)
            {
                Result = Result.OrderBy(x => x.Descrizione).ToList();
            }

            return Result ?? new List<Anagrafica>();
        }

        /// <summary>
        /// Builds a grant list over all countries. With an empty manager id every country is
        /// ungranted and sorted by name. Otherwise the manager's countries come first with their
        /// CountryManagement id, followed by the remaining countries in name order.
        /// </summary>
        public List<CountrySerializable> GetCountriesForBrandManager(Guid BrandManagerId)
        {
            Controllers.CountryManagementController ControllerCountryManagement = new Controllers.CountryManagementController();

            Controllers.CountryController ControllerCountry = new Controllers.CountryController();
            var Result = ControllerCountry.ListCountries();

            // Sorting here also fixes the order of the ungranted rows added later.
            Result = Result.OrderBy(x => x.Descrizione).ToList();
            var Countries = new List<CountrySerializable>();

            if (BrandManagerId == Guid.Empty)
            {
                foreach (var item in Result)
                {
                    var CountryForSerialize = new CountrySerializable();
                    CountryForSerialize.CountryManagementId = Guid.Empty;
                    CountryForSerialize.Grant = false;
                    CountryForSerialize.Id = item.Id;
                    CountryForSerialize.Descrizione = item.Descrizione;

                    Countries.Add(CountryForSerialize);
                }
            }
            else
            {
                // Granted rows keep the order in which the controller returns them and are not
                // re-sorted.
                var lstCountry = ControllerCountryManagement.GetCountryManagementsByManager(BrandManagerId);
                if (lstCountry == null)
                    lstCountry = new List<Models.CountryManagement>();

                if (lstCountry.Count > 0)
                {
                    foreach (var item in lstCountry)
                    {
                        var CountryForSerialize = new CountrySerializable();
                        CountryForSerialize.CountryManagementId = item.Id;
                        CountryForSerialize.Id = item.RifCountry.Id;
                        CountryForSerialize.Grant = true;
                        CountryForSerialize.Descrizione = item.RifCountry.Descrizione;

                        Countries.Add(CountryForSerialize);
                    }
                }

                foreach (Models.Country Countryitem in Result)
                {
                    // Countries already granted are skipped by matching RifCountry.Id. For
                    // example, with catalogue A, B, C and B granted, the result is B (granted),
                    // then A and C (ungranted).
                    if (!lstCountry.Any(x => x.RifCountry.Id == Countryitem.Id))
                    {
                        var CountryForSerialize = new CountrySerializable();
                        CountryForSerialize.CountryManagementId = Guid.Empty;
                        CountryForSerialize.Grant = false;
                        CountryForSerialize.Id = Countryitem.Id;
                        CountryForSerialize.Descrizione = Countryitem.Descrizione;

                        Countries.Add(CountryForSerialize);
                    }
                }

            }

            return Countries;

        }

        /// <summary>
        /// Like GetCountriesForBrandManager, but for shared brands. It returns null when there are
        /// no shared brands at all. With an empty manager id the brands stay in controller order
        /// and are not sorted.
        /// </summary>
        public List<BrandManagementSerializable> GetBrandsForBrandManager(Guid BrandManagerId)
        {
            Controllers.BrandManagementController ControllerBrandManagement = new Controllers.BrandManagementController();

            Controllers.BrandController ControllerBrand = new Controllers.BrandController();
            var Result = ControllerBrand.GetSharedBrands();

            var Brands = new List<BrandManagementSerializable>();
            // Collects the ungranted brands separately so they can be sorted by parent label
            // before being appended after the granted ones.
            var BrandsWithParent = new List<BrandManagementSerializable>();

            if (Result == null || (Result != null && Result.Count == 0))
                return null;

            if (BrandManagerId == Guid.Empty)
            {
                foreach (var item in Result)
                {
                    var BrandForSerialize = new BrandManagementSerializable();

                    BrandForSerialize.BrandId = item.Id;
                    BrandForSerialize.BrandManagementId = Guid.Empty;
                    BrandForSerialize.Grant = false;
                    BrandForSerialize.IsDefault = false;
                    BrandForSerialize.DescrizioneBrand = item.Label;

                    if (item.Parent != null)
                        BrandForSerialize.DescrizioneParentBrand = item.Parent.Label;

                    Brands.Add(BrandForSerialize);

                }
            }
            else
            {
                var lstBrand = ControllerBrandManagement.GetBrandManagementsByManager(BrandManagerId);

                if (lstBrand == null)
                    lstBrand = new List<Models.BrandManagement>();

                if (lstBrand.Count > 0)
                {
                    foreach (var item in lstBrand)
                    {
                        var BrandForSerialize = new BrandManagementSerializable();

                        BrandForSerialize.BrandId = item.RifBrand.Id;
                        BrandForSerialize.DescrizioneBrand = item.RifBrand.Label;
                        BrandForSerialize.BrandManagementId = item.Id;
                        BrandForSerialize.Grant = true;
                        // IsDefault comes from the management row, while ungranted rows always get
                        // false.
                        BrandForSerialize.IsDefault = item.IsDefault;

                        if (item.RifBrand.Parent != null)
                            BrandForSerialize.DescrizioneParentBrand = item.RifBrand.Parent.Label;

                        Brands.Add(BrandForSerialize);

                    }
                }

                foreach (Models.Brand Branditem in Result)
                {
                    // The check runs against Brands, which at this point holds only granted rows,
                    // so each shared brand appears at most once. Granted brands are kept even if
                    // they are not in the shared list.
                    if (!Brands.Where(x => x.BrandId == Branditem.Id).Any())
                    {
                        var BrandForSerialize = new BrandManagementSerializable();
                        BrandForSerialize.BrandId = Branditem.Id;
                        BrandForSerialize.BrandManagementId = Guid.Empty;
                        BrandForSerialize.Grant = false;
                        BrandForSerialize.IsDefault = false;
                        BrandForSerialize.DescrizioneBrand = Branditem.Label;

                        if (Branditem.Parent != null)
                            BrandForSerialize.DescrizioneParentBrand = Branditem.Parent.Label;

                        BrandsWithParent.Add(BrandForSerialize);
                    }
                }

                if (BrandsWithParent.Count > 0)
                {
                    // The sort uses only the parent label, so brands without a parent (null label)
                    // sort first, and ties keep their catalogue order.
                    BrandsWithParent = BrandsWithParent.OrderBy(x => x.DescrizioneParentBrand).ToList();
                }

                Brands.AddRange(BrandsWithParent);

            }

            return Brands;
        }


        /// <summary>
        /// Returns null for an empty user id. Otherwise the user is looked up and passed to the
        /// ticket query together with ShowAllTickets, whatever the lookup returned.
        /// </summary>
        public List<SupportTicket> GetTicketsForUser(Guid UserIdDIM, bool ShowAllTickets = true)
        {
            if (UserIdDIM == Guid.Empty)
                return null;

            Controllers.LoginController ControllerLoginUserTicket = new Controllers.LoginController();
            LoginUser Usr = ControllerLoginUserTicket.FindLoginUserById(UserIdDIM);

            var ControllerSupportTicket = new Controllers.SupportTicketController();

            var Result = ControllerSupportTicket.GetUserTickets(Usr, ShowAllTickets);

            if (Result != null)
            {
                // Sorts newest first by Data. Lists with one entry or none are returned as they
                // are, and a null result stays null.
                if (Result.Count > 1)
                {
                    Result = Result.OrderByDescending(x => x.Data).ToList();
                }
            }

            return Result;
        }
    }
}
