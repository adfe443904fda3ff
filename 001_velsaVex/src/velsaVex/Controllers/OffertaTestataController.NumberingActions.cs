/*
 * Exposes two Web API endpoints that renumber the rows of an offer through
 * ApplyAutoNumberingAndRenumber and then persist the result with db.SaveChanges. RenumRows takes
 * numbering settings from the request body and an accessory flag and style from the route.
 * ResetEnumeration first runs LoadOffertaWithRighe for a zone, CAD flag and DWG file, saves, then
 * renumbers with no settings and accessories off and saves again. Both report failure by returning
 * false after writing a log entry, rather than letting the exception escape.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Rinumera le righe di una offerta
        /// </summary>
        /// <param name="AutoNumeOfferSet">settaggi da utilizzare per la numerazione</param>
        /// <param name="OffertaTestataId">ID dell'offerta da rinumerare</param>
        /// <param name="EnableAutoNumAccessories">true se devono essere rinumerati anche gli accessori</param>
        /// <returns>true, ok, false, errore</returns>
        [Route("api/OffertaTestata/RenumRows/{OffertaTestataId}/{EnableAutoNumAccessories}/{AccessoryStyle}"), HttpPost]
        public bool RenumRows([FromBody] List<AutoNumOfferSetElement> AutoNumeOfferSet, Guid OffertaTestataId, bool EnableAutoNumAccessories, int AccessoryStyle)
        {
            // The outer try catches exceptions thrown by the start, error or completion log
            // writes, which lie outside the inner try.
            try
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4362,
                    ProcessName = "RenumRows",
                    ErrorMessage = $"Inizio Rienumerazione {OffertaTestataId.ToString()}",
                    LivelloLogMessaggio = Enums.LivelloLog.VeryHigh,
                }.WriteLogEntry();

                // The inner try covers only renumbering and saving; its catch logs just the offer
                // id under code 4363, not the exception text.
                try
                {                   
                    // These counters are passed by ref, but their values after the call are not
                    // read here.
                    int totalRowsSetted = 0;
                    int totalParentsSetted = 0;
                    int totalRows = 0;
                    ApplyAutoNumberingAndRenumber(OffertaTestataId, ref totalRowsSetted, ref totalParentsSetted, ref totalRows, null, AutoNumeOfferSet, EnableAutoNumAccessories, AccessoryStyle);
                    // Saving happens only after renumbering returns, so an exception there skips
                    // this save.
                    db.SaveChanges(); 
                }
                catch (Exception)
                {
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 4363,
                        ProcessName = "RenumRows",
                        ErrorMessage = $"Errore Rienumerazione {OffertaTestataId.ToString()}",
                        LivelloLogMessaggio = Enums.LivelloLog.VeryHigh,
                    }.WriteLogEntry();
                    return false;
                }

                new DataExchangeWriteLog()
                {
                    ErrorID = 4364,
                    ProcessName = "RenumRows",
                    ErrorMessage = $"Completata Rinumerazione {OffertaTestataId.ToString()}",
                    LivelloLogMessaggio = Enums.LivelloLog.VeryHigh,
                }.WriteLogEntry();

                // Reached only when renumbering, saving and all three log writes succeeded.
                return true;
            }
            catch(Exception exc2)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4365,
                    ErrorMessage = $"{exc2.Message}"
                }.WriteLogEntry();
                return false;
            }
        }

        [HttpGet]
        [Route("api/OffertaTestata/ResetEnumeration/{OffertaTestataId}/{ZonaID}/{isCad}/{FileDWG}")]
        public bool ResetEnumeration(Guid OffertaTestataId, Guid ZonaID, bool isCad, string FileDWG)
        {
            try
            {
                // The DWG route segment is passed through TranslateNullTokens before loading.
                LoadOffertaWithRighe(OffertaTestataId, ZonaID, isCad, TranslateNullTokens(FileDWG, true));
                // Changes from loading are saved before renumbering, so a later renumbering
                // failure does not undo them.
                int count = db.SaveChanges();
                //Rienumerazione
                int totalRowsSetted = 0;
                int totalParentsSetted = 0;
                int totalRows = 0;
                // Renumbers with null settings, accessory renumbering disabled and accessory style
                // 0.
                ApplyAutoNumberingAndRenumber(OffertaTestataId, ref totalRowsSetted, ref totalParentsSetted, ref totalRows, null, null, false, 0);
                count = db.SaveChanges();                    
            }
            catch (Exception exc)
            {
                // One catch covers loading, renumbering and both saves, logging the exception
                // message under code 3161.
                new DataExchangeWriteLog()
                {
                    ErrorID = 3161,
                    ErrorMessage = $"{exc.Message}"
                }.WriteLogEntry();
                return false;
            }
            return true;
        }
    }
}
