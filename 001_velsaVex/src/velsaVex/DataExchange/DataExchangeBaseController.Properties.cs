/*
 * Copies the rows linked to one property from the context into the lists of CurrentExchange. Each
 * method catches its own exceptions and reports them only as false. Rows added before a failure
 * stay in the lists.
 */
using System;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController
    {
        // A property's unit, data sources (its descriptions) and options (its admissible values),
        // gathered as ImportValoreLocalizzato gathers its text: a missing link is success, any
        // failure returns false.
        private bool AsociaStrUm(Guid? idUM, IQuoteContext c)
        {
            if (idUM == null) return true;
            try
            {
                UnitaMisura um = c.UnitaMisura.Where(x => x.Id == idUM).FirstOrDefault();
                // A unit id that finds no row throws, so the catch turns it into false. Only a
                // null id counts as success with nothing added.
                if (um == null) throw new Exception(String.Format("Unita di misura {0} non esiste", idUM));
                CurrentExchange.UnitaMisura.Lista.Add(um);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private bool AsociaStrFonteDatiProprieta(Guid idP, IQuoteContext c)
        {
            try
            {
                // Loads each description's Lingua in the same query. ToList ends the query before
                // the rows are added.
                foreach (ProprietaDescrizione pd in c.ProprietaDescrizioni.Include(x => x.Lingua).Where(x => x.Proprieta_Id == idP).ToList())
                    CurrentExchange.ProprietaDescrizione.Lista.Add(pd);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private bool AsociaStrOpzioneProprieta(Guid idP, IQuoteContext c)
        {
            try
            {
                // ToList reads all values first, so the query is closed before
                // ImportValoreLocalizzato queries the same context.
                foreach (ValoreAmmissibileProprieta vap in c.ValoriAmmissibiliProprieta.Include(x => x.StrValue).Where(x => x.Proprieta_Id == idP).ToList())
                {
                    // The value's localized text is imported before the value is added. A failure
                    // stops the loop with the earlier values already in the list.
                    if (!ImportValoreLocalizzato(vap.StrValue?.Id, c)) return false;
                    CurrentExchange.ValoreAmmissibileProprieta.Lista.Add(vap);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
