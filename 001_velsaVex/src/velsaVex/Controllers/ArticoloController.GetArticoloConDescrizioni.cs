/*
 * Web API GET endpoints that read articles from the shared `db` context. One loads an article with
 * its connections and brand, replaces its descriptions with those for a single language, and gives
 * each on-catalog, online connection one description. Another loads an article with all its
 * descriptions and their languages. The third lists the CAD file names of an article and its
 * blocks.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
  public partial class ArticoloController : ControllerBase<Articolo>
  {
    [Route("api/Articolo/GetArticoloConDescrizioni/{ArticoloId}/{LinguaId}/{UserId}")]
    [HttpGet]
    public Articolo GetArticoloConDescrizioni(Guid ArticoloId, Guid LinguaId, Guid UserId)
    {
      try
      {
        // Each connection's Type is loaded eagerly because the filter below reads `SuCatalogo`
        // from it; the brand's Parent is loaded as well.
        var item = db.Articoli.Include(a => a.Allacciamenti.Select(aa => aa.Allacciamento.Type)).Include(a => a.RifBrand.Parent)
                   .Where(a => a.Id == ArticoloId).FirstOrDefault();

        if (item != null)
        {
          // A new list replaces the article's descriptions, so only the rows for `LinguaId` are
          // returned.
          item.Descrizioni = new List<ArticoloDescrizione>();
          var lingueDescrizioni = ArticoloDescrizioneController.GetByArticoloAndLanguage(ArticoloId, LinguaId, true, db, true);
          if (lingueDescrizioni != null)
            item.Descrizioni.AddRange(lingueDescrizioni);

          if (item.Allacciamenti != null)
          {
            if (item.Allacciamenti.Count > 0)
            {
              // Only connections whose type is on catalog and that are online get a description;
              // the other connections are left as loaded.
              foreach (var allacciamento in item.Allacciamenti.Where(aa => aa.Allacciamento.Type.SuCatalogo == true && aa.Allacciamento.OnLine == true))
              {
                allacciamento.Allacciamento.Descrizioni = new List<AllacciamentoDescrizione>();
                // Each matching connection ends up with exactly one entry, whatever the lookup
                // returns; a null tenant passes null to the controller constructor.
                allacciamento.Allacciamento.Descrizioni.Add(new AllacciamentoDescrizioneController(db.CurrentTenant?.Descrizione).FindDescriptionInDefaultContext(allacciamento.Allacciamento.Id, LinguaId, false));
              }
            }
          }
          return item;
        }

        return null;
      }
      catch (Exception ex)
      {
        // Any failure is logged under its own numeric code, and the caller gets null, the same as
        // for a missing article.
        new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 2966, ErrorMessage = ex.Message }.General_DataExchange_DaBackOfficeVersoiQuote();
        return null;
      }
    }

    [Route("api/Articolo/GetArticoloConDescrizioni/{ArticoloId}")]
    [HttpGet]
    public Articolo GetArticoloConDescrizioni(Guid ArticoloId)
    {
      try
      {
        return db.Articoli.Include(a => a.Descrizioni.Select(aa => aa.RifLanguage))
                   .Where(a => a.Id == ArticoloId).FirstOrDefault();
      }
      catch (Exception ex)
      {
        new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 2967, ErrorMessage = ex.Message }.General_DataExchange_DaBackOfficeVersoiQuote();
        return null;
      }
    }

    [Route("api/Articolo/GetArticoloBlocchi/{ArticoloId}/{TipoCad}")]
    [HttpGet]
    public List<String> GetArticoloBlocchi(Guid ArticoloId, TipoCad tipoCad)
    {
      var item = db.Articoli.FirstOrDefault(a => a.Id == ArticoloId);
      // An unknown article yields null, while a known one with no files yields an empty list.
      if (item == null)
        return null;
      List<string> arFiledwgandBlocchi = new List<string>();
      // Revit reads the `FileRfa` columns and every other `TipoCad` reads `Filedwg`; the article's
      // own file comes first, followed by its blocks' values as stored.
      if (tipoCad == TipoCad.Revit)
      {
        if (!string.IsNullOrEmpty(item.FileRfa))
        {
          arFiledwgandBlocchi.Add(item.FileRfa);
        }

        arFiledwgandBlocchi.AddRange(db.ArticoliBlocchi.Where(aa => aa.Articolo.Id == ArticoloId).Select(aa => aa.FileRfa).ToList());
      }
      else
      {
        if (!string.IsNullOrEmpty(item.Filedwg))
        {
          arFiledwgandBlocchi.Add(item.Filedwg);
        }

        arFiledwgandBlocchi.AddRange(db.ArticoliBlocchi.Where(aa => aa.Articolo.Id == ArticoloId).Select(aa => aa.Filedwg).ToList());
      }
      return arFiledwgandBlocchi;
    }
  }
}
