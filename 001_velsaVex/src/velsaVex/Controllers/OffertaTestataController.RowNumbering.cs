/*
 * Loads an offer header with its rows, including each row's Parent and Next links, and has the
 * header renumber its rows through OrdinaNumeroRiga. One method uses the numbering settings
 * already stored on the header; the other first overwrites them from a two-element settings list.
 * Both seed the accessory and zone counters to one below their stored start values, and pass the
 * counters by ref so the caller gets back their final values. Nothing here saves the db context,
 * and any exception is only logged under error 3143.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Data;
using System.Linq;
using System.Data.Entity;
using System.Collections.Generic;
using Newtonsoft.Json;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Controller di gestione offerte
    /// </summary>
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        #region " METODI INTERNI "
        /// <summary>
        /// Seeds the counters from stored start values: AutoNumStartFrom 5 gives AccAutoNum 4, and
        /// a null start value counts as 1, giving 0. OffertaCurrAutoNum is passed through
        /// unchanged.
        /// </summary>
        internal void LoadRowNumbering(Guid OffertaID,
                                       ref int OffertaCurrAutoNum,
                                       ref int AccAutoNum,
                                       ref int ZonaAutoNum,
                                       Guid? ParentID)
        {
            try
            {
                // If no offer has this Id, MyEntity is null and the next line throws, which lands
                // in the catch below and is only logged.
                OffertaTestata MyEntity = db.OfferteTestata.Include(m => m.Righe.Select(r => r.Parent)).Include(m => m.Righe.Select(r => r.Next))
                                                           .Where(m => m.Id == OffertaID).FirstOrDefault();
                AccAutoNum = ((MyEntity.AutoNumStartFrom.HasValue) ? MyEntity.AutoNumStartFrom.Value : 1) - 1;
                ZonaAutoNum = ((MyEntity.AutoNumZonaStartFrom.HasValue) ? MyEntity.AutoNumZonaStartFrom.Value : 1) - 1;
                // ZonaAutoNum goes both by ref and, as the last argument, by value; the value copy
                // is taken at call time, so it keeps the seeded zone start even if the ref counter
                // is advanced inside.
                MyEntity.OrdinaNumeroRiga(ref OffertaCurrAutoNum,
                                          ref AccAutoNum,
                                          ref ZonaAutoNum,
                                          ParentID,
                                          ZonaAutoNum);
            }
            catch (Exception ex)
            {
                // Both methods log under the same error id, so the log entry alone does not tell
                // which one failed.
                DataExchangeWriteLog MyLog = new DataExchangeWriteLog() { ErrorID = 3143, ErrorMessage = ex.Message };
                MyLog.WriteLog();
            }
        }

        /// <summary>
        /// Index 0 of AutoNumeratoSetInfo holds the zone settings and index 1 the row settings; a
        /// list shorter than two throws, and that exception is caught and logged. With a null list
        /// this behaves like LoadRowNumbering.
        /// </summary>
        internal void ApplyAutoNumberingAndRenumber(Guid OffertaID,                                            
                                            ref int OffertaCurrAutoNum,
                                            ref int AccAutoNum,
                                            ref int ZonaAutoNum,
                                            Guid? ParentID, 
                                            List<AutoNumOfferSetElement> AutoNumeratoSetInfo,
                                            bool AutoNumAccessori,  
                                            int AutoNumStyleAccessori)
        {
            try
            {
                OffertaTestata MyEntity = db.OfferteTestata.Include(m => m.Righe.Select(r => r.Parent)).Include(m => m.Righe.Select(r => r.Next))
                                                           .Where(m => m.Id == OffertaID).FirstOrDefault();
                if (AutoNumeratoSetInfo != null)
                {
                    MyEntity.AutoNumZone = AutoNumeratoSetInfo[0].AutoNumType;
                    // A null AutoNumType turns zone numbering off and clears all zone formatting,
                    // so old prefix, separator, suffix, style or start values do not remain.
                    if (MyEntity.AutoNumZone.HasValue)
                    {
                        MyEntity.AutoNumPrefissoZona = AutoNumeratoSetInfo[0].Prefisso;
                        MyEntity.AutoNumSeparatoreZona = AutoNumeratoSetInfo[0].Separatore;
                        MyEntity.AutoNumSuffissoZona = AutoNumeratoSetInfo[0].Suffisso;
                        MyEntity.AutoNumZonaStyle = AutoNumeratoSetInfo[0].EnumerationStyle;
                        // A missing StartFrom is stored as 1, matching the default the counter
                        // seeding uses.
                        MyEntity.AutoNumZonaStartFrom = AutoNumeratoSetInfo[0].StartFrom.HasValue ? AutoNumeratoSetInfo[0].StartFrom.Value : 1;
                    }
                    else
                    {
                        MyEntity.AutoNumPrefissoZona = null;
                        MyEntity.AutoNumSeparatoreZona = null;
                        MyEntity.AutoNumSuffissoZona = null;
                        MyEntity.AutoNumZonaStyle = null;
                        MyEntity.AutoNumZonaStartFrom = null;
                    }

                    MyEntity.AutoNum = AutoNumeratoSetInfo[1].AutoNumType;
                    if (MyEntity.AutoNum.HasValue)
                    {
                        MyEntity.AutoNumPrefisso = AutoNumeratoSetInfo[1].Prefisso;
                        MyEntity.AutoNumSeparatore = AutoNumeratoSetInfo[1].Separatore;
                        MyEntity.AutoNumSuffisso = AutoNumeratoSetInfo[1].Suffisso;
                        MyEntity.AutoNumStyle = AutoNumeratoSetInfo[1].EnumerationStyle;
                        MyEntity.AutoNumStartFrom = AutoNumeratoSetInfo[1].StartFrom.HasValue ? AutoNumeratoSetInfo[1].StartFrom.Value : 1;
                    }
                    else
                    {
                        MyEntity.AutoNumPrefisso = null;
                        MyEntity.AutoNumSeparatore = null;
                        MyEntity.AutoNumSuffisso = null;
                        MyEntity.AutoNumStyle = null;
                        MyEntity.AutoNumStartFrom = null;
                    }

                    // The accessory flag and style are written only when a settings list is given;
                    // otherwise the stored values stay as they were.
                    MyEntity.AutoNumAccessori = AutoNumAccessori;
                    MyEntity.AutoNumAccStyle = AutoNumStyleAccessori;
                }
                // Seeding runs after the overwrite, so a new StartFrom of 10 sets AccAutoNum to 9
                // for this renumbering pass.
                AccAutoNum = ((MyEntity.AutoNumStartFrom.HasValue) ? MyEntity.AutoNumStartFrom.Value : 1) - 1;
                ZonaAutoNum = ((MyEntity.AutoNumZonaStartFrom.HasValue) ? MyEntity.AutoNumZonaStartFrom.Value : 1) - 1;
                MyEntity.OrdinaNumeroRiga(ref OffertaCurrAutoNum,
                                          ref AccAutoNum,
                                          ref ZonaAutoNum,
                                          ParentID,
                                          ZonaAutoNum);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog MyLog = new DataExchangeWriteLog() { ErrorID = 3143, ErrorMessage = ex.Message };
                MyLog.WriteLog();
            }
        }
        #endregion
    }
}
