/*
 * Orders price-list entries by the Id of their Articolo, so collections of PrezzoListino can be
 * sorted or searched by article.
 */
using System;
using System.Collections.Generic;
using velsaVex.DataExchange;
using velsaVex.Models;


namespace velsaVex.Controllers
{
    public partial class ListinoController : ControllerBase<Listino>
    {
        #region IComparer
        public class PrzComparer : IComparer<PrezzoListino>
        {
            public PrzComparer() { }

            public int Compare(PrezzoListino x, PrezzoListino y)
            {
                try
                {
                    // A null entry or a null Articolo compares as Guid.Empty, so such entries rank
                    // equal to each other and to any article whose Id is empty.
                    return (
                        x?.Articolo?.Id ?? System.Guid.Empty
                        ).CompareTo(
                            y?.Articolo?.Id ?? System.Guid.Empty
                        );

                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog
                    {
                        ErrorID = 3249,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();

                    // Once the exception message is logged under code 3249, the pair is reported
                    // as equal instead of rethrowing.
                    return 0;
                }
            }
        }

        #endregion IComparer
    }
}
