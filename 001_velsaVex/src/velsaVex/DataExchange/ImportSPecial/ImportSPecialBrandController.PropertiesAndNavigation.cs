/*
 * Turns the connection columns of an import row into property instances and merges them into an
 * article connection's existing instances. It also builds a brand's navigation tree of section
 * nodes from the Lev1 to Lev4 columns of the product table. GetTipoFromString maps a column prefix
 * to short codes such as GAS or HW, which GetListaProprietaAllacciamento compares against.
 * GetModificaProprietaAllacciamentoArticolo queues changed or dropped instances.
 * CreateNavigationList loads or creates the header, then recurses through
 * CreaStrutturaNavigazione, which calls AddRamo and CreateBranchDescription. The lists held by the
 * de field are the shared staging area; most errors are logged through DataExchangeWriteLog and
 * counted through the ref warnings counter rather than rethrown.
 */
namespace velsaVex.DataExchange.ImportSPecial
{
    using DocumentFormat.OpenXml.Math;
    using velsaVex.DAL;
    using velsaVex.Models;
    using iQuoteResources;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Web;
    using System.Web.UI.WebControls;
    using ValoreLocalizzato = Models.ValoreLocalizzato;


    internal partial class ImportSPecialBrandController : DataExchangeBaseController
    {
        /// <summary>
        /// Merges the freshly read listaProprieta into the instances already on AllArt. An instance
        /// with no matching Proprieta Id in the new list is marked Cancellato. A matching instance
        /// takes the new values. Each touched instance is queued in
        /// de.ProprietaIstanzaAllacciamentoArticolo.Lista, stamped with the brand's next version.
        /// Returns whether anything was queued.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, ref int warnings, Brand brand)
        {
            bool ret = true;
            var proprietaAllacciamentoArticolo = AllArt.Proprieta;
            var Modificato = false;
            try
            {
                //Find and Remove Valori config
                foreach (var pia in proprietaAllacciamentoArticolo)
                {
                    // Presence is tested by Proprieta Id, but the inner loop pairs items by
                    // InternalName, so an item is copied only when its InternalName also matches.
                    if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(pia.Proprieta.Id))
                    {
                        pia.Status = Stato.Cancellato;
                        // ret is never changed from true, so this line always sets Modificato to
                        // true for a dropped property.
                        Modificato |= ret;

                        // Changes are stamped one version past the brand's current one;
                        // LastUpdateVersion is nullable (see GetValueOrDefault below), so a null
                        // brand version gives a null stamp.
                        pia.LastUpdateVersion = brand.LastUpdateVersion + 1;
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pia);
                    }
                    else
                    {
                        foreach (var item in listaProprieta)
                        {
                            if (pia.Proprieta.InternalName.Equals(item.Proprieta.InternalName))
                            {
                                // Modificato is declared once for the whole method and is never
                                // reset, so once any change is seen, every later matching instance
                                // is also stamped and queued, even if its own values are equal.
                                Modificato |= pia.ValueType != item.ValueType;
                                pia.ValueType = item.ValueType;
                                Modificato |= pia.DblValue != item.DblValue;
                                pia.DblValue = item.DblValue;
                                Modificato |= pia.IntValue != item.IntValue;
                                pia.IntValue = item.IntValue;
                                Modificato |= pia.DateValue != item.DateValue;
                                pia.DateValue = item.DateValue;
                                // The incoming list leaves IntValue and DateValue null, so any
                                // stored values in those fields count as a change and are cleared
                                // here.
                                Modificato |= pia.Proprieta != item.Proprieta;
                                pia.Proprieta = item.Proprieta;
                                Modificato |= pia.StrValue != item.StrValue;
                                pia.StrValue = item.StrValue;
                                if (Modificato)
                                {
                                    pia.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pia);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the scan midway. Instances queued before it stay in the list,
                // but the method then reports false and counts one warning.
                var w = new DataExchangeWriteLog()
                {
                    ProcessName = "Import products connections",
                    ErrorID = 5670,
                    ErrorMessage = ex.Message
                };
                w.WriteToLog();
                Modificato = false;
                warnings++;
            }
            return Modificato;
        }


        /// <summary>
        /// Maps an import column prefix to a connection code. Unknown prefixes give an empty
        /// string, and no case here yields the electrical codes ELE1 or ELE3.
        /// </summary>
        private string GetTipoFromString(string tipoColonna)
        {
            // Strips trailing repeats of the last character when it is a digit: "Gas2" and "Gas22"
            // both become "Gas", but "Gas12" becomes "Gas1" and falls to the default. An empty
            // string makes Last() throw.
            var last = tipoColonna.Last();
            if (Char.IsDigit(last))
                tipoColonna = tipoColonna.TrimEnd(last);
            string tipo = "";
            switch (tipoColonna)
            {
                case "Gas":
                    tipo = "GAS";
                    break;
                case "Steam":
                    tipo = "STEAM";
                    break;
                case "Hot_Water":
                    tipo = "HW";
                    break;
                case "Cold_Water":
                    tipo = "CW";
                    break;
                case "Soft_Hot_Water":
                    tipo = "DHW";
                    break;
                case "Soft_Cold_Water":
                    tipo = "DCW";
                    break;
                case "Drain":
                    tipo = "DR1";
                    break;
                case "DrainExhaust":
                    tipo = "DR";
                    break;
                case "Chill_Water_In":
                    tipo = "RLI";
                    break;
                case "Chill_Water_Out":
                    tipo = "RLO";
                    break;
                case "Ventilation":
                    tipo = "VENT";
                    break;
                case "Compressed_Air":
                    tipo = "PAIR";
                    break;
                case "Condensation":
                    tipo = "CON";
                    break;
                default:
                    tipo = "";
                    break;
            }
            return tipo;

        }

        /// <summary>
        /// Builds one new, unsaved instance for each property defined for the connection type whose
        /// Codice equals tipo. Values are read from row columns named tipoColonna plus a suffix. A
        /// missing connection code throws to the caller, while any later failure is logged, adds a
        /// warning, and returns the instances built so far.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento(DataRow dr, string tipo,string tipoColonna, ref int warnings, ref double Height)
        {
            // This lookup is outside the try, so an unknown code is not logged here and propagates
            // to the caller.
            var All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();
            if (All == null)
                throw new Exception(string.Format("Error find connection with Codice = '{0}'", tipo));
            var ret = new List<ProprietaIstanzaAllacciamentoArticolo>();
            IEnumerable<ProprietaTipoAllacciamento> pTypeColl;
            Proprieta prop;
            double? val;
            ValoreLocalizzato tmpValoreLocalizzato;
            try
            {
                // Only property types linked to this connection's type are used; those with no
                // TipoAllacciamento are skipped.
                pTypeColl = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);
                if (pTypeColl != null && pTypeColl.Count() > 0)
                {
                    foreach (var pta in pTypeColl.ToList())
                    {
                        prop = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        // Thrown inside the try, so one missing property ends the loop and the
                        // caller gets a partial list plus a warning.
                        if (prop == null)
                            throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));
                        if (prop.InternalName == "")
                            continue;
                        else
                        {
                            val = null;
                            tmpValoreLocalizzato = null;
                            // The property's upper-cased InternalName picks the column suffix and
                            // the value kind. Text values go through AddValoreLocalizzato into
                            // StrValue, and numbers go through StringToDouble into DblValue. For
                            // example, tipoColonna "Gas" and property "DIAMETER" read column
                            // "Gas_Diameter".
                            switch (prop.InternalName.ToUpper())
                            {
                                // ANNOTATIONS reads nothing but still breaks to the Add below, so
                                // an instance with both values null is created.
                                case "ANNOTATIONS":
                                    break;
                                case "CONSUMPTION": // Consumption Gas, Steam, hot water, DHW
                                    // DataRow.Field throws ArgumentException when the column is
                                    // absent, so each read is wrapped and a missing or unparsable
                                    // column just leaves the value null.
                                    try
                                    {
                                        tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Consumption", tipoColonna)));
                                    }
                                    catch
                                    {
                                        tmpValoreLocalizzato = null;
                                    }
                                    break;
                                case "DIAMETER":
                                    try
                                    {
                                        tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Diameter", tipoColonna)));
                                    }
                                    catch
                                    {
                                        tmpValoreLocalizzato = null;
                                    }
                                    break;
                                case "ELECTRICAL_CURRENT":
                                    // For cases gated on tipo, a non-matching tipo still breaks
                                    // rather than continues, so the property is added with null
                                    // values.
                                    if (tipo == "ELE1" || tipo == "ELE3")
                                    {
                                        try
                                        {
                                            tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Ampere", tipoColonna)));
                                        }
                                        catch
                                        {
                                            tmpValoreLocalizzato = null;
                                        }
                                    }
                                    break;
                                case "FAMILY":
                                    if (tipo == "ELE1" || tipo == "ELE3")
                                    {
                                        // Drops the "Electrical" prefix to build the family
                                        // column: "Electrical1" gives "1" and reads column
                                        // "Ele1_Family".
                                        var famEle = tipoColonna.Substring("Electrical".Length);
                                        try
                                        {
                                            tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("Ele{0}_Family", famEle)));
                                        }
                                        catch
                                        {
                                            tmpValoreLocalizzato = null;
                                        }
                                    }
                                    else if (tipo == "GAS")
                                    {
                                        try
                                        {
                                            tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Family", tipoColonna)));
                                        }
                                        catch
                                        {
                                            tmpValoreLocalizzato = null;
                                        }

                                    }
                                    break;
                                case "FREQUENCY":
                                    if (tipo == "ELE1" || tipo == "ELE3")
                                    {
                                        try
                                        {
                                            tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Frequency", tipoColonna)));
                                        }
                                        catch
                                        {
                                            tmpValoreLocalizzato = null;
                                        }
                                    }
                                    break;
                                case "HEAVY":
                                    try
                                    {
                                        val = StringToDouble(dr.Field<string>(string.Format("{0}_Heavy", tipoColonna)));
                                    }
                                    catch
                                    {
                                        val = null;
                                    }
                                    break;
                                case "HEIGHT":
                                    try
                                    {
                                        val = StringToDouble(dr.Field<string>(string.Format("{0}_Height", tipoColonna)));
                                    }
                                    catch
                                    {
                                        val = null;
                                    }
                                    // Height is also handed back to the caller, as 0 when the
                                    // column is missing or unreadable; if more than one HEIGHT
                                    // property exists, the last one wins.
                                    Height = val ?? 0;
                                    break;
                                case "MAX_PRESSURE":
                                    try
                                    {
                                        val = StringToDouble(dr.Field<string>(string.Format("{0}_Max_Pressure", tipoColonna)));
                                    }
                                    catch
                                    {
                                        val = null;
                                    }
                                    break;
                                case "MINIMUM_PRESSURE":
                                    if (tipo == "GAS")
                                    {
                                        try
                                        {
                                            val = StringToDouble(dr.Field<string>(string.Format("{0}_Min_Pressure", tipoColonna)));
                                        }
                                        catch
                                        {
                                            val = null;
                                        }
                                    }
                                    break;
                                case "NOMINAL_PRESSURE":
                                    // Cold and hot water read "<prefix>_Pressure", while gas and
                                    // steam read "<prefix>_Nominal_Pressure"; other codes get
                                    // null.
                                    if (tipo == "CW" || tipo == "HW")
                                    {
                                        try
                                        {
                                            val = StringToDouble(dr.Field<string>(string.Format("{0}_Pressure", tipoColonna)));
                                        }
                                        catch
                                        {
                                            val = null;
                                        }
                                    }
                                    else if (tipo == "GAS" || tipo == "STEAM")
                                    {
                                        try
                                        {
                                            val = StringToDouble(dr.Field<string>(string.Format("{0}_Nominal_Pressure", tipoColonna)));
                                        }
                                        catch
                                        {
                                            val = null;
                                        }
                                    }
                                    break;
                                case "PHASE":
                                    if (tipo == "ELE1" || tipo == "ELE3")
                                    {
                                        try
                                        {
                                            tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Phase", tipoColonna)));
                                        }
                                        catch
                                        {
                                            tmpValoreLocalizzato = null;
                                        }
                                    }
                                    break;
                                case "POWER":
                                    try
                                    {
                                        val = StringToDouble(dr.Field<string>(string.Format("{0}_Power", tipoColonna)));
                                    }
                                    catch
                                    {
                                        val = null;
                                    }
                                    break;
                                case "PRESSURE_LOSS":
                                    if (tipo == "GAS")
                                    {
                                        try
                                        {
                                            val = StringToDouble(dr.Field<string>(string.Format("{0}_Loss_of_Pressure", tipoColonna)));
                                        }
                                        catch
                                        {
                                            val = null;
                                        }
                                    }
                                    break;
                                case "TEMPERATURE":
                                    try
                                    {
                                        tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Temperature", tipoColonna)));
                                    }
                                    catch
                                    {
                                        tmpValoreLocalizzato = null;
                                    }
                                    break;
                                case "TYPE":
                                    try
                                    {
                                        tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Type", tipoColonna)));
                                    }
                                    catch
                                    {
                                        tmpValoreLocalizzato = null;
                                    }
                                    break;
                                case "VOLTAGE":
                                    try
                                    {
                                        tmpValoreLocalizzato = AddValoreLocalizzato(dr.Field<string>(string.Format("{0}_Volt", tipoColonna)));
                                    }
                                    catch
                                    {
                                        tmpValoreLocalizzato = null;
                                    }
                                    break;
                                // Property names not listed here skip the Add entirely, so they
                                // produce no instance at all.
                                default:
                                    continue;
                            }
                            // Each instance gets a new Id and no owning connection; IntValue and
                            // DateValue are always null.
                            ret.Add(new ProprietaIstanzaAllacciamentoArticolo()
                            {
                                ValueType = prop.ValueType,
                                DblValue = val,
                                IntValue = null,
                                DateValue = null,
                                Proprieta = prop,
                                StrValue = tmpValoreLocalizzato,
                                AllacciamentoArticolo = null,
                                Id = Guid.NewGuid()
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with row number 0 because no row index is passed into this method.
                var w = new DataExchangeWriteLog()
                {
                    ProcessName = "CreaateConnectionTable - Proprieta",
                    RowNumber = 0,
                    ErrorMessage = ex.Message
                };
                w.WriteToLog();
                warnings++;
            }
            return ret;
        }



        #region Importazione Navigazioni
        /// <summary>
        /// Builds the navigation tree for one brand from the product table. Returns 0 on success,
        /// or 2 when the inputs are null or when any warning or error was counted along the way.
        /// </summary>
        internal int CreateNavigationList(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            int ret = 0;
            string desc;
            NavigazioneTestata nt = null;
            List<IGrouping<string, DataRow>> Levels;
            IDictionary<string, Articolo> artsDB;

            try
            {
                // With no brand or context, only START and END markers are written, to the
                // thread-tagged log and to the untagged log, and nothing is added to the staging
                // lists.
                if (brand == null || db == null)
                {
                    // DEBUG
                    var log = new DataExchangeWriteLog(ThreadID);
                    log.ErrorID = 2000;
                    log.ProcessName = "CreateNavigationTable";
                    log.ErrorMessage = "****** START ******";
                    log.parameters = $"{(brand?.Descrizione == null ? "NULL" : brand.Descrizione)}";
                    log.WriteToLog();

                    var w = new DataExchangeWriteLog(ThreadID);
                    w.ProcessName = "CreateNavigationTable";
                    w.ErrorID = 5164;
                    w.ErrorMessage = $"Brand is null: {brand == null}IQuoteContext is null{db == null}";

                    new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
                    // DEBUG
                    log = new DataExchangeWriteLog();
                    log.ErrorID = 2000;
                    log.ProcessName = "CreateNavigationTable";
                    log.ErrorMessage = "****** START ******";
                    log.parameters = $"{(brand?.Descrizione == null ? "NULL" : brand.Descrizione)}";
                    log.WriteToLog();

                    w = new DataExchangeWriteLog();
                    w.ProcessName = "CreateNavigationTable";
                    w.ErrorID = 5164;
                    w.ErrorMessage = $"Brand is null: {brand == null}IQuoteContext is null{db == null}";

                    new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();

                    return 2;

                }

                desc = "";
                if (brand.Parent != null)
                    desc = brand.Parent.Descrizione;

                // Selezione o nuova testata
                nt = db.NavigazioniTestate.Include(n => n.Brand).Where(n => n.Brand.Id == brand.Id).AsNoTracking().FirstOrDefault();
                // The header is read untracked from the database, or created when the brand has
                // none. Either way it is re-stamped with the brand's version and queued in de.
                if (nt == null)
                    nt = new NavigazioneTestata()
                    {
                        Id = Guid.NewGuid(),
                        Brand = brand,
                        LastUpdateVersion = brand.LastUpdateVersion
                    };
                nt.LastUpdateVersion = brand.LastUpdateVersion;
                de.NavigazioneTestata.Lista.Add(nt);

                // One group per distinct Lev1 value, sorted by key. Rows with a blank or null Lev1
                // are dropped from the tree.
                Levels = products.AsEnumerable().GroupBy(a => a.Field<string>("Lev1")).OrderBy(a => a.Key).ToList();
                Levels.RemoveAll(a => String.IsNullOrWhiteSpace(a.Key));


                // Nodes are chained by Next, and each new node points to the one created before
                // it. Processing keys in descending order therefore leaves a chain in ascending
                // order: for keys A, B, C the order is C, B, A, giving C.Next = null, B.Next = C,
                // A.Next = B.
                Levels.Reverse();

                // ToDictionary throws on two brand articles with the same Codice (Distinct
                // compares whole entities, not codes). The catch below then counts the error and
                // the tree is not built.
                artsDB = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).Distinct().AsNoTracking().ToDictionary(a => a.Codice, a => a);
                // Starts at level 1 with no parent and no Next. The version is the brand's own, or
                // 0 when it is null, with no +1, unlike the property updates above.
                CreaStrutturaNavigazione(Levels, products, de, nt, db, brand.LastUpdateVersion.GetValueOrDefault(), artsDB, 1, null, null, ref ret, ThreadID);
            }
            catch (Exception ex)
            {
                // Any exception reaching here forces the return value 2.
                ret++;
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Create navigation tree", ErrorID = 5181, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "Create navigation tree", ErrorID = 5181, ErrorMessage = ex.Message }.WriteToLog();
            }

            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();

            // Warnings from the recursion come back through ret, so any count above zero collapses
            // to 2.
            return ret > 0 ? 2 : ret;
        }




        /// <summary>
        /// Recursive worker for up to four levels. For each group in Levels (already in reverse
        /// order) it creates or reuses a section node under Parent and places the rows that end at
        /// that level. It then recurses into the next Lev column with the section as the new
        /// parent. The de parameter hides the field; CreateNavigationList passes the field itself,
        /// so AddRamo, which reads the field, works on the same lists.
        /// </summary>
        private void CreaStrutturaNavigazione(List<IGrouping<string, DataRow>> Levels, DataTable products, DataExchange de, NavigazioneTestata nt, IQuoteContext db, int versione, IDictionary<string, Articolo> artsDB, int livello, Navigazione Parent, Navigazione Next, ref int warnings, Guid? ThreadId)
        {
            try
            {
                // The first node created at this level chains to Next, which is whatever the
                // caller placed just before this level.
                var curPrec = Next;

                foreach (var l in Levels)
                {

                    // Aggiunge la navigazione
                    curPrec = AddRamo(Parent, curPrec, nt, l.FirstOrDefault(), versione, db, livello, ref warnings);
                    // A reused node is already in the list, so Contains keeps it from being queued
                    // twice.
                    if (curPrec != null && !de.Navigazione.Lista.Contains(curPrec)) de.Navigazione.Lista.Add(curPrec);

                    // Doubles single quotes for the DataTable.Select filter below: "O'Brien"
                    // becomes "O''Brien".
                    var key = l.Key.Replace("'", "''");

                    // Select Articoli in posizione
                    List<DataRow> tmpProducts = null;
                    // Below level 4, the articles placed here are rows whose next level is empty
                    // or null. At level 4, every row of the group is placed here.
                    if (livello < 4)
                        tmpProducts = products.Select($"Lev{livello} = '{key}' AND (Lev{livello + 1} = '' OR Lev{livello + 1} IS NULL)").ToList();
                    else
                        tmpProducts = l.ToList();
                    // Reversed for the same reason as the levels, so the chain built from them
                    // reads in the original order.
                    tmpProducts.Reverse();

                    Navigazione currArt = null;
                    // Its return value becomes the Next of the first sub-section created under
                    // this node, so the sub-sections chain on from it.
                    currArt = InsertNavigationArticles(tmpProducts, artsDB, de, curPrec, versione, nt, ref warnings);
                    if (livello < 4)
                    {
                        // Subtable per padre
                        var sp = products.Select($"Lev{livello} = '{key}'").CopyToDataTable();

                        // Ricerca sottolivelli
                        livello++;
                        // Sub-groups come from this group's rows keyed on the next Lev column,
                        // with the same blank removal and reversal as the top level.
                        var dt = l.GroupBy(a => a.Field<string>($"Lev{livello}")).OrderBy(a => a.Key).ToList();
                        dt.RemoveAll(a => String.IsNullOrWhiteSpace(a.Key));
                        if (dt.Count() > 0)
                        {
                            dt.Reverse();

                            // sp holds only rows under this key, so the deeper Select filters
                            // cannot pick up rows from another branch.
                            CreaStrutturaNavigazione(dt, sp, de, nt, db, versione, artsDB, livello, curPrec, currArt, ref warnings, ThreadId);
                        }
                        // Restored so that the next sibling at this level builds its filters with
                        // the right column numbers.
                        livello--;

                    }
                }
            }
            catch (Exception ex)
            {
                // An exception skips the remaining siblings at this level only; the calling level
                // catches nothing and goes on with its own next sibling.
                warnings++;

                if (ThreadId != null)
                    new DataExchangeWriteLog(ThreadId) { ProcessName = "Create navigation tree", ErrorID = 5166, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "Create navigation tree", ErrorID = 5166, ErrorMessage = ex.Message }.WriteToLog();

            }
        }


        /// <summary>
        /// Creates a section node unless a node with the same Parent and Next already exists. In
        /// that case it returns the existing node and adds nothing, and the caller then continues
        /// the chain from it. On error it logs the row's four level values and returns null.
        /// </summary>
        private Navigazione AddRamo(Navigazione padre, Navigazione next, NavigazioneTestata nt, DataRow Ramo, int Versione, IQuoteContext db, int livello, ref int warnings)
        {
            // The node is neither queued nor linked into the caller's lists here; only the section
            // article and its descriptions are added to de.
            Navigazione ret = null;
            try
            {

                // The match is on position only (the same parent and the same Next, compared by
                // Id, with null matching null), not on the level text. Only nodes already queued
                // in de.Navigazione.Lista can be found.
                var nSearch = de.Navigazione.Lista.Where(a => ((a.Parent == null && padre == null) || (a.Parent != null && padre != null && a.Parent.Id == padre.Id)) &&
                                                                ((a.Next == null && next == null) || (a.Next != null && next != null && a.Next.Id == next.Id))).FirstOrDefault();
                if (nSearch == null)
                {
                    // The section is an article of type Sezione owned by de.Brand, and it is
                    // queued before its descriptions are built so they can refer to it.
                    Articolo art = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = de.Brand,
                        RifBrand_Id = de.Brand.Id,
                        LastUpdateVersion = Versione
                    };
                    de.Articolo.Lista.Add(art); // Apre sezione Articolo per il livello
                    CreateBranchDescription(Ramo, art, Versione, livello, ref warnings);

                    ret = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = art,
                        Parent = padre,
                        Parent_Id = padre?.Id,
                        Next = next,
                        Next_Id = next?.Id
                    };
                }
                else
                    ret = nSearch;

            }
            catch (Exception ex)
            {
                warnings++;
                var w = new DataExchangeWriteLog();
                w.ProcessName = "AddRamo";
                // Logs all four level values of the row so the failing branch can be found in the
                // import data.
                w.ErrorMessage = $"{Ramo.Field<string>("Lev1")}-{Ramo.Field<string>("Lev2")}-{Ramo.Field<string>("Lev3")}-{Ramo.Field<string>("Lev4")}  {ex.Message}";
                w.WriteToLog();
                return null;
            }
            return ret;
        }
        /// <summary>
        /// Adds one short description per language code for a new section, read from column
        /// Lev{level}Desc{key} for each key in lingueSPecial. For example, key K at level 2 reads
        /// "Lev2DescK". Each description copies the section's status and version.
        /// </summary>
        private void CreateBranchDescription(DataRow Ramo, Articolo art, int versione, int livello, ref int warnings)
        {
            try
            {
                // Inserimento delle descrizioni del nuovo ramo
                foreach (KeyValuePair<string, List<string>> entry in lingueSPecial)
                {
                    try
                    {
                        // A missing column makes Field throw and a null value is thrown on
                        // purpose; both just skip this key.
                        var testV = Ramo.Field<string>($"Lev{livello}Desc{entry.Key}");
                        if (testV == null)
                            throw new Exception();
                    }
                    catch
                    {
                        continue;
                    }
                    foreach (var langCode in entry.Value)
                    {
                        // A language code not found in de.Lingua leaves lingua null, so reading
                        // lingua.Id throws and the outer catch abandons all remaining keys and
                        // languages for this section.
                        var lingua = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == langCode);
                        var fieldName = $"Lev{livello}Desc{entry.Key}";
                        ArticoloDescrizione ad = new ArticoloDescrizione()
                        {
                            DescrizBreve = Ramo.Field<string>(fieldName),
                            Status = art.Status,
                            Dataupdate = DateTime.UtcNow,
                            RifLanguage = lingua,
                            RifLanguage_Id = lingua.Id,
                            RifArticolo = art,
                            RifArticolo_Id = art.Id,
                            Id = Guid.NewGuid()
                        };
                        ad.LastUpdateVersion = art.LastUpdateVersion;
                        // Empty descriptions are built but not queued; only non-empty text reaches
                        // de.ArticoloDescrizione.
                        if (!ad.DescrizBreve.Equals(""))
                            de.ArticoloDescrizione.Lista.Add(ad);
                    }
                }

            }
            catch (Exception ex)
            {
                // One failure counts a single warning, however many descriptions were still to be
                // added.
                var w = new DataExchangeWriteLog()
                {
                    ProcessName = "CreateBranchDescription",
                    ErrorMessage = ex.Message,
                    ErrorID = 5167
                };
                w.WriteToLog();

                warnings++;
            }

        }
        #endregion

    }
}
