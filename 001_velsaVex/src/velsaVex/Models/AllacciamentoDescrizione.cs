/*
 * Entity holding a per-language description, up to 50 characters, of an Allacciamento. It also has
 * a query helper that loads the descriptions for a set of connection ids and groups them by their
 * owning connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using velsaVex.Enums;
using Newtonsoft.Json.Linq;

namespace velsaVex.Models
{
    public class AllacciamentoDescrizione : TabellaBase
    {

        [ForeignKey("RifId")]
        public Guid? RifId_Id { get; set; }
        public virtual Allacciamento RifId { get; set; }

        [ForeignKey("RifLanguage")]
        public Guid? RifLanguage_Id { get; set; }
        public virtual Lingua RifLanguage { get; set; }
        /// <summary>The name the offer page uses for RifLanguage_Id.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid? IdLingua => RifLanguage_Id;

        [MaxLength(50)]
        public string Descrizione { get; set; }

        internal static IEnumerable<IGrouping<Guid?, AllacciamentoDescrizione>> GroupByRifId(List<Guid> IdsAllacciamenti, LoadOptions loadOptions, DAL.IQuoteContext db, bool ReadOnly = true)
        {
            IQueryable<AllacciamentoDescrizione> elements = db.AllacciamentiDescrizione.AsQueryable();

            // ReadOnly defaults to true, which returns untracked entities; pass false when the
            // loaded descriptions are to be changed through the same context.
            if (ReadOnly)
            {
                elements = elements.AsNoTracking();
            }

            if ((loadOptions & LoadOptions.Lingua) == LoadOptions.Lingua)
            {
                elements = elements.Include(x => x.RifLanguage);
            }

            // The filter runs in the database, but ToList materialises the rows first, so GroupBy
            // runs in memory. Rows with a null RifId_Id are dropped, and an id with no
            // descriptions yields no group.
            return elements.Where(x => x.RifId_Id != null && IdsAllacciamenti.Contains(((Guid)x.RifId_Id))).ToList().GroupBy(x => x.RifId_Id);
        }
    }
}
