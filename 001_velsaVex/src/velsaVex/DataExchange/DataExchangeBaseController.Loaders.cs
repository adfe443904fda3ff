/*
 * Loads reference data from an IQuoteContext into the shared CurrentExchange lists, and supplies
 * parsers for text values. Each loader reads rows with Entity Framework, eagerly loading related
 * entities, and appends them to the matching CurrentExchange list. Child loaders are called once
 * per parent row, and any failure becomes a false return rather than an exception. Rows added
 * before a failure stay in the lists. The parse helpers return zero for blank or malformed text
 * and log only the malformed case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using velsaVex.Models;
using System.IO.Compression;
using System.Globalization;
using velsaVex.DAL;
using System.Transactions;
using System.Data.Entity;
using iQuoteResources;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        #region Allacciamento

        /// <summary>
        /// For each connection row, its descriptions and symbols are appended before the row
        /// itself. A child loader that returns false is turned into an exception only so it reaches
        /// the catch, which returns false. Rows from earlier iterations stay in the lists.
        /// </summary>
        internal bool LoadAllacciamenti(IQuoteContext context)
        {
            try
            {
                // ToList reads every row before the loop starts issuing child queries on the same
                // context.
                foreach (var allacciamentoDB in context.Allacciamenti
                    .Include(p => p.Type).ToList())
                {
                    if (!LoadAllacciamentoDescrizioni(allacciamentoDB.Id, context))
                        throw new Exception(string.Format(iQuoteResources.Resources.Txt_LoadAllacciamentoDescrizioni, allacciamentoDB.Id));

                    if (!LoadAllacciamentoSimboli(allacciamentoDB.Id, context))
                        throw new Exception(string.Format(iQuoteResources.Resources.Txt_LoadAllacciamentoDescrizioni, allacciamentoDB.Id));

                    CurrentExchange.Allacciamento.Lista.Add(allacciamentoDB);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private bool LoadAllacciamentoDescrizioni(Guid? allacciamentoId, IQuoteContext context)
        {
            // A null id has no child rows to match, so it counts as success with nothing added.
            if (!allacciamentoId.HasValue)
                return true;

            try
            {
                // Only descriptions whose RifId points at this connection are taken. The RifId !=
                // null test keeps rows with no reference out of the id comparison.
                foreach (var descrizioni in context.AllacciamentiDescrizione.Include(p => p.RifLanguage)
                                                                            .Include(p => p.RifId)
                                                                            .Where(p => p.RifId != null && p.RifId.Id == allacciamentoId).ToList())
                {
                    CurrentExchange.AllacciamentoDescrizione.Lista.Add(descrizioni);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private bool LoadAllacciamentoSimboli(Guid? allacciamentoId, IQuoteContext context)
        {
            if (!allacciamentoId.HasValue)
                return true;

            try
            {
                // Symbols are matched to the connection in the same way as descriptions.
                foreach (var allacciamentoSimbolo in context.AllacciamentiSimbolo.Include(p => p.RifId)
                                                                                 .Where(p => p.RifId != null && p.RifId.Id == allacciamentoId).ToList())
                {
                    CurrentExchange.AllacciamentoSimbolo.Lista.Add(allacciamentoSimbolo);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Info

        /// <summary>
        /// Only global entries, with neither Tenant nor Workgroup set, are exported. They are added
        /// to the list before their localized descriptions are loaded, so a failing description
        /// still leaves every entry in the list.
        /// </summary>
        private bool LoadInformazioni(IQuoteContext context)
        {
            try
            {
                var informazioniDB = context.Informazioni.Include(p => p.Parent)
                                                       .Include(p => p.Descrizione)
                                                       .Where(info => info.Tenant == null && info.Workgroup == null).ToList();

                CurrentExchange.Informazione.Lista.AddRange(informazioniDB);

                foreach (var informazione in informazioniDB)
                {
                    // If Descrizione is null, this member access throws and the catch turns it
                    // into false.
                    if (!LoadValoriLocalizzati(informazione.Descrizione.Id, context))
                        throw new Exception(string.Format(Resources.Txt_LoadValoreLocalizzato, informazione.Descrizione.Id));
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private bool LoadValoriLocalizzati(Guid valoreLocalizzatoId, IQuoteContext context)
        {
            try
            {
                // The rows matching the id are added first. Their translations are then loaded
                // through ImportValoreLocalizzatoDescrizione, and a false result from that call
                // makes this method return false.
                var valoriLocalizzatoDB = context.ValoriLocalizzati.Where(p => p.Id == valoreLocalizzatoId).ToList();

                CurrentExchange.ValoreLocalizzato.Lista.AddRange(valoriLocalizzatoDB);

                foreach (var valoreLocalizzato in valoriLocalizzatoDB)
                {
                    if (!ImportValoreLocalizzatoDescrizione(valoreLocalizzato.Id, context))
                        throw new Exception(string.Format(Resources.Txt_LoadValoreLocalizzatoTraduzioni, valoreLocalizzato.Id));
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region SweepProfile

        private bool LoadSweepProfiles(IQuoteContext context)
        {
            try
            {
                // All profiles are read once and split in memory into three groups, added in this
                // order: tenant-only, workgroup, then generic.
                var sweepProfilesDB = context.SweepProfiles.ToList();
                var sweepProfilesTenant = sweepProfilesDB.Where(p => p.Tenant != null && p.Workgroup == null).ToList();

                CurrentExchange.SweepProfile.Lista.AddRange(sweepProfilesTenant);

                var sweepProfilesWorkgroup = sweepProfilesDB.Where(p => p.Workgroup != null).ToList();
                var workgroupIds = sweepProfilesWorkgroup.Select(p => p.Id).ToList();

                CurrentExchange.SweepProfile.Lista.AddRange(sweepProfilesWorkgroup);

                var sweepProfilesGeneriche = sweepProfilesDB.Where(p => ((p.Tenant == null) && (p.Workgroup == null))).ToList();

                // A generic profile is dropped when its Id matches the Id of any workgroup
                // profile.
                sweepProfilesGeneriche.RemoveAll(p => workgroupIds.Contains(p.Id));

                CurrentExchange.SweepProfile.Lista.AddRange(sweepProfilesGeneriche);

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Creates a new localized value with a fresh Guid and registers it in the exchange. A
        /// 75-character default keeps only its first 60 characters. A null default throws on
        /// Length.
        /// </summary>
        internal ValoreLocalizzato CreateValoreLocalizzato(string defaultValue)
        {
            defaultValue = defaultValue.Length > 60 ? defaultValue.Substring(0, 60) : defaultValue;

            var newValoreLocalizzato = new ValoreLocalizzato()
            {
                DescrizioneBase = defaultValue,
                Id = Guid.NewGuid()
            };

            CurrentExchange.ValoreLocalizzato.Lista.Add(newValoreLocalizzato);

            return newValoreLocalizzato;
        }

        internal double ParseDouble(string value)
        {
            // Blank or whitespace input returns 0 without writing a log entry.
            if (String.IsNullOrWhiteSpace(value))
                return 0;

            double result = 0;

            try
            {
                // Commas become dots before an invariant parse, so "1,5" gives 1.5. "1.234,5"
                // becomes "1.234.5", which fails, is logged and yields 0.
                result = Double.Parse(value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (Exception err)
            {

                DataExchangeWriteLog data = new DataExchangeWriteLog()
                {
                    ProcessName = "GetValueFromCsvDouble",
                    ErrorMessage = String.Format("Errore di conversione su stringa '{0}', errore : '{1}'", value, err.Message)
                };

                data.WriteLogEntry();

                result = 0;

            }

            return result;
        }

        internal byte ParseByte(string value)
        {
            if (String.IsNullOrWhiteSpace(value))
                return 0;

            byte result = 0;

            try
            {
                // Out-of-range text such as "256" or "-1" makes the byte parse throw, so the value
                // is logged and 0 is returned.
                result = byte.Parse(value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (Exception err)
            {
                DataExchangeWriteLog data = new DataExchangeWriteLog()
                {
                    ProcessName = "GetValueFromCsvByte",
                    ErrorMessage = String.Format("Errore di conversione su stringa '{0}', errore : '{1}'", value, err.Message)
                };

                data.WriteLogEntry();

                result = 0;
            }

            return result;
        }


        internal int ParseInt(string value)
        {
            if (String.IsNullOrWhiteSpace(value))
                return 0;

            int result = 0;

            try
            {
                // No comma replacement happens here, so "1,5" fails and yields 0. "1.0" also
                // fails, because the default integer style allows no decimal point.
                result = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (Exception err)
            {
                DataExchangeWriteLog data = new DataExchangeWriteLog()
                {
                    ProcessName = "GetValueFromCsvInt",
                    ErrorMessage = String.Format("Errore di conversione su stringa '{0}', errore : '{1}'", value, err.Message)
                };

                data.WriteLogEntry();

                result = 0;
            }

            return result;
        }
    }
}
