/*
 * Fills in the connection properties of an offer's lines from the connection properties defined on
 * each line's article. For every line, each article connection that has properties is reloaded and
 * matched against the line's connections by instance id. Only when exactly one line connection
 * points to that instance are its properties completed: missing ones are created as new records,
 * and existing ones get their empty or zero values overwritten. Zero or several matches are only
 * logged. Changes are saved once per line, and a line that throws has its pending changes undone
 * so that later lines save without them.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// GET endpoint that returns nothing, so the caller learns of a missing offer or of
        /// per-line failures only through the log entries written below.
        /// </summary>
        [Route("api/OffertaTestata/CorreggiAllacciamenti/{IdOfferta}"), HttpGet]
        public void CorreggiAllacciamenti(Guid IdOfferta)
        {
            // Eager-loads both sides of the comparison in one query: the connections defined on
            // each line's article and the connections already on the line, together with their
            // connection.
            OffertaTestata Offerta = db.OfferteTestata
                                    .Include(o => o.Righe.Select(r => r.RifArticolo.Allacciamenti))
                                    .Include(o => o.Righe.Select(r => r.Allacciamenti.Select(a => a.Allacciamento)))
                                    .FirstOrDefault(o => o.Id == IdOfferta);

            // An unknown id ends the call without writing anything or logging.
            if (Offerta == null)
                return;

            // Lines whose article has no connection collection are skipped. Each remaining line is
            // handled in its own try block, so one failure does not stop the loop.
            foreach (OffertaRiga rigaOfferta in Offerta.Righe.Where(c => c.RifArticolo.Allacciamenti != null))
            {
                try
                {
                    if (rigaOfferta.RifArticolo.Allacciamenti == null)
                        continue;

                    //Cerco caratteristiche di allacciamento non previste

                    foreach (AllacciamentoArticolo allacciamentoArticolo in rigaOfferta.RifArticolo.Allacciamenti.Where(r => r.Proprieta.Any()))
                    {
                        // Reloads the article connection by Id to get its properties with their
                        // localized string values and property definitions. If no record is found,
                        // the Count below throws on the null instance and the outer catch logs it
                        // under 4057.
                        AllacciamentoArticolo allacciamentoArticoloIstanza = db.AllacciamentoArticolo
                                                                                .Include(a => a.Proprieta.Select(b => b.StrValue))
                                                                                .Include(a => a.Proprieta.Select(b => b.Proprieta))
                                                                                .Include(a => a.Allacciamento)
                                                                                .FirstOrDefault(a => a.Id == allacciamentoArticolo.Id);

                        // Counts the line's connections that point to this article connection
                        // instance. Only a count of exactly one is filled in; for example, two
                        // line connections on the same instance give 2 and fall through to the
                        // 4055 log.
                        int numeroAllacciamenti = rigaOfferta.Allacciamenti
                                        .Count(a => a.IdAllacciamentoArticoloIstanza.Equals(allacciamentoArticoloIstanza.Id));

                        //Caso in cui ho solo un allacciamento fra righe articolo e allacciamenti per cui l'articolo ha proprietà ...
                        if (numeroAllacciamenti == 1)
                        {
                            // Picks the single matching line connection; with a count of 1 this
                            // should not be null, but the check is kept.
                            AllacciamentoRigaOfferta allacciamento = rigaOfferta.Allacciamenti
                                                .FirstOrDefault(a => a.IdAllacciamentoArticoloIstanza.Equals(allacciamentoArticoloIstanza.Id));
                            if (allacciamento != null)
                            {

                                // Queries the line connection again with its properties, their
                                // definitions, string values and back reference, so that the
                                // property comparison below sees the full set. Entity Framework
                                // returns the already tracked instance for the same key.
                                allacciamento = db.AllacciamentiRigheOfferte
                                                        .Include(a => a.Proprieta.Select(b => b.Proprieta))
                                                        .Include(a => a.Proprieta.Select(b => b.StrValue))
                                                        .Include(a => a.Proprieta.Select(b => b.AllacciamentoRigaOfferta))
                                                        .FirstOrDefault(a => a.Id == allacciamento.Id);

                                // Walks the article's properties and either completes the matching
                                // line property or creates a missing one.
                                foreach (ProprietaIstanzaAllacciamentoArticolo proprietaIstanzaAllacciamentoArticolo in allacciamentoArticolo.Proprieta)
                                {
                                    // A line property matches when its property definition has the
                                    // same Id as the article property's definition.
                                    if (allacciamento.Proprieta.Any(p => p.Proprieta.Id.Equals(proprietaIstanzaAllacciamentoArticolo.Proprieta.Id)))
                                    {
                                        var proprieta = allacciamento.Proprieta.FirstOrDefault(
                                                                                    p => p.Proprieta.Id.Equals(proprietaIstanzaAllacciamentoArticolo.Proprieta.Id)
                                                                                    );
                                        // Only empty values are filled; a date already set on the
                                        // line is kept.
                                        if (proprieta.DateValue == null)
                                            proprieta.DateValue = proprietaIstanzaAllacciamentoArticolo.DateValue;
                                        // Zero counts as missing for numbers: a line value of 0
                                        // with an article value of 5 becomes 5, while a line value
                                        // of 3 stays 3.
                                        if (proprieta.DblValue == null || proprieta.DblValue == 0) proprieta.DblValue = proprietaIstanzaAllacciamentoArticolo.DblValue;
                                        if (proprieta.IntValue == null || proprieta.IntValue == 0) proprieta.IntValue = proprietaIstanzaAllacciamentoArticolo.IntValue;
                                        // Replaces the property definition with the instance
                                        // loaded from the context by the same Id, so that the
                                        // reference points to a tracked entity.
                                        proprieta.Proprieta = db.Proprieta.FirstOrDefault(p => p.Id.Equals(proprieta.Proprieta.Id));

                                        // Strings are completed only when the article property has
                                        // a localized value to copy from.
                                        if (proprietaIstanzaAllacciamentoArticolo.StrValue != null)
                                        {
                                            if (proprieta.StrValue == null)
                                            {
                                                // Creates a new localized value holding only the
                                                // base description of the article's value, looked up
                                                // by Id. The article's record is not shared, and if
                                                // the lookup finds nothing the description stays
                                                // null.
                                                proprieta.StrValue = new ValoreLocalizzato() { DescrizioneBase = db.ValoriLocalizzati.FirstOrDefault(v => v.Id.Equals(proprietaIstanzaAllacciamentoArticolo.StrValue.Id))?.DescrizioneBase };
                                            }
                                            else if (proprieta.StrValue != null && string.IsNullOrWhiteSpace(proprieta.StrValue.DescrizioneBase))
                                            {
                                                // An existing localized value with a blank
                                                // description gets the article's base description
                                                // written into it.
                                                proprieta.StrValue.DescrizioneBase = db.ValoriLocalizzati.FirstOrDefault(v => v.Id.Equals(proprietaIstanzaAllacciamentoArticolo.StrValue.Id))?.DescrizioneBase;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The line connection lacks this property, so a new
                                        // instance is built with the article property's value type
                                        // and all four values.
                                        ProprietaIstanzaAllacciamentoRigaOfferta proprietaIstanzaAllacciamentoRigaOfferta = new ProprietaIstanzaAllacciamentoRigaOfferta();
                                        proprietaIstanzaAllacciamentoRigaOfferta.ValueType = proprietaIstanzaAllacciamentoArticolo.ValueType;
                                        proprietaIstanzaAllacciamentoRigaOfferta.DateValue = proprietaIstanzaAllacciamentoArticolo.DateValue;
                                        proprietaIstanzaAllacciamentoRigaOfferta.DblValue = proprietaIstanzaAllacciamentoArticolo.DblValue;
                                        proprietaIstanzaAllacciamentoRigaOfferta.IntValue = proprietaIstanzaAllacciamentoArticolo.IntValue;
                                        if (proprietaIstanzaAllacciamentoArticolo.StrValue != null)
                                            proprietaIstanzaAllacciamentoRigaOfferta.StrValue = new ValoreLocalizzato() { DescrizioneBase = db.ValoriLocalizzati.FirstOrDefault(v => v.Id.Equals(proprietaIstanzaAllacciamentoArticolo.StrValue.Id))?.DescrizioneBase };
                                        // Links the new property to the reloaded line connection
                                        // and to the tracked definition before adding it, so it is
                                        // inserted with both references at the next SaveChanges.
                                        proprietaIstanzaAllacciamentoRigaOfferta.AllacciamentoRigaOfferta = allacciamento;
                                        proprietaIstanzaAllacciamentoRigaOfferta.Proprieta = db.Proprieta.FirstOrDefault(p => p.Id.Equals(proprietaIstanzaAllacciamentoArticolo.Proprieta.Id));
                                        db.ProprietaIstanzeAllacciamentiRigheOfferta.Add(proprietaIstanzaAllacciamentoRigaOfferta);
                                    }
                                }
                            }

                            // Runs the same lookup, reload and fill-in as the block above a second
                            // time for the same instance.
                            allacciamento = rigaOfferta.Allacciamenti
                                                    .FirstOrDefault(a => a.IdAllacciamentoArticoloIstanza.Equals(allacciamentoArticoloIstanza.Id));

                            // Same null check as for the first pass; the reload that follows again
                            // returns the tracked line connection.
                            if (allacciamento != null)
                            {
                                allacciamento = db.AllacciamentiRigheOfferte
                                                        .Include(a => a.Proprieta.Select(b => b.Proprieta))
                                                        .Include(a => a.Proprieta.Select(b => b.StrValue))
                                                        .Include(a => a.Proprieta.Select(b => b.AllacciamentoRigaOfferta))
                                                        .FirstOrDefault(a => a.Id == allacciamento.Id);

                                // Values already filled by the first pass are no longer null or
                                // zero, so the conditions below leave them as they are.
                                foreach (ProprietaIstanzaAllacciamentoArticolo proprietaIstanzaAllacciamentoArticolo in allacciamentoArticolo.Proprieta)
                                {
                                    if (allacciamento.Proprieta.Any(p => p.Proprieta.Id.Equals(proprietaIstanzaAllacciamentoArticolo.Proprieta.Id)))
                                    {
                                        var proprieta = allacciamento.Proprieta.FirstOrDefault(
                                                                                    p => p.Proprieta.Id.Equals(proprietaIstanzaAllacciamentoArticolo.Proprieta.Id)
                                                                                    );
                                        // Same rule as above: only a null date is replaced.
                                        if (proprieta.DateValue == null)
                                            proprieta.DateValue = proprietaIstanzaAllacciamentoArticolo.DateValue;
                                        // As above, zero is treated as a missing number.
                                        if (proprieta.DblValue == null || proprieta.DblValue == 0) proprieta.DblValue = proprietaIstanzaAllacciamentoArticolo.DblValue;
                                        if (proprieta.IntValue == null || proprieta.IntValue == 0) proprieta.IntValue = proprietaIstanzaAllacciamentoArticolo.IntValue;
                                        // Again points the definition at the tracked instance with
                                        // the same Id.
                                        proprieta.Proprieta = db.Proprieta.FirstOrDefault(p => p.Id.Equals(proprieta.Proprieta.Id));

                                        // The string is completed only from a non-null article
                                        // value.
                                        if (proprietaIstanzaAllacciamentoArticolo.StrValue != null)
                                        {
                                            if (proprieta.StrValue == null)
                                            {
                                                // Again a new localized value carrying only the base
                                                // description.
                                                proprieta.StrValue = new ValoreLocalizzato() { DescrizioneBase = db.ValoriLocalizzati.FirstOrDefault(v => v.Id.Equals(proprietaIstanzaAllacciamentoArticolo.StrValue.Id))?.DescrizioneBase };
                                            }
                                            else if (proprieta.StrValue != null && string.IsNullOrWhiteSpace(proprieta.StrValue.DescrizioneBase))
                                            {
                                                // Again a blank description is overwritten.
                                                proprieta.StrValue.DescrizioneBase = db.ValoriLocalizzati.FirstOrDefault(v => v.Id.Equals(proprietaIstanzaAllacciamentoArticolo.StrValue.Id))?.DescrizioneBase;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Same construction of a missing property as in the first
                                        // pass.
                                        ProprietaIstanzaAllacciamentoRigaOfferta proprietaIstanzaAllacciamentoRigaOfferta = new ProprietaIstanzaAllacciamentoRigaOfferta();
                                        proprietaIstanzaAllacciamentoRigaOfferta.ValueType = proprietaIstanzaAllacciamentoArticolo.ValueType;
                                        proprietaIstanzaAllacciamentoRigaOfferta.DateValue = proprietaIstanzaAllacciamentoArticolo.DateValue;
                                        proprietaIstanzaAllacciamentoRigaOfferta.DblValue = proprietaIstanzaAllacciamentoArticolo.DblValue;
                                        proprietaIstanzaAllacciamentoRigaOfferta.IntValue = proprietaIstanzaAllacciamentoArticolo.IntValue;
                                        if (proprietaIstanzaAllacciamentoArticolo.StrValue != null)
                                            proprietaIstanzaAllacciamentoRigaOfferta.StrValue = new ValoreLocalizzato() { DescrizioneBase = db.ValoriLocalizzati.FirstOrDefault(v => v.Id.Equals(proprietaIstanzaAllacciamentoArticolo.StrValue.Id))?.DescrizioneBase };
                                        // Linked to the line connection and to the tracked
                                        // definition before being added.
                                        proprietaIstanzaAllacciamentoRigaOfferta.AllacciamentoRigaOfferta = allacciamento;
                                        proprietaIstanzaAllacciamentoRigaOfferta.Proprieta = db.Proprieta.FirstOrDefault(p => p.Id.Equals(proprietaIstanzaAllacciamentoArticolo.Proprieta.Id));
                                        db.ProprietaIstanzeAllacciamentiRigheOfferta.Add(proprietaIstanzaAllacciamentoRigaOfferta);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // A count of zero or of more than one leaves the line's connection
                            // untouched and is only reported. Errors raised while writing the log
                            // are swallowed so that they cannot abort the line.
                            try
                            {
                                // More than one match logs 4055, none logs 4056; both use the same
                                // message with the line's position.
                                if (numeroAllacciamenti > 1)
                                    new DataExchangeWriteLog() { ErrorID = 4055, ErrorMessage = "Nessuna istanza allacciamento ricercabile sulla riga " + rigaOfferta.Posizione }.ScriviLogEccezione();
                                else
                                    new DataExchangeWriteLog() { ErrorID = 4056, ErrorMessage = "Nessuna istanza allacciamento ricercabile sulla riga " + rigaOfferta.Posizione }.ScriviLogEccezione();
                            }
                            catch { }
                        }
                    }
                    // Commits the changes of this single line. Lines already saved are not rolled
                    // back if a later line fails.
                    db.SaveChanges();
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged under 4057. The changes of the failing
                    // line are discarded so that they are not saved with the following lines.
                    new DataExchangeWriteLog() { ErrorID = 4057, ErrorMessage = ex.Message }.ScriviLogEccezione();
                    // The ToList takes a snapshot because changing entry states alters the tracker
                    // while it is being enumerated.
                    foreach (var entry in db.ChangeTracker.Entries().Where(e => e.State != EntityState.Unchanged).ToList())
                    {
                        // New entities are detached so they are never inserted. Modified or
                        // deleted ones are reloaded from the database, which restores their stored
                        // values and state.
                        if (entry.State == EntityState.Added)
                            entry.State = EntityState.Detached;
                        else
                            entry.Reload();
                    }
                }
            }
        }
    }
}
