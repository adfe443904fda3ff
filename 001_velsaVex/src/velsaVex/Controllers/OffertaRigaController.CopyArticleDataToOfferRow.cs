/*
 * Refreshes an offer row from the article it points to. It first reads the user's tree-or-list
 * preference, then loads that article in one eager query with its connections, properties,
 * localized texts, brand parent and supplier. It overwrites the row's codes, dimensions,
 * packaging, power and file fields, but keeps the row's own quantities and base unit. Article
 * properties become new property objects on the row. Each copiable article connection becomes an
 * internal and an external row connection that share one group id, and each of the two gets its
 * own copies of the connection's valued properties. Every outcome, including an exception, ends in
 * a DataExchangeWriteLog entry instead of a return value or a thrown error.
 */
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Works on the row in place through the controller's db context. The row must already have
        /// RifArticolo set with the Id to look up. LoggedUserId is optional; leaving it null skips
        /// the preference lookup entirely.
        /// </summary>
        internal void CopyArticleDataToOfferRow(OffertaRiga RigaOfferta, Guid? LoggedUserId = null)
        {
            try
            {
                // Starts false, so a missing user, a missing preference or an unreadable value all
                // leave tree mode off.
                var TreeModeEnabled = false;
                if (LoggedUserId != null)
                {
                    var LoggedUser = db.LoginUsers.FirstOrDefault(i => i.Id == LoggedUserId);
                    if (LoggedUser != null)
                    {
                        // The preference key is matched ignoring case, so a stored key in any
                        // letter case finds the same row. Only preferences whose Utente is set can
                        // match.
                        var PreferenzaTreeMode = db.PreferenzeUtenti
                        .FirstOrDefault(i => i.Utente != null && i.Utente.Id == LoggedUser.Id && i.Chiave.Equals("SceglioAlberoOLista", StringComparison.OrdinalIgnoreCase));
                        if (PreferenzaTreeMode != null)
                        {
                            // Boolean.TryParse accepts "True"/"true" but not values such as "1" or
                            // "yes"; for those the flag stays false.
                            if (!Boolean.TryParse(PreferenzaTreeMode.Valore, out TreeModeEnabled))
                                TreeModeEnabled = false;
                        }
                    }
                }

                // If the row has no RifArticolo, this throws a NullReferenceException. The catch
                // below logs it with ErrorID 3179, and the row is left untouched.
                var ArticoloId = RigaOfferta.RifArticolo.Id;
                // The query is only built here, not run. The Includes eager-load every navigation
                // the copy loops walk below: connections with their properties and localized
                // descriptions with languages, article properties with their string values, the
                // brand's parent and the supplier. Count() and First() each run it as a separate
                // database query.
                var SameArticolo = db
                .Articoli
                .Include(a => a.Allacciamenti.Select(j => j.Allacciamento))
                .Include(a => a.Allacciamenti.Select(j => j.Proprieta))
                .Include(a => a.Allacciamenti.Select(j => j.Proprieta.Select(k => k.Proprieta)))
                .Include(a => a.Allacciamenti.Select(j => j.Proprieta.Select(k => k.StrValue.Descrizioni.Select(l => l.Lingua))))
                .Include(a => a.Proprieta.Select(i => i.Proprieta))
                .Include(a => a.Proprieta.Select(i => i.StrValue.Descrizioni))
                .Include(a => a.RifBrand.Parent)
                .Include(a => a.RifFornitore)
                .Where(i => i.Id == ArticoloId);

                // An Id that matches no article is logged and the method returns before any field
                // of the row is changed.
                if (SameArticolo.Count() == 0)
                {
                    var LogWriter = new DataExchangeWriteLog
                    {
                        LivelloLogMessaggio = LivelloLog.VeryHigh,
                        ProcessName = "CopiaArticoloNellaRiga",
                        ErrorMessage = ""
                    };
                    LogWriter.StartProcess();
                    return;
                }

                // Re-applies the Id filter the query already has, so this yields the single
                // article whose Id was checked just above.
                var ArticoloSource = SameArticolo.First(i => i.Id == RigaOfferta.RifArticolo.Id);

                if (ArticoloSource == null)
                {
                    var LogWriter = new DataExchangeWriteLog
                    {
                        LivelloLogMessaggio = LivelloLog.VeryHigh,
                        ProcessName = "CopiaArticoloNellaRiga",
                        ErrorMessage = ""
                    };
                    LogWriter.StartProcess();
                }

                var TipoRiga = RigaOfferta.Tipo.Value;
                // The quantities and base unit belong to the row, not the article. They are
                // captured before the copy and written back into the same fields below, so the
                // article copy never supplies them.
                var Quantita = RigaOfferta.Quantita;
                var QuantitaAggiuntivaAccessori = RigaOfferta.QuantitaAggiuntivaAccessori;

                var BaseQuantity= RigaOfferta.BaseQuantity;
                var BaseUnit= RigaOfferta.BaseUnit;
                var BaseUnit_Id= RigaOfferta.BaseUnit_Id;

                if (RigaOfferta != null)
                {
                    // The row now points at the article instance loaded by this context. The
                    // supplier is taken from the article, replacing whatever the row had.
                    RigaOfferta.RifArticolo = ArticoloSource;
                    RigaOfferta.RifArticolo_Id = RigaOfferta.RifArticolo?.Id;
                    RigaOfferta.RifFornitore = ArticoloSource.RifFornitore;
                    RigaOfferta.RifFornitore_Id = RigaOfferta.RifFornitore?.Id;
                    RigaOfferta.Altezza = ArticoloSource.Altezza;
                    RigaOfferta.AltezzaImballo = ArticoloSource.AltezzaImballo;
                    RigaOfferta.Codice = ArticoloSource.Codice;
                    RigaOfferta.Filedwg = ArticoloSource.Filedwg;
                    RigaOfferta.FileRfa = ArticoloSource.FileRfa;
                    RigaOfferta.FileRfaConfiguration = ArticoloSource.FileRfaConfiguration;
                    RigaOfferta.Filephoto = ArticoloSource.Filephoto;
                    RigaOfferta.CodPnc = ArticoloSource.CodPnc;
                    RigaOfferta.KwElettrico = ArticoloSource.KwElettrico;
                    RigaOfferta.KwGas = ArticoloSource.KwGas;
                    RigaOfferta.KwRefrigerante = ArticoloSource.KwRefrigerante;
                    RigaOfferta.KwVapore = ArticoloSource.KwVapore;
                    RigaOfferta.Larghezza = ArticoloSource.Larghezza;
                    RigaOfferta.LarghezzaImballo = ArticoloSource.LarghezzaImballo;
                    RigaOfferta.Modello = ArticoloSource.Modello;
                    RigaOfferta.Peso = ArticoloSource.Peso;
                    RigaOfferta.PesoImballo = ArticoloSource.PesoImballo;
                    RigaOfferta.Profondita = ArticoloSource.Profondita;
                    RigaOfferta.ProfonditaImballo = ArticoloSource.ProfonditaImballo;
                    RigaOfferta.Volume = ArticoloSource.Volume;
                    RigaOfferta.VolumeImballo = ArticoloSource.VolumeImballo;
                    RigaOfferta.Quantita = Quantita;
                    RigaOfferta.QuantitaAggiuntivaAccessori = QuantitaAggiuntivaAccessori;
                    RigaOfferta.BaseQuantity = BaseQuantity;
                    RigaOfferta.BaseUnit = BaseUnit;
                    RigaOfferta.BaseUnit_Id = BaseUnit_Id;
                    RigaOfferta.CaloreLatente = ArticoloSource.CaloreLatente;
                    RigaOfferta.CaloreSensibile = ArticoloSource.CaloreSensibile;
                    // Article properties replace the row's list only when the article has at least
                    // one. With a null or empty list, the row keeps the properties it already had.
                    if(ArticoloSource.Proprieta != null)
                       if (ArticoloSource.Proprieta.Count > 0)
                    {
                        List<ProprietaIstanzaRigaOfferta> lstprop = new List<ProprietaIstanzaRigaOfferta>();
                        // Each property becomes a new object. The property definition (Proprieta)
                        // is shared by reference, while scalar values are copied.
                        foreach (ProprietaIstanzaArticolo prop in ArticoloSource.Proprieta)
                        {
                            ProprietaIstanzaRigaOfferta newProp = new ProprietaIstanzaRigaOfferta();
                            newProp.Proprieta = prop.Proprieta;
                            newProp.DateValue = prop.DateValue;
                            newProp.DblValue = prop.DblValue;
                            newProp.IntValue = prop.IntValue;
                            newProp.ValueType = prop.ValueType;
                            // The string value is deep-copied into a new ValoreLocalizzato,
                            // including each description's Valore, so the row never shares a
                            // localized-text entity with the article.
                            if(prop.StrValue != null)
                            {
                                ValoreLocalizzato val = new ValoreLocalizzato();
                                val.DescrizioneBase = prop.StrValue.DescrizioneBase;
                                foreach (ValoreLocalizzatoDescrizione des in prop.StrValue.Descrizioni)
                                {
                                    val.Descrizioni.Add(new ValoreLocalizzatoDescrizione { Descrizione = des.Descrizione, Lingua = des.Lingua, Valore = des.Valore });
                                }

                                newProp.StrValue = val;
                            }
                            lstprop.Add(newProp);
                        }
                        RigaOfferta.Proprieta = lstprop;
                    }

                    // The row's connections are replaced by the article's, and only connections
                    // that pass IsAllacciamentoCopiabile are copied.
                    RigaOfferta.Allacciamenti = new List<AllacciamentoRigaOfferta>();
                    // Each copied connection becomes two row connections. For example, an article
                    // with 3 copiable connections gives the row 6 entries in 3 groups.
                    foreach (var all in ArticoloSource.Allacciamenti.Where(IsAllacciamentoCopiabile))
                    {
                        // Both items of the pair get this id, which ties the internal and external
                        // copies of one article connection together.
                        var Group = Guid.NewGuid(); //un GUID Generico che raggruppa tutti gli allacciamenti/Istanze realizzati da questo articolo


                        // The internal and external items differ only in InternoEsterno and their
                        // own Id. Both point back to this row.
                        AllacciamentoRigaOfferta InternalItem = new AllacciamentoRigaOfferta
                        {
                            Id = Guid.NewGuid(),
                            Allacciamento = all.Allacciamento,
                            InternoEsterno = InternoEsterno.Interno,
                            RigaOfferta = RigaOfferta,
                            IdGruppo = Group
                        };

                        AllacciamentoRigaOfferta ExternalItem = new AllacciamentoRigaOfferta
                        {
                            Id = Guid.NewGuid(),
                            Allacciamento = all.Allacciamento,
                            InternoEsterno = InternoEsterno.Esterno,
                            RigaOfferta = RigaOfferta,
                            IdGruppo = Group
                        };
                        // Only properties that actually hold a value are copied: a string type
                        // with a non-null StrValue, or a double, date or int type whose matching
                        // nullable value is set. For example, a TypeDouble property with DblValue
                        // null leaves IntProp and ExtProp null, so nothing is added for it.
                        all.Proprieta.ForEach(prop => {
                            ProprietaIstanzaAllacciamentoRigaOfferta IntProp = null;
                            ProprietaIstanzaAllacciamentoRigaOfferta ExtProp = null;
                            // The string branch builds separate objects for the internal and
                            // external side so the two connections never share a property or
                            // localized-value instance.
                            if (prop.ValueType == ValueTypes.TypeString && prop.StrValue != null)
                            {
                                IntProp = new ProprietaIstanzaAllacciamentoRigaOfferta
                                {
                                    Id = Guid.NewGuid(),
                                    AllacciamentoRigaOfferta = InternalItem,
                                    Proprieta = prop.Proprieta,
                                    DateValue = prop.DateValue,
                                    DblValue = prop.DblValue,
                                    IntValue = prop.IntValue,
                                    ValueType = prop.ValueType
                                };
                                ExtProp = new ProprietaIstanzaAllacciamentoRigaOfferta
                                {
                                    Id = Guid.NewGuid(),
                                    AllacciamentoRigaOfferta = ExternalItem,
                                    Proprieta = prop.Proprieta,
                                    DateValue = prop.DateValue,
                                    DblValue = prop.DblValue,
                                    IntValue = prop.IntValue,
                                    ValueType = prop.ValueType
                                };
                                ValoreLocalizzato IntValore = new ValoreLocalizzato
                                {
                                    DescrizioneBase = prop.StrValue.DescrizioneBase,
                                };
                                ValoreLocalizzato ExtValore = new ValoreLocalizzato
                                {
                                    DescrizioneBase = prop.StrValue.DescrizioneBase,
                                };
                                // Unlike the row-property copy above, only Descrizione and Lingua
                                // are carried over here; Valore is not. The Descrizioni lists are
                                // created on first use, so a string value with no descriptions
                                // keeps whatever Descrizioni the new ValoreLocalizzato was
                                // constructed with.
                                prop.StrValue.Descrizioni.ForEach(des =>
                                {
                                    if (IntValore.Descrizioni == null) IntValore.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                                    if (ExtValore.Descrizioni == null) ExtValore.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                                    IntValore.Descrizioni.Add(new ValoreLocalizzatoDescrizione { Descrizione = des.Descrizione, Lingua = des.Lingua });
                                    ExtValore.Descrizioni.Add(new ValoreLocalizzatoDescrizione { Descrizione = des.Descrizione, Lingua = des.Lingua });
                                });
                                IntProp.StrValue = IntValore;

                                ExtProp.StrValue = ExtValore;
                            }
                            else if ((prop.ValueType == ValueTypes.TypeDouble && prop.DblValue.HasValue) || (prop.ValueType == ValueTypes.TypeDate && prop.DateValue.HasValue) || (prop.ValueType == ValueTypes.TypeInt && prop.IntValue.HasValue))
                            {
                                IntProp = new ProprietaIstanzaAllacciamentoRigaOfferta
                                {
                                    Id = Guid.NewGuid(),
                                    AllacciamentoRigaOfferta = InternalItem,
                                    Proprieta = prop.Proprieta,
                                    DateValue = prop.DateValue,
                                    DblValue = prop.DblValue,
                                    IntValue = prop.IntValue,
                                    ValueType = prop.ValueType
                                };
                                ExtProp = new ProprietaIstanzaAllacciamentoRigaOfferta
                                {
                                    Id = Guid.NewGuid(),
                                    AllacciamentoRigaOfferta = ExternalItem,
                                    Proprieta = prop.Proprieta,
                                    DateValue = prop.DateValue,
                                    DblValue = prop.DblValue,
                                    IntValue = prop.IntValue,
                                    ValueType = prop.ValueType
                                };
                            }
                            // Once any property of the connection is visited, both items end up
                            // with a non-null Proprieta list, even if every property was skipped.
                            // A connection with no properties never enters this lambda.
                            if (InternalItem.Proprieta == null)
                            {
                                InternalItem.Proprieta = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
                            }
                            if (ExternalItem.Proprieta == null)
                            {
                                ExternalItem.Proprieta = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
                            }
                            if (IntProp != null)
                            {
                                InternalItem.Proprieta.Add(IntProp);
                            }
                            if (ExtProp != null)
                            {
                                ExternalItem.Proprieta.Add(ExtProp);
                            }
                        });
                        // Running this again on the same row gives the same internal/external pair
                        // for each connection, not a second one.
                        if (RigaOfferta.Allacciamenti == null) RigaOfferta.Allacciamenti = new List<AllacciamentoRigaOfferta>();
                        RigaOfferta.Allacciamenti.Add(InternalItem);
                        RigaOfferta.Allacciamenti.Add(ExternalItem);
                    }
                }
                // Reached after a successful copy. It writes the same VeryHigh entry under
                // "CopiaArticoloNellaRiga" as the not-found case.
                var LogWriter2 = new DataExchangeWriteLog
                {
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    ProcessName = "CopiaArticoloNellaRiga",
                    ErrorMessage = ""
                };
                LogWriter2.StartProcess();
            }
            catch (Exception ex)
            {
                var LogWriter2 = new DataExchangeWriteLog
                {
                    ErrorID = 3179,
                    ErrorMessage = ex.Message
                };
                LogWriter2.StartProcess();
            }
        }
    }
}
