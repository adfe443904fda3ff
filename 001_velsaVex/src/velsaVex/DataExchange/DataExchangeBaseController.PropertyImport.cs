/*
 * Gathers the ProprietaTipoAllacciamento rows of one set into CurrentExchange, together with each
 * row's Proprieta, the localized values and their descriptions. Each importer loads rows through
 * the IQuoteContext, imports what the row points to, then appends to the matching CurrentExchange
 * list. No method lets an exception escape: any failure becomes false. A caller that gets false
 * throws, so one failure unwinds to the outermost try. A null id counts as success because there
 * is nothing to import.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Returns true only when every matching row and its linked Proprieta and StrValue
        /// imported; a row is added only after both succeed.
        /// </summary>
        private bool ImportProprietaTipiAllacciamento(Guid idSetPrincipale, IQuoteContext c)
        {
            try
            {
                //
                // Tipi allacciamenti
                //
                foreach (ProprietaTipoAllacciamento pta in c.ProprietaTipiAllacciamenti.Include(pta => pta.Proprieta).Include(pta => pta.TipoAllacciamento).Include(pta => pta.StrValue).Where(pta => pta.TipoAllacciamento != null && pta.TipoAllacciamento.Id == idSetPrincipale).ToList())
                {
                    // Proprieta and StrValue may be null here; the importers treat a null id as
                    // success.
                    Guid? idProp = pta.Proprieta?.Id;
                    if (!ImportProprieta(idProp, c)) throw new Exception(String.Format("Allacciamento {0} non valida", idProp));
                    Guid? idVL = pta.StrValue?.Id;
                    if (!ImportValoreLocalizzato(idVL, c)) throw new Exception(String.Format("Valore localizzato {0} non valido", idVL));
                    CurrentExchange.ProprietaTipoAllacciamento.Lista.Add(pta);
                }
            }
            catch (Exception ex)
            {

                // The exception message is discarded, so callers only see false.
                return false;
            }

            return true;
        }
        private bool ImportProprieta(Guid? idP, IQuoteContext c)
        {
            if (idP == null) return true;

            try
            {
                // StrValue and Um are included so their ids can be read below; a missing row
                // throws and thus yields false.
                Proprieta p = c.Proprieta.Include(x => x.StrValue).Include(x => x.Um).Where(x => x.Id == idP).FirstOrDefault();
                if (p == null) throw new Exception(String.Format("Proprietà {0} non esiste", idP));

                Guid? idVL = p.StrValue?.Id;
                if (!ImportValoreLocalizzato(idVL, c)) throw new Exception(String.Format("Valore localizzato {0} non valido", idVL));

                Guid? idUM = p.Um?.Id;
                if (!AsociaStrUm(idUM, c)) throw new Exception(String.Format("Unita di misura {0} non valida", idUM));

                // These two calls get the property's own id, so they run even when StrValue and Um
                // are null.
                if (!AsociaStrFonteDatiProprieta(p.Id, c)) throw new Exception(String.Format("Fonte dati proprietà {0} non valida", p.Id));
                if (!AsociaStrOpzioneProprieta(p.Id, c)) throw new Exception(String.Format("Opzione proprietà {0} non valida", p.Id));



                // The duplicate check comes after the imports above, so a property reached from
                // two links repeats those imports but is listed once.
                if (CurrentExchange.Proprieta.Lista.Count(px => px.Id == p.Id) == 0) CurrentExchange.Proprieta.Lista.Add(p);


            }
            catch (Exception ex)
            {

                return false;
            }

            return true;
        }
        private bool ImportValoreLocalizzato(Guid? idVL, IQuoteContext c)
        {
            if (idVL == null) return true;

            try
            {
                // Checking the package first means a value already present, and so its
                // descriptions, is not fetched or added again.
                if (CurrentExchange.ValoreLocalizzato.Lista.Count(x => x.Id == idVL) > 0) return true;

                ValoreLocalizzato vl = c.ValoriLocalizzati.Where(x => x.Id == idVL).FirstOrDefault();
                if (vl == null) throw new Exception(String.Format("Valore localizzato {0}  non esiste", idVL));

                // Descriptions are added to the package before their value.
                if (!ImportValoreLocalizzatoDescrizione(vl.Id, c)) throw new Exception(String.Format("Valore Localizzato Descrizione {0} non valida", vl.Id));

                // Like properties, a localized value already in the package is skipped above, so the
                // same value reached through several links appears only once.
                CurrentExchange.ValoreLocalizzato.Lista.Add(vl);

            }
            catch (System.Exception ex)
            {

                return false;
            }

            return true;
        }
        private bool ImportValoreLocalizzatoDescrizione(Guid? idVL, IQuoteContext c)
        {
            if (idVL == null) return true;

            try
            {
                // There is no duplicate check here. In this file it is only called after
                // ImportValoreLocalizzato has found the value missing from the package. Lingua and
                // Valore are loaded with each description.
                foreach (ValoreLocalizzatoDescrizione vld in c.ValoriLocalizzatiDescrizioni.Include(vld => vld.Lingua).Include(vld => vld.Valore).Where(vld => vld.Valore != null && vld.Valore.Id == idVL).ToList())
                {
                    CurrentExchange.ValoreLocalizzatoDescrizione.Lista.Add(vld);
                }

            }
            catch (System.Exception ex)
            {

                return false;
            }

            return true;
        }
    }
}
