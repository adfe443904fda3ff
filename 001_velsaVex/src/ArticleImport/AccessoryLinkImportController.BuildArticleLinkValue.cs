/*
 * Turns one imported row into a link between an article and a connection (Allacciamento) found by
 * layer code, and returns a string describing that link joined with a separator.
 * BuildArticleLinkValue picks the layer code from the movement, loads localized values and builds
 * the instance properties, then finds the connection in the exchange's pending list or in the
 * passed dictionary. It either creates a new AllacciamentoArticolo or uses UpdatePropertyValues to
 * merge the new properties into the stored one. New or changed records are added to the exchange
 * lists with the brand's version plus one. Errors are logged, counted in errori and returned as
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Data;
using System.Data.Entity;

namespace ArticleImport
{
    internal partial class AccessoryLinkImportController : velsaVex.DataExchange.DataExchangeBaseController
    {
      internal string BuildArticleLinkValue(
      DataRow disDefault,
      string movement,
      IDictionary<string, velsaVex.Models.Allacciamento> Allacciamenti, // Elenco degli Allacciamenti (key=Allacciamento.Layer)
      velsaVex.Models.Articolo articoloDefault,
      velsaVex.Models.Brand brand,
      velsaVex.DAL.IQuoteContext entities,
      ref int errori, velsaVex.DataExchange.DataExchange dataExchange)
      {        
        // Failures inside this block reach the caller as a null result with errori raised by one,
        // not as an exception.
        try
        {
          string WBSString = "";

          velsaVex.Models.AllacciamentoArticolo allacciamentoArticolo = null;

            string BS = "";

          Dictionary<string, velsaVex.Models.ValoreLocalizzato> ValorePropWBS = new Dictionary<string, velsaVex.Models.ValoreLocalizzato>();

          bool newWBS = false;

          // For this movement the layer code depends on the newWBS flag that ImportLocalizedRow
          // sets, so the load has to happen before the final code is chosen.
          if (movement == StringTable.GetParameterName(1015494))
          {            
            BS = StringTable.GetParameterName(929247);
            ImportLocalizedRow(disDefault, movement, ValorePropWBS, dataExchange, ref newWBS);
            if (newWBS)
            {
              BS = StringTable.GetParameterName(929265);
            }
          }
          else
          {
            // Other movements map straight to a code; ImportLocalizedRow still fills
            // ValorePropWBS, but newWBS is not read in this branch.
            BS = ResolveCodeLabel(movement);
            ImportLocalizedRow(disDefault, movement, ValorePropWBS, dataExchange, ref newWBS);
            // An empty code throws, and the catch below turns that into a null result for this
            // row.
            if (String.IsNullOrEmpty(BS))
              throw (new Exception(StringTable.GetParameterName(1025906)));
          }

          // DeltaX and DeltaY are not changed after this line, so links are created and updated
          // with offsets of 0.0; ArcLength is filled by BuildInstanceProperties through ref.
          double DeltaX = 0.0, DeltaY = 0.0;
          double ArcLength = 0;
          
          // An empty property list skips all lookups and writes, so allacciamentoArticolo stays
          // null and the method returns an empty string.
          List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> ProprieteBS = BuildInstanceProperties(disDefault, BS, ValorePropWBS, ref errori, ref ArcLength);

          if (ProprieteBS.Count > 0)
          {
            // The connection is looked up first among those already added to this exchange, then
            // in the dictionary keyed by layer; if neither has it, the row gives null instead of
            // an empty string.
            velsaVex.Models.Allacciamento allacciamentoBS = dataExchange.Allacciamento.Lista.FirstOrDefault(a => a.Layer == BS);
            if (allacciamentoBS == null)
            {
              Allacciamenti.TryGetValue(BS, out allacciamentoBS);
              if (allacciamentoBS == null)
                return null;
            }

            // AsNoTracking leaves the loaded link and its included properties detached from the
            // context, so the edits below are recorded by adding the objects to the exchange lists
            // rather than through change tracking.
            allacciamentoArticolo = entities.AllacciamentoArticolo
              .Include(i => i.Proprieta.Select(p => p.StrValue))
              .Where(x => x.Articolo_Id == articoloDefault.Id && x.Allacciamento_Id == allacciamentoBS.Id)
              .AsNoTracking()
              .FirstOrDefault();
            // refreshed decides whether an existing link is added to the exchange list again with
            // a new version.
            bool refreshed = false;
            if (allacciamentoArticolo == null)
            {
              allacciamentoArticolo = new velsaVex.Models.AllacciamentoArticolo
              {
                Id = Guid.NewGuid(),
                Allacciamento_Id = allacciamentoBS.Id,
                Allacciamento = allacciamentoBS,
                Articolo_Id = articoloDefault.Id,
                Articolo = articoloDefault
              };

              // Each new property gets the new link's Id as its foreign key and the brand version
              // plus one, so version 7 becomes 8.
              foreach (var propIstBS in ProprieteBS)
              {
                propIstBS.AllacciamentoArticolo_Id = allacciamentoArticolo.Id;
                propIstBS.LastUpdateVersion = brand.LastUpdateVersion + 1;
                dataExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(propIstBS);
              }

              allacciamentoArticolo.Proprieta = ProprieteBS;
              allacciamentoArticolo.DeltaX = DeltaX;
              allacciamentoArticolo.DeltaY = DeltaY;

              allacciamentoArticolo.LastUpdateVersion =
                brand.LastUpdateVersion + 1;
              dataExchange.AllacciamentoArticolo.Lista.Add(allacciamentoArticolo);
            }
            else
            {
              // GetValueOrDefault turns a null brand version into 0, which makes wg 1 in that
              // case; UpdatePropertyValues reports whether any property was removed, changed or
              // added.
              refreshed = UpdatePropertyValues(allacciamentoArticolo, ProprieteBS, ref errori, brand.LastUpdateVersion.GetValueOrDefault() + 1);
              // Offsets that differ from the stored ones also count as a change, even when no
              // property did.
              refreshed = refreshed || allacciamentoArticolo.DeltaX != DeltaX || allacciamentoArticolo.DeltaY != DeltaY;
              allacciamentoArticolo.DeltaX = DeltaX;
              allacciamentoArticolo.DeltaY = DeltaY;

              // An unchanged link is not added again, so its LastUpdateVersion stays as stored.
              if (refreshed)
              {
                allacciamentoArticolo.LastUpdateVersion = brand.LastUpdateVersion + 1;
                dataExchange.AllacciamentoArticolo.Lista.Add(allacciamentoArticolo);
              }
            }            
          }           
          
          // The result is the drawing, layer, DeltaX, DeltaY and arc length, joined with one
          // separator. It stays empty when the row gives no link or the article has no drawing file.
          if (allacciamentoArticolo != null && !String.IsNullOrEmpty(allacciamentoArticolo.Articolo.Filedwg))
              WBSString = allacciamentoArticolo.Articolo.Filedwg + StringTable.GetParameterName(930428) + allacciamentoArticolo.Allacciamento.Layer + StringTable.GetParameterName(930428) + DeltaX.ToString() + StringTable.GetParameterName(930428) + DeltaY + StringTable.GetParameterName(930428) + ArcLength;
              

          return WBSString;
        }
        catch (Exception exc)
        {
          // Error 5399 covers failures in this method; UpdatePropertyValues logs its own under
          // 5400 and does not throw.
          new velsaVex.DataExchange.DataExchangeWriteLog()
          {
            ProcessName = StringTable.GetParameterName(1025851),
            ErrorID = 5399,
            ErrorMessage = exc.Message,
          }.WriteLog();
          errori++;

          return null;
        }
      }
      /// <summary>
      /// Merges the newly built property list into an existing link's properties, matching them by
      /// Proprieta_Id. Every removed, changed or added record is stamped with version wg and added
      /// to CurrentExchange. Returns true when anything differed.
      /// </summary>
      private bool UpdatePropertyValues(velsaVex.Models.AllacciamentoArticolo allacciamentoArticolo, List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> ProprieteBS, ref int errori, int wg)
      {
        bool refreshed = false;
        var proprietaBSEsistenti = allacciamentoArticolo.Proprieta;
        try
        {
          //cancello i record che non ci sono più
          foreach (var proprietaEsistente in proprietaBSEsistenti)
          {
            if (!ProprieteBS.Select(x => x.Proprieta_Id).Contains(proprietaEsistente.Proprieta_Id))
            {
              proprietaEsistente.Status = velsaVex.Models.Stato.Cancellato;
              refreshed = true;
              // A removed property receives the shared version wg. It is marked Cancellato instead
              // of being deleted.
              proprietaEsistente.LastUpdateVersion = wg;
              CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaEsistente);
            }
            else
            {
              //fisso i valori i lastupdateversion non vanno mai toccati se non cambia il valore della
              //Proprieta
              foreach (var proprietaBS in ProprieteBS)
              {
                if (proprietaEsistente.Proprieta_Id == proprietaBS.Proprieta_Id)
                {
                  // Each comparison comes before the matching assignment; swapping the two lines
                  // would compare a value with itself and miss the change. If DblValue goes from
                  // 2.5 to 3.0, changed becomes true and the record is stamped with wg.
                  bool changed = proprietaEsistente.ValueType != proprietaBS.ValueType;
                  proprietaEsistente.ValueType = proprietaBS.ValueType;
                  changed = changed || proprietaEsistente.DblValue != proprietaBS.DblValue;
                  proprietaEsistente.DblValue = proprietaBS.DblValue;
                  changed = changed || proprietaEsistente.IntValue != proprietaBS.IntValue;
                  proprietaEsistente.IntValue = proprietaBS.IntValue;
                  changed = changed || proprietaEsistente.DateValue != proprietaBS.DateValue;
                  proprietaEsistente.DateValue = proprietaBS.DateValue;
                  changed = changed || proprietaEsistente.Proprieta_Id != proprietaBS.Proprieta_Id;
                  proprietaEsistente.Proprieta_Id = proprietaBS.Proprieta_Id;
                  changed = changed || proprietaEsistente.StrValue_Id != proprietaBS.StrValue_Id;
                  proprietaEsistente.StrValue_Id = proprietaBS.StrValue_Id;
                  if (changed)
                  {
                    proprietaEsistente.LastUpdateVersion = wg;
                    CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaEsistente);
                  }
                  refreshed = refreshed || changed;
                }
              }
            }
          }

          foreach (var proprietaBS in ProprieteBS)
          {
            // A property missing from the stored list counts as an addition and sets refreshed,
            // even when it is then skipped for having no value.
            if (!proprietaBSEsistenti.Select(x => x.Proprieta_Id).Contains(proprietaBS.Proprieta_Id))
            {
              refreshed = true;
              // A new property is stored only when the field that matches its ValueType holds a
              // value, for example TypeInt with IntValue 4. TypeInt with a null IntValue, or any
              // other ValueType, gives false.
              bool hasValue =
                (proprietaBS.ValueType == velsaVex.Models.ValueTypes.TypeInt && proprietaBS.IntValue.HasValue) ||
                (proprietaBS.ValueType == velsaVex.Models.ValueTypes.TypeDouble && proprietaBS.DblValue.HasValue) ||
                (proprietaBS.ValueType == velsaVex.Models.ValueTypes.TypeDate && proprietaBS.DateValue.HasValue) ||
                (proprietaBS.ValueType == velsaVex.Models.ValueTypes.TypeString && proprietaBS.StrValue_Id.HasValue);
              if (hasValue)
              {
                // Its foreign key points to the existing link; the record is added to
                // CurrentExchange only, not to allacciamentoArticolo.Proprieta.
                proprietaBS.AllacciamentoArticolo_Id = allacciamentoArticolo.Id;
                proprietaBS.LastUpdateVersion = wg;
                CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaBS);
              }
            }
          }
        }
        catch (Exception exc)
        {
          new velsaVex.DataExchange.DataExchangeWriteLog()
          {
            ProcessName = StringTable.GetParameterName(1025851),
            ErrorID = 5400,
            ErrorMessage = exc.Message,
          }.WriteLog();
          // A failure part way through returns false, although records stamped and added to
          // CurrentExchange before the exception stay there.
          refreshed = false;
          errori++;
        }
        return refreshed;
      }
    }
}
