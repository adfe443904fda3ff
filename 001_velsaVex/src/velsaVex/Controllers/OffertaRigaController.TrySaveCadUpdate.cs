/*
 * Saves one CAD synchronization event to the offer rows. A multi-copy inside the same drawing
 * increases the source row's quantity and copies handles, while any other event is applied to the
 * offer row. Changes are then persisted, and any exception is logged and reported as false.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        #region Synchronize

        private bool TrySaveCadUpdate(LoginUser user, ref EventUpdate output_SynchronizeData, EventDetail mainParams, Dictionary<string, Tuple<string, string>> otherParamsWithSqlUpdates, bool isSelectedByUser, TipoCad cad_multiCopy)
        {
            try
            {
                // Both conditions must hold, and the file names are compared without regard to
                // case.
                if (output_SynchronizeData.MultiCopy && output_SynchronizeData.SourceCadFileName.Equals(output_SynchronizeData.DestinationCadFileName, StringComparison.OrdinalIgnoreCase))
                {
                    bool ok = IncrementQuantityAndCopyHandles(user, mainParams.Ent.Handle, otherParamsWithSqlUpdates, mainParams.SourceRow.Id, isSelectedByUser, cad_multiCopy);
                    if (!ok)
                        return false;
                }
                else
                {
                    // The event is passed by ref, so the callee may reassign the caller's
                    // output_SynchronizeData.
                    bool ok = ApplyEventToOfferRow(user, mainParams, otherParamsWithSqlUpdates, ref output_SynchronizeData, cad_multiCopy);
                    if (!ok)
                        return false;
                }

                // Reached only when the chosen step returned true; an early false return leaves
                // pending changes unsaved here.
                db.SaveChanges();

                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, under code 3125.
                new DataExchangeWriteLog() { ErrorID = 3125, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        #endregion
    }
}
