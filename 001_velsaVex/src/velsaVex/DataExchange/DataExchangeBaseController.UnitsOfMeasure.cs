 /*
  * Copies records from an IQuoteContext into the lists of CurrentExchange, following links so that
  * dependent records are loaded too. Each method returns true on success, and false as soon as any
  * step throws, because the catch turns every error into false. A null id means there is nothing
  * to load and counts as success. The unit-of-measure, quantity and property-description imports
  * add a record only if its Id is not already in the list; the other imports append without that
  * check.
  */
 using velsaVex.DAL;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        bool ImportLocalizedValues(IQuoteContext context)
        {
            try
            {
                // This keeps only values whose DescrizioneBase contains one of these substrings,
                // matched anywhere in the text. For example, "10" matches on "0" and "1".
                List<ValoreLocalizzato> valori = context.ValoriLocalizzati.Where(x => (x.DescrizioneBase.Contains("0") || x.DescrizioneBase.Contains("1") || x.DescrizioneBase.Contains("Metallo")
                || x.DescrizioneBase.Contains("Vero") || x.DescrizioneBase.Contains("Falso"))).ToList();

                // The values are added before their descriptions load, so they stay in the list
                // even if a later load fails and the method returns false.
                CurrentExchange.ValoreLocalizzato.Lista.AddRange(valori);

                foreach (ValoreLocalizzato vl in valori)
                {
                    // The throw jumps to the catch, so the first failed description ends the loop
                    // and the method returns false.
                    if (!ImportValoreLocalizzatoDescrizione(vl.Id, context))
                        throw new Exception(string.Format("load Lingua failed on ValoreLocalizzato Id {0}", vl.Id));
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        bool ImportUnitOfMeasure(Guid? idToLoad, IQuoteContext context)
        {
            if (idToLoad == null)
                return true;
            try
            {
                // Include pulls in Grandezza with the unit, so its Id can be read below without a
                // second query.
                UnitaMisura unitaMisura = 
                            context.UnitaMisura.Include(x => x.Grandezza).Where(x => x.Id == idToLoad).FirstOrDefault();
                if(unitaMisura == null)
                    throw new Exception(string.Format("load UnitaMisura failed on proprieta Id {0}", idToLoad));
                
                // A unit with no Grandezza passes null, which ImportQuantity treats as success.
                Guid? idGrandezza = unitaMisura.Grandezza == null ? null : unitaMisura.Grandezza.Id;
                if(!ImportQuantity(idGrandezza, context))
                    throw new Exception(string.Format("load Grandezza failed on Grandezza Id {0}", idGrandezza));

                // The unit is added only after its quantity loads, so a failed quantity leaves the
                // unit out.
                if (CurrentExchange.UnitaMisura.Lista.Count(x => x.Id == idToLoad) == 0)
                    CurrentExchange.UnitaMisura.Lista.Add(unitaMisura);
                
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        bool ImportQuantity(Guid? idToLoad, IQuoteContext context)
        {
            if (idToLoad == null)
                return true;
            try
            {
                Grandezza grandezza = context.Grandezze.Where(x => x.Id == idToLoad).FirstOrDefault();
                if (grandezza == null)
                    throw new Exception(string.Format("load Grandezza failed on proprieta Id {0}", idToLoad));

                if (CurrentExchange.Grandezza.Lista.Count(x => x.Id == idToLoad) == 0)
                    CurrentExchange.Grandezza.Lista.Add(grandezza);

            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        internal bool ImportUnitConfigurations(IQuoteContext context)
        {
            try
            {
                // This enumerates every configuration in the context with no Id check, so a second
                // call appends them all again.
                foreach (ConfigurazioneUnitaMisura cfg in context.ConfigurazioniUnitaMisura)
                {
                    CurrentExchange.ConfigurazioneUnitaMisura.Lista.Add(cfg);
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        bool ImportPropertyDescriptions(Guid? idToLoad, IQuoteContext context)
        {
            if (idToLoad == null)
                return true;
            try
            {
                // ToList runs the query before the loop, and only descriptions whose linked
                // Proprieta matches idToLoad are taken.
                foreach (ProprietaDescrizione pd in context.ProprietaDescrizioni.Include(x => x.Lingua).Include(x => x.Proprieta).
                    Where(x => x.Proprieta != null && x.Proprieta.Id == idToLoad).ToList())
                {
                    if (CurrentExchange.ProprietaDescrizione. Lista.Count(x => x.Id == pd.Id) == 0)
                        CurrentExchange.ProprietaDescrizione.Lista.Add(pd);
                }

            }
            catch (Exception ex)
            {
                return false;
            }
            return true;

        }

        bool ImportAllowedPropertyValues(Guid? idToLoad, IQuoteContext context)
        {
            if (idToLoad == null)
                return true;
            try
            {
                foreach (ValoreAmmissibileProprieta vap in context.ValoriAmmissibiliProprieta.Include(x => x.StrValue).Include(x => x.Proprieta).
                    Where(x => x.Proprieta != null && x.Proprieta.Id == idToLoad).ToList())
                {
                    // A value with no StrValue passes a null id on.
                    Guid? propId = vap.StrValue == null? null : vap.StrValue.Id;
                    if (!ImportValoreLocalizzato(propId, context))
                        throw new Exception(string.Format("load proprietaDescrizione failed on proprieta Id {0}", propId));
                    // Each value is added only after its localized string loads. Values added
                    // earlier in the loop stay in the list if a later one fails.
                    CurrentExchange.ValoreAmmissibileProprieta.Lista.Add(vap);
                }

            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

    }
}
