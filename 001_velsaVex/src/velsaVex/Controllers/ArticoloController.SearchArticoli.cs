/*
 * Adds to the article controller a lookup that finds articles by partial code within one brand,
 * plus a private flat record of article fields. The lookup queries the db context directly and
 * writes failures to the exchange log instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using System.Data.SqlClient;
using Newtonsoft.Json;
using velsaVex.Models;
using velsaVex.Controllers;
using velsaVex.Enums;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Models.Articolo>
    {
        #region Accessori

        /// <summary>
        /// Matches codice as a substring, so "12" finds both "A120" and "123", while the brand must
        /// match exactly by Id.
        /// </summary>
        internal List<Articolo> SearchArticoli(string codice, Guid Brand)
        {
            try
            {
                // A null or empty code returns null rather than an empty list, so callers must
                // check for null.
                if (String.IsNullOrEmpty(codice))
                {
                    return null;
                }

                // ToList runs the query here, so database errors arise inside the try and get
                // logged.
                return db.Articoli
                        .Where(sca => sca.Codice.Contains(codice) && sca.RifBrand.Id == Brand).ToList();
            }
            catch (Exception Ex)
            {
                // Any failure is logged under the fixed ID 2970 with only the exception message,
                // and null is returned, the same as for an empty code.
                var writelog = new DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 2970,
                    ErrorMessage = Ex.Message,
                };
                writelog.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Id is the only non-nullable value field; every numeric, enum and reference field is
        /// nullable, so an article can lack any of them.
        /// </summary>
        private class ArticoloValues
        {
            public String Codice { get; set; }
            public Guid Id { get; set; }
            public String DescrizBreve { get; set; }

            public String OverriddenDescrizBreve { get; set; }
            public Guid? RifLanguage_Id { get; set; }

            public TipoArticolo? Type { get; set; } 
            public String Modello { get; set; }

            public String CodPnc { get; set; }

            public Double? Profondita { get; set; }

            public Double? KwElettrico { get; set; }

            public Double? KwGas { get; set; }

            public Double? Altezza { get; set; }

            public Double? Peso { get; set; }
            public Double? ProfonditaImballo { get; set; }
            public Double? AltezzaImballo { get; set; }
            public Double? PesoImballo { get; set; }
            public Double? LarghezzaImballo { get; set; }
            public Double? KwRefrigerante { get; set; }
            public Double? KwVapore { get; set; }
            public Double? VolumeImballo { get; set; }
            public Double? Larghezza { get; set; }
            public SottotipoArticolo? SubType{ get; set; }
            public Guid? RifFornitore_Id { get; set; }
        }

        #endregion Accessori
    }
}
