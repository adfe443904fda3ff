/*
 * Renames an offer template, along with every offer sharing its code, to a new code, and sets or
 * clears the owning user. The result is an integer: 0 when the offer is not found or something
 * fails, 1 when another offer already uses the new code, and 2 on success. Before that check,
 * deleted offers already holding the new code are given a numbered code so they don't block the
 * rename. Any exception is logged and yields 0.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        [Obsolete("This method is no longer in use, use OnRenameOfferTemplate")]
        [HttpGet]
        [Route("api/OffertaTestata/OnRenameOfferTemplateNew/{OffertaTestataId}/{NuovoCodice}/{IsPrivate}")]
        public int OnRenameOfferTemplateNew(Guid OffertaTestataId, string NuovoCodice, bool IsPrivate)
        {
            try
            {
                int returnValue = 0;

                var profilo = ReadAuthHeaders();

                var model = db.OfferteTestata.FirstOrDefault(x => x.Id == OffertaTestataId);
                if (model != null)
                {
                    // Matching ignores case and only takes deleted offers, which are then moved to
                    // a suffixed code.
                    var other = db.OfferteTestata.Where(x => !String.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == NuovoCodice.ToUpper() && x.Status == Stato.Cancellato);
                    if (other != null && other.Count() > 0)
                    {
                        // Looks for the first free suffix among offers of any status. If "ABC 1"
                        // is taken, increment becomes 2 and "ABC 2" is tried. If that is free, the
                        // loop ends with newCode "ABC 2".
                        var newCode = $"{other.First().Codice} {1}";

                        var last = other.First();
                        int increment = 1;
                        while (last != null)
                        {
                            last = db.OfferteTestata.Where(x => !String.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == newCode.ToUpper()).FirstOrDefault();
                            increment++;
                            if (last != null)
                            {
                                newCode = $"{other.First().Codice} {increment}";
                            }
                        }

                        // Every deleted match gets the same suffixed code.
                        foreach (var offer in other)
                        {
                            offer.Codice = newCode;
                        }

                        // This is saved before the conflict check, so the renamed deleted offers
                        // no longer count against the new code.
                        db.SaveChanges();
                    }


                    // The group holds the model and every offer whose code matches its code,
                    // ignoring case. An empty model code gives an empty group.
                    var list = db.OfferteTestata
                        .Include(x => x.RifUtenteCreazione)
                        .Where(x => !String.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == model.Codice.ToUpper()).ToList();

                    if (list == null || (list != null && list.Count == 0))
                    {
                        return 0;
                    }
                    else
                    {
                        var ids = list.Select(x => x.Id).ToList();

                        // Only offers outside the group count as a conflict, so a group can be
                        // renamed to a case variant of its own code.
                        if (db.OfferteTestata.Any(x => !String.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == NuovoCodice.ToUpper() && !ids.Where(x1 => x1 == x.Id).Any()))
                            return 1;
                        foreach (var o in list)
                        {
                            if (IsPrivate)
                            {
                                // The login user is the one whose name matches, ignoring case, the
                                // profile value read from the auth headers. It is null if no user
                                // matches.
                                o.RifUtenteCreazione = db.LoginUsers.FirstOrDefault(x => x.LogName.Equals(profilo[ResourceStrings.StringTable.GetParameterName(25028)], StringComparison.OrdinalIgnoreCase));
                            }
                            else
                            {
                                o.RifUtenteCreazione = null;
                            }
                            o.Codice = NuovoCodice;
                        }

                        try
                        {
                            returnValue = db.SaveChanges();
                            return 2;
                        }
                        catch (Exception ex)
                        {
                            // A failed save returns 0 without logging, unlike the outer catch.
                            return 0;
                        }
                    }
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog
                {
                    ErrorID = 3649,
                    ErrorMessage = ex.Message,


                };
                log.EntryPoint();

                return 0;
            }
        }
    }
}
