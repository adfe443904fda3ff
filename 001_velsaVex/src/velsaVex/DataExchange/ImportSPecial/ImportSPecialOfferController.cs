/*
 * Imports an offer from an uploaded SQLite package into a tenant database, and lists the package's
 * sale terms so a caller can choose how each one is mapped. SPecialOfferImport gets the workgroup
 * and user from session headers and extracts the package into a temp folder. It loads every table
 * into a DataSet and hands that to saveOffer, which fills a newly created offer and saves it once.
 * GetListSaleTerms moves the raw db3 file into the same temp folder and returns id, label and user
 * for each sale term. The same table and label column later reach
 * offert_InserisciListiniByListiniEsterni through the Associazioni list.
 */
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.IO;
using System.Linq;
using System.Web.Http;
using velsaVex.Controllers;
using velsaVex.Helper;

namespace velsaVex.DataExchange.ImportSPecial
{
    /// <summary>
    /// Web API controller on DataExchangeBaseController. The two public actions are its entry
    /// points. isPlainFileName serves both actions, and every other private helper is reached only
    /// through saveOffer.
    /// </summary>
    public class ImportSPecialOfferController : DataExchangeBaseController
    {
        /// <summary>
        /// POST action. Associazioni carries tab-separated "type&lt;TAB&gt;id" strings that pick
        /// sale terms from the package. The result is Ok(true) on success, BadRequest for a file
        /// name with path parts, NotFound when the workgroup or user is missing, and
        /// InternalServerError carrying the exception in every other failure.
        /// </summary>
        [HttpPost]
        [Route("api/ImportSPecialOffer/SPecialOfferImport/{FileName}/{CodiceAgenzia}")]
        public IHttpActionResult SPecialOfferImport(string FileName, string CodiceAgenzia, [FromBody] List<string> Associazioni)
        {
            // Declared outside the try so the finally block can delete the extracted file. It
            // stays empty when the method returns before extraction. File.Delete then throws on
            // the empty string, and that error is only logged with id 5554.
            string TempDextractPath = "";
            try
            {
                // Stops any name that would point outside the package folder under LibPath before
                // a path is built from it.
                if (!isPlainFileName(FileName))
                {
                    return BadRequest();
                }
                // Stored on the inherited exchangeMappings field. The lookups below read the
                // headers again into a local dictionary.
                exchangeMappings = DataExchangeBaseController.GetSessionHeaders();
                // After translation, CodiceAgenzia is used only as the agency code passed to
                // CreateOffer inside saveOffer.
                CodiceAgenzia = TranslateSpecialValues(CodiceAgenzia, true);
                LoginUser loginUser = null;
                Workgroup workgroup = null;
                string agenziaQuote = null;
                // This context only validates the caller and is disposed before the import begins.
                // saveOffer therefore uses only the Id values of loginUser and workgroup, and
                // re-reads the user in its own context.
                using (var db = new IQuoteContext(false, 300, IQuoteContext.TENANTIQUOTENAME, null))
                {
                    var values = DataExchangeBaseController.GetSessionHeaders();
                    string agenziaQuoteCode = values[ResourceStrings.StringTable.GetParameterName(25028)];
                    string workgroupName = values[ResourceStrings.StringTable.GetParameterName(26334)];
                    // agenziaQuote has two roles. Here it must equal the workgroup's
                    // Tenant.Descrizione. In saveOffer it names the tenant for the offer
                    // controller, the import context and the attachment copies.
                    agenziaQuote = values[ResourceStrings.StringTable.GetParameterName(945647)];
                    // The tenant description must match exactly, while the workgroup name is
                    // compared ignoring case. If several workgroups match, the first one found is
                    // used.
                    var foundWorkgroup = db.Workgroups.FirstOrDefault(w => w.Tenant.Descrizione == agenziaQuote && w.Descrizione.Equals(workgroupName, StringComparison.OrdinalIgnoreCase));
                    if (foundWorkgroup == null)
                    {
                        return NotFound();
                    }
                    // The user is matched by login name, ignoring case, and users whose Status is
                    // Cancellato are excluded. If either lookup fails, the action returns NotFound
                    // before any file is touched.
                    loginUser = db.LoginUsers.Where(u => u.LogName.Equals(agenziaQuoteCode, StringComparison.OrdinalIgnoreCase)
                                                         && (int?)u.Status != (int?)Stato.Cancellato).FirstOrDefault();
                    if (loginUser == null)
                    {
                        return NotFound();
                    }
                    workgroup = foundWorkgroup;
                }

                // The package is a fixed subfolder of IQuoteContext.LibPath plus FileName and a
                // fixed extension. It is extracted into a per-file folder under the system temp
                // path. TempDextractPath receives the path that ZipUtils.ExtractFirstMatchingPath
                // returns, and the finally block deletes that file and its parent folder.
                string SPecialOfferSQLitePath = Path.Combine(IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(990523), FileName + ResourceStrings.StringTable.GetParameterName(948300));
                //'Extract Path
                string extractFolder = Path.Combine(Path.GetTempPath(), ResourceStrings.StringTable.GetParameterName(1040893), FileName);
                //'path of db3
                TempDextractPath = ZipUtils.ExtractFirstMatchingPath(SPecialOfferSQLitePath, extractFolder);
                //'Load the file and save the data
                using (iQuoteSQLiteManager.iQuoteSQLiteManager manager = new iQuoteSQLiteManager.iQuoteSQLiteManager())
                {
                    string errore;
                    // LoadAllTables reports failure through the out string instead of throwing.
                    // Any non-empty text is turned into an exception so the catch below logs it
                    // and returns a 500.
                    DataSet dataSet = manager.LoadAllTables(TempDextractPath, out errore);
                    if (!string.IsNullOrEmpty(errore))
                    {
                        throw new Exception(errore);
                    }
                    // extractFolder is passed so saveOffer can attach the other files extracted
                    // with the db3. saveOffer logs and rethrows its own errors, so they reach the
                    // catch here as well.
                    saveOffer(dataSet, loginUser, workgroup, CodiceAgenzia, Associazioni, extractFolder, agenziaQuote);
                }

                return Ok(true);
            }
            catch (Exception ex)
            {
                // Logged with error id 5553. The same exception is then returned in the
                // InternalServerError response body.
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1040924),
                    ErrorID = 5553,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();

                return InternalServerError(ex);
            }
            finally
            {
                //cleanup stuff...
                try
                {
                    // Forcing a collection and waiting for finalizers releases file handles still
                    // held by objects that are not yet finalized, so the deletes can succeed.
                    // Directory.Delete is non-recursive and throws if files remain in the folder.
                    // Any cleanup failure is logged with id 5554 and never changes the response
                    // already chosen.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    //'Delete source file
                    File.Delete(TempDextractPath);
                    //'Delete source folder
                    Directory.Delete(Path.GetDirectoryName(TempDextractPath));
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog
                    {
                        ProcessName = ResourceStrings.StringTable.GetParameterName(1040924),
                        ErrorID = 5554,
                        ErrorMessage = ex.Message
                    };
                    log.WriteLogEntry();
                }
            }
        }

        /// <summary>
        /// GET action that returns one string[3] per sale term: the term id as text, its label, and
        /// one field from the first row of the offer user table. It returns null for an invalid
        /// name or any error. The db3 is moved out of LibPath rather than copied, and the finally
        /// block deletes the moved file, so the source does not survive this call.
        /// </summary>
        [Route("api/ImportSPecialOffer/GetListSaleTerms/{FileName}")]
        [HttpGet]
        public List<string[]> GetListSaleTerms(string FileName)
        {
            // Both start empty for the finally block. When the name is rejected they are still
            // empty, the cleanup there throws, and that is logged with id 5560.
            string TempTransmissionPath = "";
            string SourcePath = "";
            try
            {
                if (!isPlainFileName(FileName))
                {
                    return null;
                }
                //'path of db3
                string db3Path = Path.Combine(IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(990523), FileName + ResourceStrings.StringTable.GetParameterName(1040961));
                //'SourcePath
                SourcePath = Path.Combine(Path.GetTempPath(), ResourceStrings.StringTable.GetParameterName(1040893), FileName);
                // The temp file keeps its name inside a folder named after FileName under the temp
                // path. This is the same folder SPecialOfferImport extracts into, because both
                // build it from the same parts.
                TempTransmissionPath = Path.Combine(SourcePath, FileName + ResourceStrings.StringTable.GetParameterName(1040961));
                //'create SourcePath
                if (!Directory.Exists(SourcePath))
                {
                    Directory.CreateDirectory(SourcePath);
                }

                // File.Move throws when the destination already exists, so a leftover file from an
                // earlier call is removed first.
                if (File.Exists(TempTransmissionPath))
                {
                    File.Delete(TempTransmissionPath);
                }
                // If db3Path does not exist, Move throws. The catch logs it and the caller
                // receives null.
                File.Move(db3Path, TempTransmissionPath);

                //'list to return
                List<string[]> listaTerminiEsaminare = new List<string[]>();
                using (var manager = new iQuoteSQLiteManager.iQuoteSQLiteManager())
                {
                    string errore;
                    // As in the import action, a non-empty error text from the loader becomes an
                    // exception, which is logged with id 5559 and makes the method return null.
                    DataSet db3DataSet = manager.LoadAllTables(TempTransmissionPath, out errore);
                    if (!string.IsNullOrEmpty(errore))
                    {
                        throw new Exception(errore);
                    }

                    // The first table is the one saveOffer hands to
                    // offert_InserisciListiniByListiniEsterni, and the label column read below is
                    // the one that helper reads as the term label.
                    DataTable terms = db3DataSet.Tables[ResourceStrings.StringTable.GetParameterName(1040972)];
                    DataTable offerUser = db3DataSet.Tables[ResourceStrings.StringTable.GetParameterName(1040999)];
                    // Only the first user row is read. An empty table throws here, so the method
                    // returns null instead of a list.
                    DataRow user = offerUser.Rows[0];
                    foreach (DataRow row in terms.Rows)
                    {
                        // Field<long> requires an integer id. A null or differently typed id
                        // throws, which aborts the whole list rather than skipping the row.
                        string[] offerRow = new string[]
                        {
                            row.Field<long>(ResourceStrings.StringTable.GetParameterName(917953)).ToString(), row.Field<string>(ResourceStrings.StringTable.GetParameterName(1041032)),
                            user.Field<string>(ResourceStrings.StringTable.GetParameterName(1041071))
                        };

                        listaTerminiEsaminare.Add(offerRow);
                    }

                    // The tables are disposed only after every value has been copied into plain
                    // strings, so the returned list does not depend on them.
                    offerUser.Dispose();
                    offerUser = null;
                    terms.Dispose();
                    terms = null;
                }


                //'return
                return listaTerminiEsaminare;
            }
            catch (Exception ex)
            {
                // Logged with id 5559. Callers get null, the same value an invalid file name
                // produces.
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1041096),
                    ErrorID = 5559,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();

                return null;
            }
            finally
            {
                try
                {
                    // Same cleanup as the import action: collect, delete the moved file, then
                    // remove the now-empty folder. Failures are logged with id 5560 and do not
                    // affect the returned value.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    //'Delete source file
                    File.Delete(TempTransmissionPath);
                    //'Delete source folder
                    Directory.Delete(SourcePath);
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog
                    {
                        ProcessName = ResourceStrings.StringTable.GetParameterName(1041096),
                        ErrorID = 5560,
                        ErrorMessage = ex.Message
                    };
                    log.WriteLogEntry();
                }
            }
        }
        //#Region "Private Functions"

        private static bool isPlainFileName(string name)
        {
            // True only for a non-empty name with no directory part that is not "." or "..".
            // Example: "offer1" gives true. For "sub/offer1", GetFileName returns "offer1", which
            // differs from the input, so the result is false.
            return !string.IsNullOrEmpty(name) && name == Path.GetFileName(name) && name != "." && name != "..";
        }

        //'Save offer from SQLite data
        private void saveOffer(DataSet ds, LoginUser loggedUser, Workgroup workgroup, string codiceAgenzia, List<string> Associazioni, string folderPath, string agenziaQuote)
        {
            // Creates the offer through OffertaTestataController, re-reads it in a context on the
            // agenziaQuote tenant, and fills it in a fixed order. The order is: header and
            // customer, sale terms, price lists, currency rates, extra costs, grouped costs, rows
            // with connections, parent links, ordering, then attachments. Price lists must be
            // built before rates and rows, because both read offer.Listini. Changes are written by
            // the single SaveChanges at the end, and errors are logged and rethrown.
            try
            {
                //'Create offer
                OffertaTestata offer = new OffertaTestataController(agenziaQuote).CreateOffer(loggedUser.Id, codiceAgenzia, null, false, false, false, null, workgroup.Id, true, null, null);
                using (IQuoteContext imp = new IQuoteContext(false, 300, agenziaQuote, null))
                {
                    if (offer != null)
                    {
                        // Re-reads the new offer inside imp, with its customer and address
                        // included, so edits to those three objects are tracked by this context.
                        // The instance CreateOffer returned is replaced.
                        offer = imp.OfferteTestata.Include(x => x.AnaCliente).Include(x => x.AnaClienteIndirizzo).FirstOrDefault(x => x.Id == offer.Id);

                        //'Get offer data
                        DataTable offertaTable = ds.Tables[ResourceStrings.StringTable.GetParameterName(1040999)];
                        // Only the first row of the offer table feeds the header. Any further rows
                        // are ignored.
                        DataRow offerRecord = offertaTable.Rows[0];

                        string offerName = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(24137));

                        // Descrizione comes from the DataSet's own name, not from a column of the
                        // offer table.
                        offer.Descrizione = ds.DataSetName;
                        // Despite the variable name, this value sets VisibilitaDecimali. A null
                        // column leaves the value the created offer already had.
                        var arrotondaDecimali = offerRecord.Field<object>(ResourceStrings.StringTable.GetParameterName(1041129));
                        if (arrotondaDecimali != null)
                        {
                            offer.VisibilitaDecimali = Convert.ToByte(arrotondaDecimali);
                        }

                        // Keeps the rounding step consistent with the visible decimals. With 0
                        // decimals, a normalized rounding below 1 becomes 1. With 1 decimal,
                        // anything below 0.1 becomes 0.1. Example: VisibilitaDecimali 1 and
                        // normalized rounding 0.01 gives ArrotondaDecimali 0.1. Other decimal
                        // counts are left unchanged.
                        if (offer.VisibilitaDecimali == 0 && offer.ArrotondaDecimaliNormalized < 1)
                        {
                            offer.ArrotondaDecimali = 1;
                        }
                        else if (offer.VisibilitaDecimali == 1)
                        {
                            if (offer.ArrotondaDecimaliNormalized < 0.1)
                                offer.ArrotondaDecimali = 0.1;
                        }

                        var aliquotaIva = offerRecord.Field<object>(ResourceStrings.StringTable.GetParameterName(1041154));
                        offer.AliquotaIva = Convert.ToDouble(aliquotaIva);

                        // Field<DateTime> cannot return null, so a DBNull date throws and aborts
                        // the import. A year of 1800 acts as the "no date" marker in the source
                        // and is cleared to null.
                        offer.DataLimite = offerRecord.Field<DateTime>(ResourceStrings.StringTable.GetParameterName(1041163));

                        if (offer.DataLimite.Value.Year == 1800)
                        {
                            offer.DataLimite = null;
                        }

                        // Both default texts are copied as stored, and a null column gives null.
                        offer.DefCommerciale = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(6482));
                        offer.DefOperatore = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1041192));

                        // The opening and closing texts each wrap one column value between the
                        // same two fixed strings.
                        string offerNames = ResourceStrings.StringTable.GetParameterName(1041209) + offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(16803)) + ResourceStrings.StringTable.GetParameterName(1042795);
                        string closeName = ResourceStrings.StringTable.GetParameterName(1041209) + offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(6431)) + ResourceStrings.StringTable.GetParameterName(1042795);

                        offer.TestoApertura = offerNames;
                        offer.TestoChiusura = closeName;

                        // Oggetto takes the value read into offerName at the start of this block.
                        offer.Oggetto = offerName;

                        var importo = offerRecord.Field<object>(ResourceStrings.StringTable.GetParameterName(1042818));
                        offer.Importo = Convert.ToDouble(importo);

                        var importoListino = offerRecord.Field<object>(ResourceStrings.StringTable.GetParameterName(1042839));
                        offer.ImportoListino = Convert.ToDouble(importoListino);

                        var importoCosto = offerRecord.Field<object>(ResourceStrings.StringTable.GetParameterName(24227));
                        offer.ImportoCosto = Convert.ToDouble(importoCosto);

                        // These writes go to the customer record loaded with the offer above, so
                        // the import overwrites that customer's stored details.
                        offer.AnaCliente.Ragionesociale = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1042858));
                        offer.AnaCliente.Annotazioni = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1042887));
                        offer.AnaCliente.Codicefiscale = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(10134));
                        offer.AnaCliente.Partitaiva = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1042916));
                        offer.AnaCliente.Telefax = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1042935));
                        offer.AnaCliente.Telefono = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1042954));
                        offer.AnaCliente.Website = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(26110));
                        offer.AnaCliente.Email = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1042977));

                        // Address fields are written the same way on the address loaded with the
                        // offer.
                        offer.AnaClienteIndirizzo.Nominativo = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(18830));
                        offer.AnaClienteIndirizzo.Indirizzo = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(4639));
                        offer.AnaClienteIndirizzo.Cap = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1042988));
                        offer.AnaClienteIndirizzo.Localita = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(6208));
                        offer.AnaClienteIndirizzo.Provincia = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(18522));

                        string nazione = offerRecord.Field<string>(ResourceStrings.StringTable.GetParameterName(1043003));
                        Country nazioneTrovata = null;

                        // A null or empty country leaves RifCountry null. Otherwise the code is
                        // translated through SalesForceDataExchangeController.countryConversion to
                        // an ISO3166 value and matched against Countries. No matching country also
                        // gives null.
                        if (!string.IsNullOrEmpty(nazione))
                        {
                            var newISO3166 = SalesForceDataExchangeController.countryConversion[nazione];
                            nazioneTrovata = imp.Countries.FirstOrDefault(c => c.ISO3166 == newISO3166);
                        }

                        offer.AnaClienteIndirizzo.RifCountry = nazioneTrovata;

                        // Disposed once read. Later steps read only the header fields copied from
                        // it.
                        offertaTable.Dispose();
                        offertaTable = null;

                        //'Sale terms
                        DataTable offerTerms = ds.Tables[ResourceStrings.StringTable.GetParameterName(1040972)];
                        // Runs before the price lists are built and writes only text fields of the
                        // header. It logs its own errors without rethrowing, so a malformed
                        // Associazioni entry never stops the import.
                        offert_InserisciListiniByListiniEsterni(offer, Associazioni, offerTerms);
                        offerTerms.Dispose();
                        offerTerms = null;

                        //'OfferPricelist
                        var workgroupTenantListino = imp.WorkgroupsTenantListini.Include(x => x.Workgroup).Include(x => x.TenantListino.Listino.RifIdBrand).Include(x => x.TenantListino.Listino.Valuta).Where(x => x.Workgroup.Id == workgroup.Id).ToList();

                        //'OfferInformation
                        DataTable offerInformation = ds.Tables[ResourceStrings.StringTable.GetParameterName(1043028)];
                        // workgroupTenantListino holds every price list linked to the workgroup,
                        // with brand and currency included. The currency include is what the rate
                        // step reads later. preferenzeUtenti is the value of the first preference
                        // with this key for any user, and only whether it is empty matters below.
                        string preferenzaChiave = ResourceStrings.StringTable.GetParameterName(950722);
                        var preferenzeUtenti = imp.PreferenzeUtenti.FirstOrDefault(x => x.Chiave.Equals(preferenzaChiave, StringComparison.OrdinalIgnoreCase))?.Valore;

                        // Each info row yields at most one ListinoOfferta, combining one selling
                        // list and one cost list of a single brand.
                        foreach (DataRow offerInformationRow in offerInformation.Rows)
                        {
                            // Keeps only the lists whose brand description matches the row's brand
                            // column, ignoring case.
                            List<WorkgroupTenantListino> filteredWorkgroupTenantListino = workgroupTenantListino.Where(x => x.TenantListino.Listino.RifIdBrand.Descrizione.Equals(offerInformationRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1236805)), StringComparison.OrdinalIgnoreCase)).ToList();

                            // The selling list must be of type Prezzo and the cost list of type
                            // Costo, each matched by name ignoring case. Either one is null when
                            // no list qualifies.
                            Listino listino = filteredWorkgroupTenantListino.FirstOrDefault(x => x.TenantListino.Listino.TipoListino == Models.TipoListino.Prezzo && x.TenantListino.Listino.Descrizione.Equals(offerInformationRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1236850)), StringComparison.OrdinalIgnoreCase))?.TenantListino?.Listino;

                            Listino CostListino = filteredWorkgroupTenantListino.FirstOrDefault(x => x.TenantListino.Listino.TipoListino == Models.TipoListino.Costo && x.TenantListino.Listino.Descrizione.Equals(offerInformationRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1236887)), StringComparison.OrdinalIgnoreCase))?.TenantListino?.Listino;

                            ListinoOfferta offerPriceList = new ListinoOfferta();
                            // These type checks repeat the filters above. In effect they only
                            // guard against a null list.
                            if (listino != null && listino.TipoListino == Models.TipoListino.Prezzo)
                            {
                                offerPriceList.Listino = listino;
                            }

                            if (CostListino != null && CostListino.TipoListino == Models.TipoListino.Costo)
                            {
                                offerPriceList.ListinoCosto = CostListino;
                            }

                            // With no preference value, every entry uses SellPricelist_Standard.
                            // Otherwise the pair of source codes chooses: (2,1) gives
                            // SellPricelist_Standard, (2,6) gives CostPricelist_Inverse, (3,1)
                            // gives CostPricelist_Standard. Any other pair, such as (3,6), leaves
                            // CalcType as the new ListinoOfferta had it.
                            if (string.IsNullOrEmpty(preferenzeUtenti))
                            {
                                offerPriceList.CalcType = Enums.CalculationType.SellPricelist_Standard;
                            }
                            else
                            {
                                // Convert.ToInt32 turns a null column into 0, which matches none
                                // of the pairs below.
                                int listinoId = Convert.ToInt32(offerInformationRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043065)));
                                int listinoCId = Convert.ToInt32(offerInformationRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043080)));

                                if (listinoId == 2 && listinoCId == 1)
                                {
                                    offerPriceList.CalcType = Enums.CalculationType.SellPricelist_Standard;
                                }
                                else if (listinoId == 2 && listinoCId == 6)
                                {
                                    offerPriceList.CalcType = Enums.CalculationType.CostPricelist_Inverse;
                                }
                                else if (listinoId == 3 && listinoCId == 1)
                                {
                                    offerPriceList.CalcType = Enums.CalculationType.CostPricelist_Standard;
                                }
                            }

                            object value = offerInformationRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043095));
                            // The three discounts and three markups are copied as stored. Null
                            // columns import as 0.
                            offerPriceList.Sconto1 = Convert.ToDouble(value);

                            value = offerInformationRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043114));
                            offerPriceList.Sconto2 = Convert.ToDouble(value);

                            value = offerInformationRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043133));
                            offerPriceList.Sconto3 = Convert.ToDouble(value);

                            value = offerInformationRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043152));
                            offerPriceList.Maggiorazione1 = Convert.ToDouble(value);

                            value = offerInformationRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043169));
                            offerPriceList.Maggiorazione2 = Convert.ToDouble(value);

                            value = offerInformationRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043186));
                            offerPriceList.Maggiorazione3 = Convert.ToDouble(value);

                            // An entry is kept only if at least one list was found; otherwise it
                            // is dropped with its discounts. It is added to both the context set
                            // and offer.Listini, and offer.Listini is what the rate and row steps
                            // iterate.
                            if (offerPriceList.ListinoCosto != null || offerPriceList.Listino != null)
                            {
                                offerPriceList.Offerta = offer;
                                imp.ListiniOfferte.Add(offerPriceList);

                                if (offer.Listini == null) offer.Listini = new List<ListinoOfferta>();
                                offer.Listini.Add(offerPriceList);
                            }
                        }

                        offerInformation.Dispose();
                        offerInformation = null;

                        //'Get Listino Valuta
                        DataTable valuteListiniDt = ds.Tables[ResourceStrings.StringTable.GetParameterName(1043203)];

                        // An empty currency table skips the rate step, and offer.Valuta keeps the
                        // value the created offer had.
                        if (valuteListiniDt.Rows.Count > 0)
                        {
                            // The first row matching a fixed filter is taken as the offer's
                            // default currency. Indexing [0] throws when no row matches, which
                            // aborts the whole import.
                            DataRow currencyRow = valuteListiniDt.Select(ResourceStrings.StringTable.GetParameterName(1043232))[0];
                            // The source code is translated by valutaToIQuote and matched against
                            // Valute ignoring case. No match leaves offer.Valuta null, and then
                            // every list counts as being in a different currency.
                            var cambioDefaultSigla = valutaToIQuote(currencyRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1043259)));
                            offer.Valuta = imp.Valute.FirstOrDefault(c => c.Sigla.Equals(cambioDefaultSigla, StringComparison.OrdinalIgnoreCase));

                            if (offer.Listini != null)
                            {
                                foreach (var listinoOfferta in offer.Listini)
                                {
                                    // For a selling list in another currency, the rate is the
                                    // default currency's rate divided by the list currency's rate.
                                    // The list currency is found by translating its code back with
                                    // valutaFromIQuote. Example: default rate 1.0 and list
                                    // currency rate 0.8 give CambioValutaListino 1.25. A currency
                                    // with no rate row throws.
                                    if (listinoOfferta.Listino != null && listinoOfferta.Listino.Valuta.Id != offer.Valuta?.Id)
                                    {
                                        string testSigla = valutaFromIQuote(listinoOfferta.Listino.Valuta.Sigla);
                                        var cambioSiglaDefault = valuteListiniDt.Select(string.Format(ResourceStrings.StringTable.GetParameterName(1043284), testSigla))[0]
                                            .Field<double>(ResourceStrings.StringTable.GetParameterName(1043325));
                                        listinoOfferta.CambioValutaListino =
                                            currencyRow.Field<double>(ResourceStrings.StringTable.GetParameterName(1043325)) / cambioSiglaDefault;
                                    }

                                    // Same calculation for the cost list, stored in
                                    // CambioValutaListinoCosto. The selling and cost lists of one
                                    // entry may each get a rate, or neither.
                                    if (listinoOfferta.ListinoCosto != null && listinoOfferta.ListinoCosto.Valuta.Id != offer.Valuta?.Id)
                                    {
                                        string testSigla = valutaFromIQuote(listinoOfferta.ListinoCosto.Valuta.Sigla);
                                        var cambioSiglaDefault = valuteListiniDt.Select(string.Format(ResourceStrings.StringTable.GetParameterName(1043284), testSigla))[0]
                                            .Field<double>(ResourceStrings.StringTable.GetParameterName(1043325));
                                        listinoOfferta.CambioValutaListinoCosto =
                                            currencyRow.Field<double>(ResourceStrings.StringTable.GetParameterName(1043325)) / cambioSiglaDefault;
                                    }
                                }
                            }

                        }
                        valuteListiniDt.Dispose();
                        valuteListiniDt = null;

                        //'OfferCosts
                        DataTable offerCosts = ds.Tables[ResourceStrings.StringTable.GetParameterName(1043348)];
                        // Each source cost becomes a CostoAggiuntivo unless both its cost and sale
                        // values are 0. Null columns count as 0, so a row with both values null is
                        // dropped too.
                        foreach (DataRow row in offerCosts.Rows)
                        {
                            var cost = new CostoAggiuntivo()
                            {
                                Descrizione = row.Field<string>(ResourceStrings.StringTable.GetParameterName(1043393)),
                                Costo = Convert.ToDouble(row.Field<object>(ResourceStrings.StringTable.GetParameterName(1043430))),
                                Vendita = Convert.ToDouble(row.Field<object>(ResourceStrings.StringTable.GetParameterName(1043449))),
                                Offerta = offer
                            };

                            if ((cost.Costo ?? 0) == 0 && (cost.Vendita ?? 0) == 0) cost = null;

                            if (cost != null)
                            {
                                if (offer.CostiAggiuntivi == null) offer.CostiAggiuntivi = new List<CostoAggiuntivo>();
                                offer.CostiAggiuntivi.Add(cost);
                            }
                        }

                        offerCosts.Dispose();
                        offerCosts = null;

                        //'OfferRow
                        DataTable offerRows = ds.Tables[ResourceStrings.StringTable.GetParameterName(1043468)];
                        DataTable offerAllac = ds.Tables[ResourceStrings.StringTable.GetParameterName(1043493)];


                        List<OffertaRiga> righeOfferte = new List<OffertaRiga>();
                        // The user is re-read in imp so the creator and modifier references belong
                        // to this context, not to the one that loaded loggedUser.
                        var currentUser = imp.LoginUsers.FirstOrDefault(x => x.Id == loggedUser.Id);
                        // Maps each source row id to the Guid of its new row, and rowsParentSetup
                        // uses it to link parents. Dictionary.Add throws on a repeated source id,
                        // which aborts the import.
                        Dictionary<long, Guid> rigaIdTrovato = new Dictionary<long, Guid>();

                        // Rows selected by a fixed filter are grouped by their description column,
                        // and each group becomes one extra cost summing two columns. Example: two
                        // rows described "X" with costs 10 and 5 and sales 15 and 8 give one cost
                        // "X" of 15 and 23. A group summing to 0 and 0 is dropped.
                        var distinteCapparure = offerRows.Select(ResourceStrings.StringTable.GetParameterName(1043522)).GroupBy(x => x.Field<string>(ResourceStrings.StringTable.GetParameterName(21226)));
                        foreach (var distinta in distinteCapparure)
                        {
                            var newCosto = new CostoAggiuntivo();
                            newCosto.Descrizione = distinta.Key;
                            newCosto.Offerta = offer;
                            newCosto.Costo = 0;
                            newCosto.Vendita = 0;

                            foreach (DataRow z in distinta)
                            {
                                newCosto.Costo = newCosto.Costo + Convert.ToDouble(z.Field<object>(ResourceStrings.StringTable.GetParameterName(1043545)));
                                newCosto.Vendita = newCosto.Vendita + Convert.ToDouble(z.Field<object>(ResourceStrings.StringTable.GetParameterName(1043578)));
                            }

                            if ((newCosto.Costo ?? 0) == 0 && (newCosto.Vendita ?? 0) == 0) newCosto = null;

                            if (newCosto != null)
                            {
                                if (offer.CostiAggiuntivi == null) offer.CostiAggiuntivi = new List<CostoAggiuntivo>();
                                offer.CostiAggiuntivi.Add(newCosto);
                            }
                        }


                        // Every source row becomes one OffertaRiga except rows of type 6. The rows
                        // are collected in righeOfferte and assigned to the offer only after
                        // parents are linked.
                        foreach (DataRow offerRowsDataRow in offerRows.Rows)
                        {
                            OffertaRiga newRow = new OffertaRiga();

                            // The Guid is assigned here, not at save time, so rigaIdTrovato and
                            // the parent links can refer to the row before SaveChanges.
                            newRow.Id = Guid.NewGuid();

                            //'User
                            newRow.RifUtenteCreazione = currentUser;
                            // The same user serves as creator and modifier. The _Id fields mirror
                            // the references so both sides agree.
                            newRow.RifUtenteCreazione_Id = newRow.RifUtenteCreazione?.Id;
                            newRow.RifUtenteModifica = currentUser;
                            newRow.RifUtenteModifica_Id = newRow.RifUtenteModifica?.Id;

                            //'Codici
                            newRow.Codice = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(6454));
                            newRow.Modello = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(15319));
                            // The code column read here is also the one used later to find the
                            // item by brand.
                            newRow.CodPnc = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1036787));

                            //'Tipi riga
                            Int64 infoType = offerRowsDataRow.Field<Int64>(ResourceStrings.StringTable.GetParameterName(20386));
                            Int64 infoOptional = offerRowsDataRow.Field<Int64>(ResourceStrings.StringTable.GetParameterName(1043599));

                            // Type 1 becomes Area, 2 Item, 3 Accessory and 4 Note. For items and
                            // accessories the optional code picks a variant. Example: type 3 with
                            // optional code 4 gives Accessory_Special, while optional code 1 or
                            // any unlisted value keeps plain Accessory. Types other than 1, 2, 3,
                            // 4 and 6 leave Tipo unset.
                            if (infoType == 1)
                            {
                                newRow.Tipo = RowType.Area;
                            }
                            else if (infoType == 2)
                            {
                                //'Articoli
                                newRow.Tipo = RowType.Item;
                                switch (infoOptional)
                                {
                                    case 2:
                                    {
                                        newRow.Tipo = RowType.Item_Alternative;
                                        break;
                                    }
                                    case 3:
                                    {
                                        newRow.Tipo = RowType.Item_Alternative_Special;
                                        break;
                                    }
                                    case 4:
                                    {
                                        newRow.Tipo = RowType.Item_Special;
                                        break;
                                    }
                                    case 5:
                                    {
                                        newRow.Tipo = RowType.Item_Existing;
                                        break;
                                    }
                                    case 6:
                                    {
                                        newRow.Tipo = RowType.Item_Optional;
                                        break;
                                    }
                                    case 9:
                                    {
                                        newRow.Tipo = RowType.Item_Optional_Special;
                                        break;
                                    }
                                }
                            }
                            else if (infoType == 3)
                            {
                                //'Accessori
                                newRow.Tipo = RowType.Accessory;
                                switch (infoOptional)
                                {
                                    case 2:
                                    {
                                        newRow.Tipo = RowType.Accessory_Alternative;
                                        break;
                                    }
                                    case 3:
                                    {
                                        newRow.Tipo = RowType.Accessory_Alternative_Special;
                                        break;
                                    }
                                    case 4:
                                    {
                                        newRow.Tipo = RowType.Accessory_Special;
                                        break;
                                    }
                                    case 5:
                                    {
                                        newRow.Tipo = RowType.Accessory_Existing;
                                        break;
                                    }
                                    case 6:
                                    {
                                        newRow.Tipo = RowType.Accessory_Optional;
                                        break;
                                    }
                                    case 9:
                                    {
                                        newRow.Tipo = RowType.Accessory_Optional_Special;
                                        break;
                                    }
                                }
                            }
                            else if (infoType == 4)
                            {
                                //'Note
                                newRow.Tipo = RowType.Note;
                            }
                            else if (infoType == 6)
                            {
                                // Type 6 rows get no OffertaRiga, no map entry and no connections.
                                continue;
                            }

                            string descr = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(21226));
                            // Short descriptions are capped at 255 characters. Example: a
                            // 300-character text keeps its first 255 characters.
                            newRow.DescrizBreve = descr.Length > 255 ? descr.Substring(0, 255) : descr;

                            var descrizCompleta = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(970782));
                            // An empty or whitespace-only full description is stored as null.
                            newRow.DescrizCompleta = string.IsNullOrWhiteSpace(descrizCompleta) ? null : descrizCompleta;

                            var sconto1 = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(9203));
                            newRow.Sconto1 = Convert.ToDouble(sconto1);

                            var sconto2 = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(9222));
                            newRow.Sconto2 = Convert.ToDouble(sconto2);

                            var sconto3 = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(9241));
                            newRow.Sconto3 = Convert.ToDouble(sconto3);

                            var larghezza = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970244));
                            newRow.Larghezza = Convert.ToDouble(larghezza);

                            var altezza = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970266));
                            newRow.Altezza = Convert.ToDouble(altezza);

                            var profondita = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970255));
                            newRow.Profondita = Convert.ToDouble(profondita);

                            var peso = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970279));
                            newRow.Peso = Convert.ToDouble(peso);

                            var volume = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970292));
                            newRow.Volume = Convert.ToDouble(volume);

                            var larghezzaImballo = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970357));
                            newRow.LarghezzaImballo = Convert.ToDouble(larghezzaImballo);

                            var altezzaImballo = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970407));
                            newRow.AltezzaImballo = Convert.ToDouble(altezzaImballo);

                            var profonditaImballo = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970382));
                            newRow.ProfonditaImballo = Convert.ToDouble(profonditaImballo);

                            var pesoImballo = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970434));
                            newRow.PesoImballo = Convert.ToDouble(pesoImballo);

                            var volumeImballo = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(970461));
                            newRow.VolumeImballo = Convert.ToDouble(volumeImballo);

                            var quantita = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(18666));
                            // Convert.ToInt32 rounds a fractional quantity to the nearest integer,
                            // with halves going to the even value. Example: 2.5 becomes 2 and 3.5
                            // becomes 4.
                            newRow.Quantita = Convert.ToInt32(quantita);

                            var forfettario = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043622));
                            // A null flag converts to false, so the row takes the normal unit
                            // price path.
                            var isForfettario = Convert.ToBoolean(forfettario);

                            var importoListinoRiga = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(14406));
                            newRow.ImportoListino = Convert.ToDouble(importoListinoRiga);

                            // For a lump-sum row that is neither area nor note, the unit price is
                            // the row total divided by the quantity, and the gap to the list price
                            // goes into Arrotondamento. Example: total 1000, quantity 4 and list
                            // price 230 give unit price 250 and Arrotondamento 20. Other rows read
                            // the unit price column and leave Arrotondamento alone.
                            if (isForfettario && newRow.TipoRigaGenerico != RowType.Area && newRow.TipoRigaGenerico != RowType.Note)
                            {
                                var importoForfait = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043578));
                                newRow.ImportoUnitario = Convert.ToDouble(importoForfait) / newRow.Quantita;
                                newRow.Arrotondamento = newRow.ImportoUnitario - newRow.ImportoListino;
                            }
                            else
                            {
                                var importoUnitario = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043651));
                                newRow.ImportoUnitario = Convert.ToDouble(importoUnitario);
                            }

                            var importoAcquisto = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043690));
                            newRow.ImportoAcquisto = Convert.ToDouble(importoAcquisto);

                            var importoTotale = offerRowsDataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1043578));
                            // The total comes from the same column that supplies the lump-sum
                            // amount above and the sale sums of the grouped costs.
                            newRow.ImportoTotale = Convert.ToDouble(importoTotale);

                            newRow.Filephoto = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1036810));
                            // Only the file name is kept, with the directory part of the stored
                            // path removed. The drawing path below is kept as stored.
                            if (!string.IsNullOrWhiteSpace(newRow.Filephoto))
                            {
                                newRow.Filephoto = Path.GetFileName(newRow.Filephoto);
                            }

                            newRow.Filedwg = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(929386));
                            var manufacturer = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(22077));


                            // The supplier is the registry entry whose Type is 1 and whose name
                            // matches the manufacturer ignoring case. It is null when none
                            // matches.
                            newRow.RifFornitore =
                                imp.Anagrafiche.FirstOrDefault(c => (int)c.Type == 1 && c.Ragionesociale.Equals(manufacturer, StringComparison.OrdinalIgnoreCase));
                            newRow.RifFornitore_Id = newRow.RifFornitore?.Id;

                            //'Posizione
                            if (infoType == 1 || infoType == 2)
                            {
                                // Areas and items keep the whole position value, with no prefix.
                                newRow.PosizioneValore = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1043727));
                            }
                            else
                            {
                                //'Accessori
                                string posizione = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1043727));
                                // Other rows split the position on '.'. Example: "3.2" gives
                                // prefix "3" plus a fixed suffix, and value "2". Parts after the
                                // second are ignored. A value with no dot has no second part and
                                // throws.
                                if (!string.IsNullOrWhiteSpace(posizione))
                                {
                                    string[] posizioniSplitted = posizione.Split(new char[] { '.' });
                                    newRow.PosizionePrefisso = posizioniSplitted[0] + ResourceStrings.StringTable.GetParameterName(927544);
                                    newRow.PosizioneValore = posizioniSplitted[1];
                                }
                            }

                            var accessoryType = offerRowsDataRow.Field<Int64>(ResourceStrings.StringTable.GetParameterName(1036821));
                            // The number is cast straight to TipoAccessorio, so a value outside
                            // the enum's members is stored as it is.
                            newRow.TipoAccessorio = (TipoAccessorio)accessoryType;

                            var numeroRiga = offerRowsDataRow.Field<Int64>(ResourceStrings.StringTable.GetParameterName(1043734));
                            // NumeroRiga keeps the source row number. The offer's rows are ordered
                            // with OrdinaRighePerNumeroRiga after all rows are built.
                            newRow.NumeroRiga = numeroRiga;

                            // Both timestamps use local server time at import.
                            newRow.DataCreazione = DateTime.Now;
                            newRow.DataModifica = DateTime.Now;


                            //'ItemPricelist
                            newRow.RifArticolo = null;
                            // Item and list references start empty. They are set only when the
                            // brand, item and price rows below are all found.
                            newRow.RifArticolo_Id = newRow.RifArticolo?.Id;

                            newRow.RifIdListino = null;
                            newRow.RifIdListino_Id = newRow.RifIdListino?.Id;

                            newRow.RifIdListinoCosto = null;
                            newRow.RifIdListinoCosto_Id = newRow.RifIdListinoCosto?.Id;

                            // A blank brand skips item matching entirely, so the row keeps only
                            // its own codes and prices.
                            if (!string.IsNullOrWhiteSpace(offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1043753))))
                            {
                                //'Find item brand
                                var brand = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1043753));
                                var itemBrand = imp.Brands.AsNoTracking().FirstOrDefault(c => c.Descrizione.Equals(brand, StringComparison.OrdinalIgnoreCase));

                                //'Find item
                                if (itemBrand != null)
                                {
                                    var newItemCode = offerRowsDataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(6454));
                                    // The item is matched by code, ignoring case, and by the brand
                                    // found above. It stays null when the brand has no such code.
                                    newRow.RifArticolo = imp.Articoli.FirstOrDefault(c => c.Codice.Equals(newItemCode, StringComparison.OrdinalIgnoreCase) && c.RifBrand.Id == itemBrand.Id);
                                    newRow.RifArticolo_Id = newRow.RifArticolo?.Id;

                                    // offer.Listini is null when no info row produced a list. Then
                                    // no list or CalcType is attached to any row.
                                    if (offer.Listini != null)
                                    {
                                        //'Find listino by brand
                                        var listino = offer.Listini.FirstOrDefault(c => c.Brand.Equals(brand, StringComparison.OrdinalIgnoreCase));
                                        if (listino != null)
                                        {
                                            //'Find priceList row
                                            var articolo = newRow.RifArticolo;
                                            Guid? listinoId = listino.Listino?.Id;
                                            Guid? listinoCId = listino.ListinoCosto?.Id;
                                            Guid? articoloId = articolo?.Id;
                                            // The list condition runs in the database. The article
                                            // and status conditions run in memory after
                                            // AsEnumerable, so every price row of the list is
                                            // loaded for each offer row. A null list id makes the
                                            // Where return nothing.
                                            var priceListRow = imp.PrezziListini.Include(p => p.Articolo)
                                                .Where(c => listinoId != null && c.Listino != null && c.Listino.Id == listinoId)
                                                .AsEnumerable()
                                                .FirstOrDefault(c => articolo != null && c.Articolo != null && c.Articolo.Id == (articoloId ?? Guid.Empty) && c.Status.GetValueOrDefault() != Stato.Cancellato);


                                            var priceListRowCosto = imp.PrezziListini.Include(p => p.Articolo)
                                                .Where(c => listinoCId != null && c.Listino != null && c.Listino.Id == listinoCId)
                                                .AsEnumerable()
                                                .FirstOrDefault(c => articolo != null && c.Articolo != null && c.Articolo.Id == (articoloId ?? Guid.Empty) && c.Status.GetValueOrDefault() != Stato.Cancellato);

                                            // Each list reference is attached only if the item has
                                            // a price row in that list that is not Cancellato.
                                            // CalcType is copied whenever a brand list matched,
                                            // even when neither price row exists.
                                            if (priceListRow != null)
                                            {
                                                newRow.RifIdListino = listino.Listino;
                                                newRow.RifIdListino_Id = newRow.RifIdListino?.Id;
                                            }

                                            if (priceListRowCosto != null)
                                            {
                                                newRow.RifIdListinoCosto = listino.ListinoCosto;
                                                newRow.RifIdListinoCosto_Id = newRow.RifIdListinoCosto?.Id;
                                            }

                                            newRow.CalcType = listino.CalcType;
                                        }
                                    }
                                }
                            }



                            // Parent and Next links start empty. rowsParentSetup sets parents
                            // after every row exists, and Next stays null.
                            newRow.LocationsParse = null;

                            newRow.Parent = null;
                            newRow.Parent_Id = null;

                            newRow.Next = null;
                            newRow.Next_Id = null;

                            newRow.RifIdOfferta = offer;
                            newRow.RifIdOfferta_Id = newRow.RifIdOfferta?.Id;

                            // The map entry uses the same source id column that rowsParentSetup
                            // reads, and connections are looked up by that id below.
                            rigaIdTrovato.Add(offerRowsDataRow.Field<long>(ResourceStrings.StringTable.GetParameterName(1043770)), newRow.Id);

                            righeOfferte.Add(newRow);

                            var a = offerRowsDataRow.Field<long>(ResourceStrings.StringTable.GetParameterName(1043770));
                            // Connection rows are selected by a fixed filter prefix followed by
                            // the source id. Example: source id 17 gives the prefix plus "17".
                            var rowsAllacciamento = offerAllac.Select(ResourceStrings.StringTable.GetParameterName(1043789) + a);
                            a_InserisciAllacciamentiByAccessoriEsterni(newRow, rowsAllacciamento, imp);
                        }

                        // Parents are linked only after all rows are built, because a parent may
                        // appear later in the table than its child.
                        rowsParentSetup(righeOfferte, rigaIdTrovato, offerRows);

                        offer.Righe = righeOfferte;
                        offerRows.Dispose();
                        offerAllac.Dispose();
                        offerRows = null;
                        offerAllac = null;

                        // Called after Righe is assigned, so it works on the complete row list.
                        offer.OrdinaRighePerNumeroRiga(null);

                        //'Get Offer Files
                        List<string> sourceFiles = Directory.GetFiles(folderPath, ResourceStrings.StringTable.GetParameterName(948756), SearchOption.TopDirectoryOnly).Where(f => !Path.GetExtension(f).Equals(ResourceStrings.StringTable.GetParameterName(1040961))).ToList();
                        foreach (string sourceFile in sourceFiles)
                        {
                            if (offer.Allegati == null) offer.Allegati = new List<Allegato>();

                            var fileInfo = new FileInfo(sourceFile);

                            Allegato allegatiOfferta = new Allegato
                            {
                                Filename = Path.GetFileName(sourceFile),
                                DataCreazione = DateTime.Now,
                                DataModifica = DateTime.Now,
                                DataModificaFile = fileInfo.LastWriteTimeUtc,
                                FileSize = fileInfo.Length,
                                Offerta = offer,
                                OffertaAllegatoFolder = offer
                            };

                            offer.Allegati.Add(allegatiOfferta);

                            var fileInformation = new FileInformations
                            {
                                FileName = Path.Combine(offer.Id.ToString(), fileInfo.Name),
                                FileCategory = FileCategory.Attachments
                            };

                            using (var mediaController = new MediaController())
                            {
                                // The copy happens before SaveChanges. If the save then fails, the
                                // copied files remain without Allegato records.
                                mediaController.CopyFile(sourceFile, fileInformation, agenziaQuote);
                            }
                            //'Delete source file
                            try
                            {
                                File.Delete(sourceFile);
                            }
                            catch (Exception)
                            {
                                //ignore se non riesce ad eliminare il file
                            }
                        }
                    }

                    // Nothing done through imp reaches the database before this call. When the
                    // offer is null this saves no changes.
                    imp.SaveChanges();
                }
            }
            catch (DbEntityValidationException ex)
            {
                // For each failing entity, the type name, state and every property error are
                // combined into one message. That message is written to the console and logged
                // with id 6056, and the exception is rethrown so the action returns a 500.
                foreach (var eve in ex.EntityValidationErrors)
                {
                    var errori = string.Format(ResourceStrings.StringTable.GetParameterName(1043814), eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    Console.WriteLine(ResourceStrings.StringTable.GetParameterName(1043964), eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    foreach (var ve in eve.ValidationErrors)
                    {
                        errori += string.Format(ResourceStrings.StringTable.GetParameterName(1044110), ve.PropertyName, ve.ErrorMessage);
                        Console.WriteLine(ResourceStrings.StringTable.GetParameterName(1044177), ve.PropertyName, ve.ErrorMessage);
                    }
                    DataExchangeWriteLog log = new DataExchangeWriteLog
                    {
                        ProcessName = ResourceStrings.StringTable.GetParameterName(950319),
                        ErrorID = 6056,
                        ErrorMessage = errori
                    };
                    log.WriteLogEntry();
                }
                throw;
            }
            catch (Exception ex)
            {
                // Any other error is logged with id 5561 and rethrown to SPecialOfferImport.
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = ResourceStrings.StringTable.GetParameterName(950319),
                    ErrorID = 5561,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                throw;
            }
        }

        //'Sistema le righe padre figlio
        private void rowsParentSetup(List<OffertaRiga> rows, Dictionary<long, Guid> oldRowNewRowMap, DataTable table)
        {
            // Second pass over every source row that links each new row to its parent. For type 2
            // the parent is the row whose code matches the reference code column. For type 3 the
            // parent id is read straight from a column. A parent of 0 means none. Errors are
            // logged with id 5562 and not rethrown, so links made earlier remain and the import
            // continues.
            try
            {
                foreach (DataRow row in table.Rows)
                {
                    long actualRowId = row.Field<long>(ResourceStrings.StringTable.GetParameterName(1043770));

                    var accType = row.Field<long>(ResourceStrings.StringTable.GetParameterName(20386));
                    long parent = 0;
                    if (accType == 2)
                    {
                        string refCode = row.Field<string>(ResourceStrings.StringTable.GetParameterName(926143));
                        // A type 2 row with a blank reference code keeps no parent.
                        if (string.IsNullOrWhiteSpace(refCode)) continue;
                        // If several rows match the reference code, the first one found is taken
                        // as the parent.
                        DataRow refRow = table.Select(ResourceStrings.StringTable.GetParameterName(1044240) + refCode + ResourceStrings.StringTable.GetParameterName(1044257)).FirstOrDefault();
                        if (refRow != null) parent = refRow.Field<long>(ResourceStrings.StringTable.GetParameterName(1043770));
                    }
                    else if (accType == 3)
                    {
                        parent = row.Field<long>(ResourceStrings.StringTable.GetParameterName(1044292));
                    }

                    // Both ids are resolved through the map and then the list. Example: source row
                    // 25 with parent 12 gets Parent set to the new row whose Guid is stored under
                    // 12. An id missing from the map throws, which ends the pass.
                    if (parent != 0)
                    {
                        var actualRow = rows.FirstOrDefault(c => c.Id == oldRowNewRowMap[actualRowId]);
                        var parentRow = rows.FirstOrDefault(c => c.Id == oldRowNewRowMap[parent]);

                        actualRow.Parent = parentRow;
                        actualRow.Parent_Id = actualRow.Parent?.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1044309),
                    ErrorID = 5562,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
            }
        }

        //'Allacciamenti interno/esterno della riga
        private void a_InserisciAllacciamentiByAccessoriEsterni(OffertaRiga riga, DataRow[] rows, IQuoteContext imp)
        {
            // For each connection row that resolves to a known Allacciamento, adds two
            // AllacciamentoRigaOfferta to the row: one internal and one external. Both share a new
            // IdGruppo, the same Allacciamento and copies of the same property values. Unresolved
            // codes add nothing. Errors are logged with id 5563 without rethrowing, and pairs
            // added before the error stay.
            try
            {
                // The list is created even when no connection row matches, so riga.Allacciamenti
                // is never null after this call.
                if (riga.Allacciamenti == null)
                {
                    riga.Allacciamenti = new List<AllacciamentoRigaOfferta>();
                }

                foreach (DataRow row in rows)
                {
                    Guid idGruppo = Guid.NewGuid();
                    AllacciamentoRigaOfferta interno = new AllacciamentoRigaOfferta { IdGruppo = idGruppo, InternoEsterno = InternoEsterno.Interno, Id = Guid.NewGuid() };
                    AllacciamentoRigaOfferta esterno = new AllacciamentoRigaOfferta { IdGruppo = idGruppo, InternoEsterno = InternoEsterno.Esterno, Id = Guid.NewGuid() };

                    // "D", "G" and two fixed codes are translated to other fixed codes. Two more
                    // fixed codes are kept as they are. "E" is resolved by the energy type column.
                    // Any other code passes through unchanged, as does "E" with an energy type
                    // none of the branches recognise.
                    string codiceAllacciamento = row.Field<string>(ResourceStrings.StringTable.GetParameterName(7527));
                    if (codiceAllacciamento == "D")
                    {
                        codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(929233);
                    }
                    else if (codiceAllacciamento == "E")
                    {
                        string tipoEnergia = row.Field<string>(ResourceStrings.StringTable.GetParameterName(1044366));
                        // An empty energy type is treated like the first listed type.
                        if (string.IsNullOrEmpty(tipoEnergia) || tipoEnergia == ResourceStrings.StringTable.GetParameterName(926393))
                        {
                            codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(929247);
                        }
                        else if (tipoEnergia == ResourceStrings.StringTable.GetParameterName(961569))
                        {
                            codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(929256);
                        }
                        else if (tipoEnergia == ResourceStrings.StringTable.GetParameterName(961572))
                        {
                            codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(929265);
                        }
                    }
                    else if (codiceAllacciamento == "G")
                    {
                        codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(929288);
                    }
                    else if (codiceAllacciamento == ResourceStrings.StringTable.GetParameterName(917301))
                    {
                        codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(917301);
                    }
                    else if (codiceAllacciamento == ResourceStrings.StringTable.GetParameterName(929295))
                    {
                        codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(929295);
                    }
                    else if (codiceAllacciamento == ResourceStrings.StringTable.GetParameterName(1044352))
                    {
                        codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(929214);
                    }
                    else if (codiceAllacciamento == ResourceStrings.StringTable.GetParameterName(1044359))
                    {
                        codiceAllacciamento = ResourceStrings.StringTable.GetParameterName(929221);
                    }

                    // The connection is matched by code ignoring case. Its Type is included
                    // because that Id selects the property definitions below.
                    var allacciamento = imp.Allacciamenti.Include(x => x.Type).FirstOrDefault(x => x.Codice.Equals(codiceAllacciamento, StringComparison.OrdinalIgnoreCase));
                    if (allacciamento != null)
                    {
                        interno.Allacciamento = allacciamento;
                        esterno.Allacciamento = allacciamento;

                        // The definitions are read with AsNoTracking, so their Proprieta objects
                        // are not tracked by imp.
                        List<ProprietaTipoAllacciamento> proprietaTipoAllacciamento = imp.ProprietaTipiAllacciamenti.Include(x => x.Proprieta)
                            .Where(x => x.TipoAllacciamento.Id == allacciamento.Type.Id).AsNoTracking().ToList();
                        // The helper returns null after logging a failure. The pair is then still
                        // added, but without properties.
                        List<ProprietaIstanzaAllacciamentoRigaOfferta> proprieta = proprietaCollectionPedioneOfferta(proprietaTipoAllacciamento, row);
                        if (proprieta != null)
                        {
                            interno.Proprieta = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
                            esterno.Proprieta = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
                            // Both sides start from the same instances. Each side then receives
                            // its own Clone of every property, so the two sides never share a
                            // property object.
                            List<ProprietaIstanzaAllacciamentoRigaOfferta> proprietaInterne = new List<ProprietaIstanzaAllacciamentoRigaOfferta>(proprieta);
                            List<ProprietaIstanzaAllacciamentoRigaOfferta> proprietaEsterne = new List<ProprietaIstanzaAllacciamentoRigaOfferta>(proprieta);

                            foreach (var proprietaInterna in proprietaInterne)
                            {
                                var clone = proprietaInterna.Clone();
                                clone.AllacciamentoRigaOfferta = interno;
                                // Proprieta is swapped for the instance tracked by imp, because
                                // the detached copy from the AsNoTracking query would otherwise be
                                // picked up as a new entity when the offer is saved.
                                clone.Proprieta = imp.Proprieta.FirstOrDefault(x => x.Id == clone.Proprieta.Id);
                                interno.Proprieta.Add(clone);
                            }

                            foreach (var proprietaEsterna in proprietaEsterne)
                            {
                                var clone = proprietaEsterna.Clone();
                                clone.AllacciamentoRigaOfferta = esterno;
                                clone.Proprieta = imp.Proprieta.FirstOrDefault(x => x.Id == clone.Proprieta.Id);
                                esterno.Proprieta.Add(clone);
                            }
                        }

                        riga.Allacciamenti.Add(interno);
                        riga.Allacciamenti.Add(esterno);
                    }
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1026891),
                    ErrorID = 5563,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
            }
        }

        //'Associa le proprietà allo specifico allacciamento
        private List<ProprietaIstanzaAllacciamentoRigaOfferta> proprietaCollectionPedioneOfferta(List<ProprietaTipoAllacciamento> proprietaTipoAllacciamentoCollection, DataRow dataRow)
        {
            // Builds property values for one connection from its row, based on each definition's
            // InternalName after upper-casing. Five names read a value, twelve more are added with
            // no value, and all others, including empty names, are skipped. Any error is logged
            // with id 5564 and null is returned, which the caller treats as "no properties".
            List<ProprietaIstanzaAllacciamentoRigaOfferta> proprietaIstanzaAllacciamentoRigaOffertaCollection = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
            try
            {
                if (proprietaTipoAllacciamentoCollection != null && proprietaTipoAllacciamentoCollection.Count() > 0)
                {
                    foreach (var proprietaTipoAllacciamento in proprietaTipoAllacciamentoCollection.ToList())
                    {
                        var p = proprietaTipoAllacciamento.Proprieta;
                        if (p == null)
                        {
                            throw new Exception(string.Format(ResourceStrings.StringTable.GetParameterName(971499), proprietaTipoAllacciamento.Proprieta.Id));
                        }

                        // Definitions with an empty InternalName are skipped. The block below runs
                        // for every other definition.
                        if (p.InternalName == "") continue;
                        {
                            double? valoreNumerico = null;
                            ValoreLocalizzato valoreStringa = null;
                            string internalName = p.InternalName.ToUpper();
                            if (internalName == ResourceStrings.StringTable.GetParameterName(971631))
                            {
                                //'seleziona
                                valoreStringa = new ValoreLocalizzato
                                {
                                    DescrizioneBase = dataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1044366))
                                };
                            }
                            else if (internalName == ResourceStrings.StringTable.GetParameterName(971648))
                            {
                                // The number is stored as text through double.ToString, which
                                // follows the current culture. Example: 2.5 becomes "2,5" where
                                // the decimal separator is a comma.
                                double valore = Convert.ToDouble(dataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1044379)));
                                valoreStringa = new ValoreLocalizzato
                                {
                                    DescrizioneBase = valore.ToString()
                                };
                            }
                            else if (internalName == ResourceStrings.StringTable.GetParameterName(971698))
                            {
                                //'prezzo
                                object prezzo = dataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1044392));
                                // Price and currency values go to DblValue, while the text
                                // branches fill StrValue. A null column gives 0 here.
                                valoreNumerico = Convert.ToDouble(prezzo);
                            }
                            else if (internalName == ResourceStrings.StringTable.GetParameterName(971741))
                            {
                                //'stringa
                                valoreStringa = new ValoreLocalizzato
                                {
                                    DescrizioneBase = dataRow.Field<string>(ResourceStrings.StringTable.GetParameterName(1044366))
                                };
                            }
                            else if (internalName == ResourceStrings.StringTable.GetParameterName(971752))
                            {
                                //'valuta
                                object valuta = dataRow.Field<object>(ResourceStrings.StringTable.GetParameterName(1044401));
                                valoreNumerico = Convert.ToDouble(valuta);
                            }
                            else if (!(internalName == ResourceStrings.StringTable.GetParameterName(971562)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971585)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971608)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971685)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971730)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971788)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971821)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971711)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971763)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971854)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(968844)
                                       || internalName == ResourceStrings.StringTable.GetParameterName(971881)))
                            {
                                continue;
                            }

                            // IntValue and DateValue are always null. ValueType is copied from the
                            // definition, whichever value was filled.
                            proprietaIstanzaAllacciamentoRigaOffertaCollection.Add(new ProprietaIstanzaAllacciamentoRigaOfferta()
                            {
                                ValueType = p.ValueType,
                                DblValue = valoreNumerico,
                                IntValue = null,
                                DateValue = null,
                                Proprieta = p,
                                StrValue = valoreStringa,
                                Id = Guid.NewGuid()
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1026864),
                    ErrorID = 5564,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                proprietaIstanzaAllacciamentoRigaOffertaCollection = null;
            }

            return proprietaIstanzaAllacciamentoRigaOffertaCollection;
        }


        //'Sale terms of the offer
        private void offert_InserisciListiniByListiniEsterni(OffertaTestata offer, List<string> Associazioni, DataTable mainTable)
        {
            // Applies the chosen sale terms. Each Associazioni entry is "type<TAB>id", and each id
            // is looked up in mainTable. The matched term's text is appended to the header field
            // its type selects. Example: "5<TAB>42" parses to (TipoInformazione)5 and row 42.
            // Errors are logged with id 5565 and not rethrown.
            try
            {
                // ToList parses every entry before any is applied, so one malformed entry throws
                // here and no term is applied at all.
                var associazioni = Associazioni.Select(x =>
                {
                    string[] parti = x.Split(new char[] { '\t' });
                    return new Tuple<TipoInformazione, long>((TipoInformazione)Convert.ToInt32(parti[0]), long.Parse(parti[1]));
                }).ToList();

                foreach (Tuple<TipoInformazione, long> tupla in associazioni)
                {
                    // Only the first row for the id is used. An id with no row is skipped without
                    // a log entry.
                    var riga = mainTable.Select(string.Format(ResourceStrings.StringTable.GetParameterName(1044414), tupla.Item2)).FirstOrDefault();
                    if (riga != null)
                    {
                        var etichetta = riga.Field<string>(ResourceStrings.StringTable.GetParameterName(1041032));
                        var dataText = riga.Field<string>(ResourceStrings.StringTable.GetParameterName(1044431));

                        // Each case appends the term text, putting a fixed separator first when
                        // the field already holds text. Example: "A" followed by "B" gives "A",
                        // the separator, then "B". Enum values without a case are ignored.
                        switch (tupla.Item1)
                        {
                            case Models.TipoInformazione.ValiditaOfferta:
                            {
                                if (!string.IsNullOrEmpty(offer.Defvalidita))
                                {
                                    offer.Defvalidita += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.Defvalidita += dataText;
                                break;
                            }
                            case Models.TipoInformazione.Imballaggio:
                            {
                                if (!string.IsNullOrEmpty(offer.DefImballo))
                                {
                                    offer.DefImballo += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefImballo += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Ricambistica:
                            {
                                if (!string.IsNullOrEmpty(offer.DefRicambistica))
                                {
                                    offer.DefRicambistica += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefRicambistica += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Trasporto:
                            {
                                if (!string.IsNullOrEmpty(offer.DefTrasporto))
                                {
                                    offer.DefTrasporto += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefTrasporto += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Consegna:
                            {
                                if (!string.IsNullOrEmpty(offer.DefConsegna))
                                {
                                    offer.DefConsegna += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefConsegna += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Supervisione:
                            {
                                if (!string.IsNullOrEmpty(offer.DefSupervisione))
                                {
                                    offer.DefSupervisione += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefSupervisione += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Garanzia:
                            {
                                if (!string.IsNullOrEmpty(offer.DefGaranzia))
                                {
                                    offer.DefGaranzia += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefGaranzia += dataText;

                                break;
                            }
                            case Models.TipoInformazione.TipoPrezzo:
                            {
                                if (!string.IsNullOrEmpty(offer.DefTipoPrezzo))
                                {
                                    offer.DefTipoPrezzo += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefTipoPrezzo += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Pagamento:
                            {
                                if (!string.IsNullOrEmpty(offer.DefPagamento))
                                {
                                    offer.DefPagamento += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPagamento += dataText;

                                break;
                            }
                            case Models.TipoInformazione.OneriBancari:
                            {
                                if (!string.IsNullOrEmpty(offer.DefOneriBancari))
                                {
                                    offer.DefOneriBancari += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefOneriBancari += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Installazione:
                            {
                                if (!string.IsNullOrEmpty(offer.DefInstallazione))
                                {
                                    offer.DefInstallazione += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefInstallazione += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Alimentazione:
                            {
                                if (!string.IsNullOrEmpty(offer.DefAlimentazione))
                                {
                                    offer.DefAlimentazione += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefAlimentazione += dataText;

                                break;
                            }
                            // The custom cases also append the term label to the matching
                            // _Etichetta field. Label and text each get a separator only when
                            // their own field is already non-empty.
                            case Models.TipoInformazione.Personalizz1:
                            {
                                if (!string.IsNullOrEmpty(offer.DefPersonalizz1_Etichetta))
                                {
                                    offer.DefPersonalizz1_Etichetta += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPersonalizz1_Etichetta += etichetta;
                                if (!string.IsNullOrEmpty(offer.DefPersonalizz1))
                                {
                                    offer.DefPersonalizz1 += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPersonalizz1 += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Personalizz2:
                            {
                                if (!string.IsNullOrEmpty(offer.DefPersonalizz2_Etichetta))
                                {
                                    offer.DefPersonalizz2_Etichetta += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPersonalizz2_Etichetta += etichetta;
                                if (!string.IsNullOrEmpty(offer.DefPersonalizz2))
                                {
                                    offer.DefPersonalizz2 += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPersonalizz2 += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Personalizz3:
                            {
                                if (!string.IsNullOrEmpty(offer.DefPersonalizz3_Etichetta))
                                {
                                    offer.DefPersonalizz3_Etichetta += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPersonalizz3_Etichetta += etichetta;
                                if (!string.IsNullOrEmpty(offer.DefPersonalizz3))
                                {
                                    offer.DefPersonalizz3 += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPersonalizz3 += dataText;

                                break;
                            }
                            case Models.TipoInformazione.Personalizz4:
                            {
                                if (!string.IsNullOrEmpty(offer.DefPersonalizz4_Etichetta))
                                {
                                    offer.DefPersonalizz4_Etichetta += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPersonalizz4_Etichetta += etichetta;
                                if (!string.IsNullOrEmpty(offer.DefPersonalizz4))
                                {
                                    offer.DefPersonalizz4 += ResourceStrings.StringTable.GetParameterName(943832);
                                }

                                offer.DefPersonalizz4 += dataText;

                                break;
                            }
                            // Terms without a defined type go into Annotazioni, combining label
                            // and text in one fixed format.
                            case Models.TipoInformazione.nonDefinita:
                            {
                                if (!string.IsNullOrEmpty(offer.Annotazioni))
                                {
                                    offer.Annotazioni += ResourceStrings.StringTable.GetParameterName(943832);
                                }
                                offer.Annotazioni = offer.Annotazioni + string.Format(ResourceStrings.StringTable.GetParameterName(917813), etichetta, dataText);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1044458),
                    ErrorID = 5565,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
            }
        }

        //'Conversion table for currency codes
        private string valutaToIQuote(string actualValue)
        {
            // Translates source currency codes to the application's codes. Two inputs share one
            // output, four more codes map one to one, and any other code is returned unchanged.
            // The initial assignment is always overwritten by one of the branches.
            string newValue = ResourceStrings.StringTable.GetParameterName(366955);

            if (actualValue == ResourceStrings.StringTable.GetParameterName(1026351) || actualValue == ResourceStrings.StringTable.GetParameterName(1026354))
                newValue = ResourceStrings.StringTable.GetParameterName(366955);
            else if (actualValue == ResourceStrings.StringTable.GetParameterName(928542))
                newValue = ResourceStrings.StringTable.GetParameterName(378139);
            else if (actualValue == ResourceStrings.StringTable.GetParameterName(1026363))
                newValue = ResourceStrings.StringTable.GetParameterName(367292);
            else if (actualValue == ResourceStrings.StringTable.GetParameterName(1026366))
                newValue = ResourceStrings.StringTable.GetParameterName(362416);
            else if (actualValue == ResourceStrings.StringTable.GetParameterName(1044493))
                newValue = ResourceStrings.StringTable.GetParameterName(374929);
            else
                newValue = actualValue;

            return newValue;
        }

        //'Conversion table for currency codes
        private string valutaFromIQuote(string actualValue)
        {
            // Reverse of valutaToIQuote, used to find a list currency's row in the rate table. The
            // shared output maps back only to the first of its two inputs, so a rate row stored
            // under the second code is not found and the rate lookup throws.
            string newValue = ResourceStrings.StringTable.GetParameterName(1026351);

            if (actualValue == ResourceStrings.StringTable.GetParameterName(366955))
                newValue = ResourceStrings.StringTable.GetParameterName(1026351);
            else if (actualValue == ResourceStrings.StringTable.GetParameterName(378139))
                newValue = ResourceStrings.StringTable.GetParameterName(928542);
            else if (actualValue == ResourceStrings.StringTable.GetParameterName(367292))
                newValue = ResourceStrings.StringTable.GetParameterName(1026363);
            else if (actualValue == ResourceStrings.StringTable.GetParameterName(362416))
                newValue = ResourceStrings.StringTable.GetParameterName(1026366);
            else if (actualValue == ResourceStrings.StringTable.GetParameterName(374929))
                newValue = ResourceStrings.StringTable.GetParameterName(1044493);
            else
                newValue = actualValue;

            return newValue;
        }
        //#End Region
    }
}
