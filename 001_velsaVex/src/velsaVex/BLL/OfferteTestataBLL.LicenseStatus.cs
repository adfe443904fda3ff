/*
 * Turns raw license fields into localized status text, display dates, serial numbers and colors,
 * and loads license groups, countries and user lists through freshly created controllers. GetStato
 * and GetStatoLicenseGroup map a status and an expiry date to a resource string, with expiry
 * inside 10 days counted as expiring soon. IsHardware decides which of two expiry dates applies to
 * a single license, and GetStato and DateToShow use that result. GetLicenseGroups fetches every
 * group and derives its expiry, next expiry, usage count, status text and color. It then clears
 * the group's user licenses, so all of those values must be computed first.
 */
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Web;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
        /// <summary>
        /// Returns a localized status label for one license, with the status text choosing the
        /// branch. Only "Attiva" looks at dates. Any status other than the four compared here
        /// yields null.
        /// </summary>
        public string GetStato(object Stato, object DataScadenza, object ScadenzaTemporarySN,
            object HardwareSerialNumber, object SoftwareSerialNumber, CultureInfo Culture)
        {
            if (Stato == null)
                return null;

            if (Stato.ToString() == "Attiva")
            {
                // The serial pair decides which expiry applies: true reads DataScadenza and false
                // reads ScadenzaTemporarySN.
                var IsHardware = this.IsHardware(HardwareSerialNumber, SoftwareSerialNumber);

                if (IsHardware == true)
                {
                    if (DataScadenza == null)
                    {
                        return Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", Culture);
                    }
                    else
                    {
                        var date = DateTime.MinValue;
                        try
                        {
                            // Convert.ToDateTime returns a DateTime argument as is and parses a
                            // string with Italian day-first rules. An unparsable value throws, the
                            // exception is swallowed, and date stays MinValue, which is then
                            // reported as a valid license.
                            date = Convert.ToDateTime(DataScadenza, CultureInfo.GetCultureInfo("it-it").DateTimeFormat);
                        }
                        catch (Exception)
                        {
                        }

                        if (date != DateTime.MinValue)
                        {
                            // Example: an expiry 5 days ahead gives TotalDays 5, which is under
                            // 10, so the result is ExpiredSoon. An expiry 30 days ahead gives
                            // ValidaLicense, and yesterday gives Expired.
                            if (date < DateTime.Now)
                            {
                                return Resources.velsaVexResource.ResourceManager.GetString("Expired", Culture);
                            }
                            else
                            {
                                var timeSpan = date - DateTime.Now;

                                if (timeSpan.TotalDays < 10)
                                {
                                    return Resources.velsaVexResource.ResourceManager.GetString("ExpiredSoon", Culture);
                                }
                                else
                                {
                                    return Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", Culture);
                                }
                            }
                        }
                        else
                        {
                            return Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", Culture);
                        }
                    }
                }
                else if (IsHardware == false)
                {
                    // Mirrors the hardware branch but uses the temporary expiry, with the same
                    // 10-day window and the same parse-failure fallback.
                    if (ScadenzaTemporarySN == null)
                    {
                        return Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", Culture);
                    }
                    else
                    {
                        var date = DateTime.MinValue;
                        try
                        {
                            date = Convert.ToDateTime(ScadenzaTemporarySN, CultureInfo.GetCultureInfo("it-it").DateTimeFormat);
                        }
                        catch (Exception)
                        {
                        }

                        if (date != DateTime.MinValue)
                        {
                            if (date < DateTime.Now)
                            {
                                return Resources.velsaVexResource.ResourceManager.GetString("Expired", Culture);
                            }
                            else
                            {
                                var timeSpan = date - DateTime.Now;

                                if (timeSpan.TotalDays < 10)
                                {
                                    return Resources.velsaVexResource.ResourceManager.GetString("ExpiredSoon", Culture);
                                }
                                else
                                {
                                    return Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", Culture);
                                }
                            }
                        }
                        else
                        {
                            return Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", Culture);
                        }
                    }
                }
            }
            else if (Stato.ToString() == "Blocked")
            {
                // Blocked, GracePeriod and Scaduta map straight to a label without consulting any
                // date, and GracePeriod shares the expiring-soon label.
                return Resources.velsaVexResource.ResourceManager.GetString("LicenseBlocked", Culture);
            }
            else if (Stato.ToString() == "GracePeriod")
            {
                return Resources.velsaVexResource.ResourceManager.GetString("ExpiredSoon", Culture);
            }
            else if (Stato.ToString() == "Scaduta")
            {
                return Resources.velsaVexResource.ResourceManager.GetString("Expired", Culture);
            }

            return null;
        }

        /// <summary>
        /// Picks the expiry date that matches the serial pair and formats it day-first. Returns
        /// null when both dates or both serials are null. Returns an empty string when the chosen
        /// kind of date is missing, for example a hardware key that has only ScadenzaTemporarySN
        /// set.
        /// </summary>
        public string DateToShow(object DataScadenza, object ScadenzaTemporarySN, object HardwareSerialNumber, object SoftwareSerialNumber)
        {
            if (DataScadenza == null && ScadenzaTemporarySN == null)
                return null;
            if (HardwareSerialNumber == null && SoftwareSerialNumber == null)
                return null;

            string dateToShow = "";

            var IsHardware = this.IsHardware(HardwareSerialNumber, SoftwareSerialNumber);

            if (IsHardware == null)
                return null;

            if (IsHardware == true && DataScadenza != null)
            {
                // A DateTime is written as day/month/year using the current culture's date
                // separator. A value that is not IFormattable, such as a string, is written
                // unchanged.
                dateToShow = string.Format("{0:dd/MM/yyyy}", DataScadenza);
            }
            else if (IsHardware == false && ScadenzaTemporarySN != null)
            {
                dateToShow = string.Format("{0:dd/MM/yyyy}", ScadenzaTemporarySN);
            }

            return dateToShow;
        }

        /// <summary>
        /// Classifies a serial pair, treating null and empty text alike, while whitespace counts as
        /// present. A missing or empty software serial gives true, including when both serials are
        /// missing. A present software serial gives false, whether or not a hardware serial is also
        /// present. The three checks run in order and later ones overwrite earlier ones, so the
        /// both-empty case ends as true.
        /// </summary>
        public bool? IsHardware(object HardwareSerialNumber, object SoftwareSerialNumber)
        {
            bool? IsHardware = null;

            if (HardwareSerialNumber == null || (HardwareSerialNumber != null && string.IsNullOrEmpty(HardwareSerialNumber.ToString())))
                IsHardware = false;

            if (SoftwareSerialNumber == null || (SoftwareSerialNumber != null && string.IsNullOrEmpty(SoftwareSerialNumber.ToString())))
                IsHardware = true;

            if (SoftwareSerialNumber != null && !string.IsNullOrEmpty(SoftwareSerialNumber.ToString()) && HardwareSerialNumber != null && !string.IsNullOrEmpty(HardwareSerialNumber.ToString()))
                IsHardware = false;

            return IsHardware;
        }

        /// <summary>
        /// Labels the key type from string serials. Only software present gives the Software
        /// resource, only hardware present gives Hybrid, both present gives Hardware, and neither
        /// gives null.
        /// </summary>
        public string IsChiaveHardware(string SerialNumberHardware, string SerialNumberSoftware, CultureInfo Culture)
        {
            if (string.IsNullOrEmpty(SerialNumberHardware))
            {
                if (!string.IsNullOrEmpty(SerialNumberSoftware))
                {
                    return Resources.velsaVexResource.ResourceManager.GetString("Software", Culture);
                }
            }

            if (!string.IsNullOrEmpty(SerialNumberHardware))
            {
                if (string.IsNullOrEmpty(SerialNumberSoftware))
                {
                    return Resources.velsaVexResource.ResourceManager.GetString("Hybrid", Culture);
                }
            }
            if (!string.IsNullOrEmpty(SerialNumberHardware))
            {
                if (!string.IsNullOrEmpty(SerialNumberSoftware))
                {
                    return Resources.velsaVexResource.ResourceManager.GetString("Hardware", Culture);
                }
            }

            return null;
        }

        /// <summary>
        /// The software serial wins when it has non-whitespace text; otherwise the hardware serial
        /// is used, and an empty string results when neither has text. Example: hardware "H1" with
        /// software "S1" gives "S1", while hardware "H1" with software "  " gives "H1".
        /// </summary>
        public string SerialNumberToShow(object SerialNumberHardware, object SerialNumberSoftware)
        {
            if (SerialNumberHardware == null && SerialNumberSoftware == null)
                return null;

            string chiave = "";

            if (SerialNumberHardware != null)
                chiave = string.IsNullOrWhiteSpace(SerialNumberHardware.ToString()) ? "" : SerialNumberHardware.ToString();

            if (SerialNumberSoftware != null)
                chiave = string.IsNullOrWhiteSpace(SerialNumberSoftware.ToString()) ? chiave : SerialNumberSoftware.ToString();

            return chiave;
        }

        public List<Country> GetCountries()
        {
            // Builds a fresh controller on each call and passes its list through unchanged.
            CountryController cc = new CountryController();
            return cc.ListCountries();
        }

        /// <summary>
        /// Loads every license group, fills its display fields in place and returns the same list.
        /// A null or empty result is returned untouched.
        /// </summary>
        public List<LicenseGroup> GetLicenseGroups(string CurrentCulture)
        {
            // Only the exact text "it-IT" switches to Italian. Any other value, including "it" or
            // null, uses US English for resources and month-first dates.
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            if (CurrentCulture == "it-IT")
                culture = CultureInfo.GetCultureInfo("it-IT");

            LicenseGroupController lc = new LicenseGroupController();

            var licenseGroup = lc.GetAllLicenseGroups();

            if (licenseGroup != null && licenseGroup.Count > 0)
            {
                foreach (var l in licenseGroup)
                {
                    l.TipoLicenzaForDIM = GetTipoLicenza(l.TipoLicenza, culture);

                    DateTime? scadenza = null;
                    // MaxValue marks that there is no upcoming expiry and is turned into the
                    // Nessuna label at the end. scadenza stays null unless a branch below sets it.
                    DateTime? nextLicenseToExpire = DateTime.MaxValue;
                    // Maintenance and untyped groups use the group's own expiry, plus the earliest
                    // future expiry among all their user licenses, blocked ones included.
                    if (l.TipoLicenza == TipoLicenza.Property_w_Maintainance || l.TipoLicenza == null)
                    {
                        scadenza = l.DataScadenza;
                        nextLicenseToExpire = RetrieveNextLicenseToExpire(l.LicenzeUtente);
                    }

                    // Rent and Developer groups derive both values from their user licenses and
                    // skip blocked ones. nextLicenseToExpire becomes the earliest future date, and
                    // dataScadenza the latest relevant date.
                    if (l.TipoLicenza == TipoLicenza.Rent || l.TipoLicenza == TipoLicenza.Developer)
                    {
                        if (l.LicenzeUtente != null && l.LicenzeUtente.Count > 0)
                        {
                            var dataScadenza = DateTime.MinValue;

                            foreach (var licenza in l.LicenzeUtente)
                            {
                                if (licenza.Stato != StatoLicenza.Bloccata)
                                {
                                    if (licenza.DataScadenza is not null || licenza.ScadenzaTemporarySN is not null)
                                    {
                                        // A license with a temporary date is judged by that date
                                        // alone. Its DataScadenza enters the next-expiry search
                                        // only when no temporary date exists, and past dates never
                                        // become the next expiry.
                                        if (licenza.ScadenzaTemporarySN is not null && nextLicenseToExpire is not null && licenza.ScadenzaTemporarySN < nextLicenseToExpire)
                                        {
                                            if (licenza.ScadenzaTemporarySN > DateTime.Now)
                                            {
                                                nextLicenseToExpire = licenza.ScadenzaTemporarySN;
                                            }
                                        }
                                        else if (licenza.DataScadenza is not null && licenza.ScadenzaTemporarySN is null && licenza.DataScadenza < nextLicenseToExpire)
                                        {
                                            if (licenza.DataScadenza > DateTime.Now)
                                            {
                                                nextLicenseToExpire = licenza.DataScadenza;
                                            }
                                        }

                                        // The latest-expiry search compares the temporary date
                                        // with the running maximum. If that temporary date has
                                        // passed while DataScadenza is still ahead, the later
                                        // DataScadenza is stored instead. Example in list order:
                                        // license A, with a temporary date a month ago and
                                        // DataScadenza six months ahead, stores +6 months. License
                                        // B, with only DataScadenza three months ahead, is not
                                        // above that, so the result stays +6 months. Meanwhile
                                        // nextLicenseToExpire becomes B's +3 months.
                                        if (licenza.ScadenzaTemporarySN is not null)
                                        {
                                            if ((licenza.ScadenzaTemporarySN ?? DateTime.MinValue) >= dataScadenza)
                                            {
                                                if (licenza.DataScadenza is not null && licenza.ScadenzaTemporarySN is not null && licenza.ScadenzaTemporarySN < DateTime.Now && licenza.DataScadenza > DateTime.Now)
                                                {
                                                    dataScadenza = licenza.DataScadenza ?? DateTime.MinValue;
                                                }
                                                else
                                                {
                                                    dataScadenza = licenza.ScadenzaTemporarySN ?? DateTime.MinValue;
                                                }
                                            }
                                        }
                                        else if (licenza.DataScadenza is not null && licenza.ScadenzaTemporarySN is null)
                                        {
                                            if ((licenza.DataScadenza ?? DateTime.MinValue) >= dataScadenza)
                                            {
                                                dataScadenza = licenza.DataScadenza ?? DateTime.MinValue;
                                            }
                                        }
                                    }
                                }
                            }

                            // MinValue means no non-blocked license had a date, so scadenza stays
                            // null and GetStatoLicenseGroup receives null for it.
                            if (dataScadenza != DateTime.MinValue)
                            {
                                scadenza = dataScadenza;
                            }
                        }
                        else
                        {
                            scadenza = null;
                        }
                    }

                    // Property groups show no expiry but still report the earliest future expiry
                    // among their user licenses.
                    if (l.TipoLicenza == TipoLicenza.Property)
                    {
                        scadenza = null;
                        nextLicenseToExpire = RetrieveNextLicenseToExpire(l.LicenzeUtente);
                    }

                    // Italian shows dates day-first and every other culture month-first. A null
                    // expiry leaves the field null.
                    l.DataScadenzaForDIM = scadenza == null ? null : (culture.Name == "it-IT" ? string.Format("{0:dd/MM/yyyy}", scadenza) : string.Format("{0:MM/dd/yyyy}", scadenza));
                    
                    int numberUsed = 0;
                    int numberOfLicense = 0;

                    if (l.LicenzeUtente != null)
                    {
                        if (l.LicenzeUtente.Count > 0)
                        {
                            // The used count covers licenses holding a hardware serial, and the
                            // total covers those holding a software serial. Example: three
                            // licenses, two with hardware serials and all three with software
                            // serials, give "# 2/3".
                            numberUsed = l.LicenzeUtente.Where(x => x.HardwareSerialNumber != null).Count();
                            numberOfLicense = l.LicenzeUtente.Where(x => x.SoftwareSerialNumber != null).Count();
                        }
                    }

                    // The user licenses are dropped from the returned group, so every value
                    // derived from them must be computed before this point.
                    l.LicenzeUtente = null;

                    l.NumberOfLicenses = string.Format("# {0}/{1}", numberUsed, numberOfLicense);

                    // The status text must exist before the color is derived, because
                    // GetColorStateLicenseGroup works from that text.
                    l.StatoForDIM = GetStatoLicenseGroup(l.Stato, scadenza, culture, l.TipoLicenza);

                    l.StateColor = GetColorStateLicenseGroup(l.StatoForDIM);

                    if (nextLicenseToExpire == DateTime.MaxValue)
                    {
                        l.NextLicenseToExpire = Resources.velsaVexResource.ResourceManager.GetString("Nessuna", culture);
                    }
                    else
                    {
                        // Tests CurrentCulture directly, which gives the same choice as the
                        // culture picked at the start.
                        l.NextLicenseToExpire = CurrentCulture == "it-IT" ? string.Format("{0:dd/MM/yyyy}", nextLicenseToExpire) : string.Format("{0:MM/dd/yyyy}", nextLicenseToExpire);
                    }
                }
            }

            return licenseGroup;
        }

        /// <summary>
        /// Returns the earliest expiry strictly after now across the given licenses. Returns
        /// MaxValue when the list is null or empty, or holds only past or missing dates. Blocked
        /// licenses are not skipped here, unlike in the inline Rent and Developer loop.
        /// </summary>
        public DateTime RetrieveNextLicenseToExpire(List<LicenseUser> LicenzeUtente)
        {
            DateTime nextLicenseToExpire = DateTime.MaxValue;

            if (LicenzeUtente != null)
            {
                if (LicenzeUtente.Count > 0)
                {
                    foreach (var l in LicenzeUtente)
                    {
                        if (l.DataScadenza != null || l.ScadenzaTemporarySN != null)
                        {
                            // As in the Rent and Developer loop, the temporary date decides when
                            // it is set, and DataScadenza is considered only when it is not.
                            if (l.ScadenzaTemporarySN != null && l.ScadenzaTemporarySN < nextLicenseToExpire)
                            {
                                if (l.ScadenzaTemporarySN > DateTime.Now)
                                {
                                    nextLicenseToExpire = l.ScadenzaTemporarySN ?? DateTime.MaxValue;
                                }
                            }
                            else if (l.DataScadenza != null && l.ScadenzaTemporarySN == null && l.DataScadenza < nextLicenseToExpire)
                            {
                                if (l.DataScadenza > DateTime.Now)
                                {
                                    nextLicenseToExpire = l.DataScadenza ?? DateTime.MaxValue;
                                }
                            }
                        }
                    }
                }
            }

            return nextLicenseToExpire;
        }

        /// <summary>
        /// Maps the license type to a localized name. Developer returns the enum name itself rather
        /// than a resource, and a null type returns null.
        /// </summary>
        public string GetTipoLicenza(TipoLicenza? Licenza, CultureInfo CurrentCulture)
        {
            if (Licenza == null)
                return null;

            if (Licenza == TipoLicenza.Property)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("Property_H", CurrentCulture);
            }
            else if (Licenza == TipoLicenza.Property_w_Maintainance)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("Property_w_Maintenance_H", CurrentCulture);
            }
            else if (Licenza == TipoLicenza.Rent)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("Rent", CurrentCulture);
            }
            else if (Licenza == TipoLicenza.Developer)
            {
                return TipoLicenza.Developer.ToString();
            }

            return null;
        }

        /// <summary>
        /// Builds the group status label from the stored status, the derived expiry and the type. A
        /// null status counts as valid. Active groups of dated types use the same 10-day
        /// expiring-soon window as GetStato.
        /// </summary>
        public string GetStatoLicenseGroup(StatoLicenza? Stato, DateTime? DataScadenza, CultureInfo CurrentCulture, TipoLicenza? TipoLicenza)
        {
            if (Stato == null)
                return Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", CurrentCulture);

            if (Stato == StatoLicenza.Attiva)
            {
                if (TipoLicenza == null
                    || TipoLicenza == Enums.TipoLicenza.Rent
                    || TipoLicenza == Enums.TipoLicenza.Developer
                    || TipoLicenza == Enums.TipoLicenza.Property_w_Maintainance)
                {
                    if (DataScadenza != null)
                    {
                        if (DataScadenza < DateTime.Now)
                        {
                            return Resources.velsaVexResource.ResourceManager.GetString("Expired", CurrentCulture);
                        }
                        else
                        {
                            var timeSpan = (DataScadenza ?? DateTime.Now) - DateTime.Now;
                            if (timeSpan.TotalDays < 10)
                            {
                                return Resources.velsaVexResource.ResourceManager.GetString("ExpiredSoon", CurrentCulture);
                            }
                            else
                            {
                                // LicenseActive is read through the resource class property, not
                                // looked up with CurrentCulture.
                                return Resources.velsaVexResource.LicenseActive;
                            }
                        }
                    }
                    else //Licenze a scadenza senza data di scadenza e non bloccate
                    {
                        // With no date, Rent and Developer ask for the expiry to be revised,
                        // maintenance counts as expired, and an untyped group stays active.
                        if (TipoLicenza == Enums.TipoLicenza.Rent || TipoLicenza == Enums.TipoLicenza.Developer)
                        {
                            return Resources.velsaVexResource.ResourceManager.GetString("RevisionDataScadenza", CurrentCulture);
                        }
                        else if (TipoLicenza == Enums.TipoLicenza.Property_w_Maintainance)
                        {
                            return Resources.velsaVexResource.ResourceManager.GetString("Expired", CurrentCulture);
                        }
                        else
                        {
                            return Resources.velsaVexResource.LicenseActive;
                        }
                    }
                }
                else
                {
                    // An active Property group is always valid. An active group whose type matches
                    // none of these checks returns null.
                    if (TipoLicenza == Enums.TipoLicenza.Property)
                    {
                        return Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", CurrentCulture);
                    }
                }
            }
            else if (Stato == StatoLicenza.Bloccata)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("LicenseBlocked", CurrentCulture);
            }
            else if (Stato == StatoLicenza.GracePeriod)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("ExpiredSoon", CurrentCulture);
            }
            else if (Stato == StatoLicenza.Scaduta)
            {
                return Resources.velsaVexResource.ResourceManager.GetString("Expired", CurrentCulture);
            }

            return null;
        }

        /// <summary>
        /// Maps a status label to a display color by comparing it with fixed Italian words and with
        /// the Italian resource values. A label from another culture matches only if it equals one
        /// of those. Valid is green, blocked and expired are red, expiring soon is orange, and any
        /// other text is black.
        /// </summary>
        public System.Drawing.Color GetColorStateLicenseGroup(string StatoForDIM)
        {
            if (StatoForDIM == "Valida" || StatoForDIM == Resources.velsaVexResource.ResourceManager.GetString("ValidaLicense", CultureInfo.GetCultureInfo("it-IT")))
            {
                return Color.Green;
            }
            else if (StatoForDIM == "Bloccata" || StatoForDIM == Resources.velsaVexResource.ResourceManager.GetString("LicenseBlocked", CultureInfo.GetCultureInfo("it-IT")))
            {
                return Color.Red;
            }
            else if (StatoForDIM == "In Scadenza" || StatoForDIM == Resources.velsaVexResource.ResourceManager.GetString("ExpiredSoon", CultureInfo.GetCultureInfo("it-IT")))
            {
                return Color.Orange;
            }
            else if (StatoForDIM == "Scaduta" || StatoForDIM == Resources.velsaVexResource.ResourceManager.GetString("Expired", CultureInfo.GetCultureInfo("it-IT")))
            {
                return Color.Red;
            }

            return Color.Black;
        }

        public List<LoginUser> GetCustomers()
        {
            // Each of these user lookups creates a new LoginController and returns its list as is.
            LoginController lc = new LoginController();
            return lc.GetCustomerUsers();
        }

        public List<LoginUser> GetBrandManagers()
        {
            LoginController lc = new LoginController();
            return lc.GetBrandManagerUsers();
        }
        public List<LoginUser> GetBrandManagersAdministrators()
        {
            LoginController lc = new LoginController();
            return lc.GetBrandManagerAdministrators();
        }
        public List<LoginUser> GetBrandManagersForBrandManagerAdministrator(Guid parentUserId)
        {
            LoginController lc = new LoginController();
            // Passes the parent user id straight to the controller's per-manager lookup.
            return lc.GetUsersForManager(parentUserId);
        }
    }
}
