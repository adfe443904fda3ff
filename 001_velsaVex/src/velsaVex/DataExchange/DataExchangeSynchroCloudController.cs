/*
 * Exposes two GET endpoints that copy brands, their price lists and those lists' prices from the
 * IQuoteContext entity model into the database reached through the DbIQuote connection string.
 * RunSynchro walks each selected brand, first bringing its parent brand and then the brand itself
 * up to date, and only then moves on to the brand's price lists and each list's prices. For every
 * level it reads the target's Id and LastUpdateVersion pairs and compares them with the entities:
 * a missing row is sent through the insert command, a differing version through the update
 * command, and an equal version is left alone. All commands share one open SqlConnection for the
 * whole run. Failures are written through DataExchangeWriteLog rather than returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;
using Newtonsoft.Json;
using System.Web.Http.Description;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Inherits BuildSqlCommand and UpdateDatabase from DataExchangeBaseController; every write in
    /// this class goes through those two calls.
    /// </summary>
    public class DataExchangeSynchroCloudController : DataExchangeBaseController
    {
        /// <summary>
        /// Synchronises every brand. It returns true whenever RunSynchro returns, even if errors
        /// were logged inside it; only an exception from opening the connection reaches the caller.
        /// </summary>
        [HttpGet]
        [Route("api/DataExchangeSynchroCloud/SynchroCloudFull")]
        public bool SynchroCloud()
        {
            this.RunSynchro(null);
            return true;
        }

        /// <summary>
        /// Synchronises only brands whose Descrizione matches BrandName ignoring case; a null or
        /// empty name falls through to the full run.
        /// </summary>
        [Route("api/DataExchangeSynchroCloud/SynchroCloud/{BrandName}")]
        [HttpGet]
        public bool SynchroCloud(string BrandName)
        {
            this.RunSynchro(BrandName);
            return true;
        }

        /// <summary>
        /// Runs the whole synchronisation on a single connection that the finally block closes. Any
        /// exception inside the brand loop is logged with ErrorID 5690 and ends the run, so brands
        /// after the failing one are not processed.
        /// </summary>
        internal void RunSynchro(string BrandName = null)
        {
            int intHeader = 0;

            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DbIQuote"].ConnectionString))
            {
                conn.Open();

                try
                {
                    IQuoteContext db = new IQuoteContext();
                    DataExchange dataexchange = new DataExchange(DataExchangeType.Article);

                    if (!String.IsNullOrEmpty(BrandName))
                    {
                        dataexchange.Brands.Lista = db.Brands.Include("Parent").Where(p => p.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase)).ToList();
                    }
                    else
                    {
                        dataexchange.Brands.Lista = db.Brands.Include("Parent").ToList();
                    }

                    foreach (var Brand in dataexchange.Brands.Lista)
                    {
                        // These three commands exist only for the current brand and are disposed
                        // before the price list stage.
                        SqlCommand sqlcmdUpdBrandsCloud = new SqlCommand();
                        SqlCommand sqlcmdInsBrandsCloud = new SqlCommand();
                        SqlCommand sqlcmdLastUpdVersion = new SqlCommand();

                        sqlcmdLastUpdVersion.Connection = conn;
                        sqlcmdLastUpdVersion.CommandText = "SELECT LastUpdateVersion FROM Brands WHERE Id = @ID";
                        sqlcmdLastUpdVersion.CommandTimeout = 600;

                        SqlParameter sqlparLUVBrand = sqlcmdLastUpdVersion.Parameters.Add("@ID", SqlDbType.UniqueIdentifier);
                        sqlparLUVBrand.Value = Brand.Id;
                        sqlparLUVBrand.Direction = ParameterDirection.Input;

                        // The same prepared command is reused for the parent and then the brand by
                        // changing only the @ID value, so the parameter must be reset before each
                        // CompareBrandVersion call.
                        sqlcmdLastUpdVersion.Prepare();

                        sqlcmdUpdBrandsCloud = BuildSqlCommand(Brand, conn, false);
                        sqlcmdInsBrandsCloud = BuildSqlCommand(Brand, conn, true);

                        // The parent is brought up to date before the child. If writing the parent
                        // fails, the child and all of its price lists are skipped for this run.
                        if (Brand.Parent != null)
                        {
                            sqlparLUVBrand.Value = Brand.Parent.Id;

                            intHeader = CompareBrandVersion(sqlcmdLastUpdVersion, Brand.Parent);

                            if (intHeader > 0)
                            {
                                // A result of 2 (no row in the target) selects the command built
                                // with true; 1 selects the other one. 0 and the error value -1
                                // both write nothing.
                                if (!UpdateDatabase(Brand.Parent, (intHeader == 2 ? sqlcmdInsBrandsCloud : sqlcmdUpdBrandsCloud)))
                                {
                                    sqlcmdUpdBrandsCloud.Dispose();
                                    sqlcmdInsBrandsCloud.Dispose();
                                    sqlcmdLastUpdVersion.Dispose();
                                    continue;
                                }
                            }
                        }

                        // The parameter still holds the parent's Id at this point and must be set
                        // back to the brand's own Id.
                        sqlparLUVBrand.Value = Brand.Id;

                        intHeader = CompareBrandVersion(sqlcmdLastUpdVersion, Brand);

                        if (intHeader > 0)
                        {
                            if (!UpdateDatabase(Brand, (intHeader == 2 ? sqlcmdInsBrandsCloud : sqlcmdUpdBrandsCloud)))
                            {
                                sqlcmdUpdBrandsCloud.Dispose();
                                sqlcmdInsBrandsCloud.Dispose();
                                sqlcmdLastUpdVersion.Dispose();
                                continue;
                            }
                        }

                        sqlcmdUpdBrandsCloud.Dispose();
                        sqlcmdInsBrandsCloud.Dispose();
                        sqlcmdLastUpdVersion.Dispose();

                        List<Tuple<Guid, int?>> listLastUpdateVersion = new List<Tuple<Guid, int?>>();

                        // *********************************************
                        // Listini
                        // *********************************************
                        dataexchange = new DataExchange(DataExchangeType.PriceList);


                        sqlcmdLastUpdVersion = new SqlCommand();
                        sqlcmdLastUpdVersion.Connection = conn;
                        sqlcmdLastUpdVersion.CommandText = "SELECT Id, LastUpdateVersion FROM Listini where Status = 5 and IdBrand = @IdBrand";

                        // The target query only returns price lists with Status 5. Local lists
                        // whose target row has another status are therefore absent from this list
                        // and go through the insert command. A null result means the read failed,
                        // and the brand's price lists and prices are skipped.
                        listLastUpdateVersion = LoadIdVersions(sqlcmdLastUpdVersion, Brand.Id);

                        if (listLastUpdateVersion == null)
                        {
                            sqlcmdLastUpdVersion.Dispose();
                            continue;
                        }

                        dataexchange.Listino.Lista = db.Listini.Include("RifIdBrand").Include("Albero").Include("Valuta").Where(p => p.RifIdBrand.Id == Brand.Id).ToList();

                        if (dataexchange.Listino.Lista.Count > 0)
                        {
                            // Both commands are built once from the first price list and then
                            // reused for every list of the brand.
                            SqlCommand sqlcmdUdpListiniCloud = BuildSqlCommand(dataexchange.Listino.Lista[0], conn, false);
                            SqlCommand sqlcmdInsListiniCloud = BuildSqlCommand(dataexchange.Listino.Lista[0], conn, true);

                            foreach (var Listino in dataexchange.Listino.Lista)
                            {
                                // Se la versione non sono gli stessi allora aggiorno

                                if (!listLastUpdateVersion.Any(p => p.Item1 == Listino.Id))
                                {
                                    if (!UpdateDatabase(Listino, sqlcmdInsListiniCloud))
                                    {

                                    }
                                }
                                else if (!listLastUpdateVersion.Any(p => p.Item1 == Listino.Id && p.Item2 == Listino.LastUpdateVersion))
                                {
                                    bool t = UpdateDatabase(Listino, sqlcmdUdpListiniCloud);
                                }
                            }

                            sqlcmdUdpListiniCloud.Dispose();
                            sqlcmdInsListiniCloud.Dispose();
                        }

                        sqlcmdLastUpdVersion.Dispose();


                        // *********************************************
                        // Prezzi di listino
                        // *********************************************

                        listLastUpdateVersion.Clear();

                        sqlcmdLastUpdVersion = new SqlCommand();
                        sqlcmdLastUpdVersion.Connection = conn;
                        sqlcmdLastUpdVersion.CommandText = "SELECT Id, LastUpdateVersion FROM PrezziListino where Listino = @idListino and  (Status is null or Status <> 4)";

                        SqlParameter sqlparIdListino = sqlcmdLastUpdVersion.Parameters.Add("@idListino", SqlDbType.UniqueIdentifier);
                        sqlparIdListino.Direction = ParameterDirection.Input;
                        // This initial value only lets Prepare run; LoadIdVersionsByParameter
                        // writes the real price list Id before each execution.
                        sqlparIdListino.Value = Guid.Empty;

                        sqlcmdLastUpdVersion.Prepare();

                        SqlCommand sqlcmdDel = new SqlCommand();
                        sqlcmdDel.Connection = conn;
                        sqlcmdDel.CommandText = "DELETE FROM PrezziListino where Id = @id";

                        SqlParameter sqlparIdDel = sqlcmdDel.Parameters.Add("@id", SqlDbType.UniqueIdentifier);
                        sqlparIdDel.Direction = ParameterDirection.Input;
                        sqlparIdDel.Value = Guid.Empty;

                        sqlcmdDel.Prepare();

                        // Iterates the same price lists loaded above, so a brand with no price
                        // lists skips this stage entirely.
                        foreach (var Listino in dataexchange.Listino.Lista)
                        {

                            // The list reflects target prices whose Status is null or not 4. A
                            // null result skips only this price list.
                            listLastUpdateVersion = LoadIdVersionsByParameter(sqlcmdLastUpdVersion, Listino.Id, "@idListino");

                            if (listLastUpdateVersion == null)
                                continue;

                            dataexchange.PrezzoListino.Lista = db.PrezziListini.Include("Listino").Include("Articolo").Where(p => p.Listino.Id == Listino.Id).ToList();

                            if (dataexchange.PrezzoListino.Lista.Count > 0)
                            {
                                SqlCommand sqlcmdUpdPriceCloud = BuildSqlCommand(dataexchange.PrezzoListino.Lista[0], conn, false);
                                SqlCommand sqlcmdInsPriceCloud = BuildSqlCommand(dataexchange.PrezzoListino.Lista[0], conn, true);

                                foreach (PrezzoListino pricelist in dataexchange.PrezzoListino.Lista)
                                {
                                    // Prices that are not marked Cancellato follow the same
                                    // insert-or-update rule as the price lists. A Cancellato price
                                    // is deleted only when its Id appears in the target list;
                                    // otherwise nothing is sent.
                                    if (pricelist.Status.GetValueOrDefault() != Stato.Cancellato)
                                    {
                                        // Se la versione non sono gli stessi allora aggiorno

                                        if (!listLastUpdateVersion.Any(p => p.Item1 == pricelist.Id))
                                        {
                                            if (!UpdateDatabase(pricelist, sqlcmdInsPriceCloud))
                                            {

                                            }
                                        }
                                        else if (!listLastUpdateVersion.Any(p => p.Item1 == pricelist.Id && p.Item2 == pricelist.LastUpdateVersion))
                                        {
                                            if (!UpdateDatabase(pricelist, sqlcmdUpdPriceCloud))
                                            {

                                            }
                                        }
                                    }
                                    else if(pricelist.Status.GetValueOrDefault() == Stato.Cancellato && listLastUpdateVersion.Any(p => p.Item1 == pricelist.Id)) // Cancella il prezzo - se presente
                                    {
                                        sqlparIdDel.Value = pricelist.Id;

                                        // Non ho bisogno di aggiornare il campo LastUpdateVersion, perché cancello il record
                                        try
                                        {
                                            // A failed delete is ignored here, so the loop
                                            // continues with the next price.
                                            int rows = sqlcmdDel.ExecuteNonQuery();
                                        }
                                        catch (Exception)
                                        {

                                        }

                                        
                                    }
                                }

                                sqlcmdUpdPriceCloud.Dispose();
                                sqlcmdInsPriceCloud.Dispose();
                            }

                            // Clears the list so the next price list starts from its own freshly
                            // loaded pairs.
                            listLastUpdateVersion.Clear();
                        }

                        sqlcmdDel.Dispose();
                        sqlcmdLastUpdVersion.Dispose();
                    }
                    return;
                }
                catch (Exception exc)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "DataExchangeWorkFlowApiController - SynchroCloud",
                        ErrorMessage = exc.Message,
                        ErrorID = 5690
                    }.WriteLogEntry();

                    return;
                }
                finally
                {
                    conn.Close();
                }

            }
        }

        /// <summary>
        /// Returns 0 when the target row exists with the same version, 1 when it exists with a
        /// different one, 2 when no row is returned, and -1 after a logged error. Null versions on
        /// either side count as 0, so a local null against a target 0 yields 0. If several rows
        /// came back, the last one read decides.
        /// </summary>
        internal int CompareBrandVersion(SqlCommand sqlCmd, Brand Brand)
        {
            SqlDataReader SqlDR = null;
            try
            {
                SqlDR = sqlCmd.ExecuteReader();

                int? LastVersion = null;
                bool found = false;

                while (SqlDR.Read())
                {
                    LastVersion = SqlDR["LastUpdateVersion"] as int?;
                    found = true;
                }

                SqlDR.Close();

                if (found)
                {
                    // Compares through GetValueOrDefault, unlike the price list checks, which
                    // compare the nullable values directly.
                    if (Brand.LastUpdateVersion.GetValueOrDefault() == LastVersion.GetValueOrDefault())
                    {
                        return 0;
                    }
                }

                if (found)
                {
                    if (Brand.LastUpdateVersion.GetValueOrDefault() != LastVersion.GetValueOrDefault())
                    {
                        return 1;
                    }
                }

                if (!found)
                {
                    return 2;
                }
            }
            catch (Exception exc)
            { 
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeWorkFlowApiController - GetLastVersionFromBrand",
                    ErrorMessage = exc.Message,
                    ErrorID = 5689
                }.WriteLogEntry();

                SqlDR?.Close();
            }

            return -1;
        }

        internal List<Tuple<Guid,int?>> LoadIdVersions(SqlCommand sqlCmd, Guid? guidMasterID)
        {
            List<Tuple<Guid, int?>> listLastUpdVersion = new List<Tuple<Guid, int?>>();

            SqlDataReader SqlDR = null;

            try
            {
                if (guidMasterID != null)
                {
                    SqlParameter sqlparIdListino = sqlCmd.Parameters.Add("@IdBrand", SqlDbType.UniqueIdentifier);
                    sqlparIdListino.Direction = ParameterDirection.Input;
                    sqlparIdListino.Value = guidMasterID;
                }

                SqlDR = sqlCmd.ExecuteReader();

                while (SqlDR.Read())
                {
                    // Id must be a non-null uniqueidentifier for the cast, while a DBNull version
                    // becomes null through the as cast.
                    listLastUpdVersion.Add(new Tuple<Guid, int?>((Guid)SqlDR["Id"], SqlDR["LastUpdateVersion"] as int?));
                }

                SqlDR.Close();

                return listLastUpdVersion;
            }
            catch (Exception exc)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeWorkFlowApiController - GetListLastVersion - " +  sqlCmd.CommandText + " - " + ((guidMasterID == null) ? Guid.Empty.ToString() : guidMasterID.ToString()),
                    ErrorMessage = exc.Message,
                    ErrorID = 5688
                }.WriteLogEntry();

                SqlDR?.Close();

                return null;
            }   
        }

        /// <summary>
        /// Does the same as LoadIdVersions, but sets the value of an existing named parameter, so a
        /// prepared command can be run once per master Id. When guidMasterID is null, the parameter
        /// keeps whatever value it held before.
        /// </summary>
        internal List<Tuple<Guid, int?>> LoadIdVersionsByParameter(SqlCommand sqlCmd, Guid? guidMasterID, string sqlPar)
        {
            List<Tuple<Guid, int?>> listLastUpdVersion = new List<Tuple<Guid, int?>>();
            SqlDataReader SqlDR = null;

            try
            {
                if (guidMasterID != null)
                {
                    sqlCmd.Parameters[sqlPar].Value = guidMasterID;
                }

                SqlDR = sqlCmd.ExecuteReader();

                while (SqlDR.Read())
                {
                    listLastUpdVersion.Add(new Tuple<Guid, int?>((Guid)SqlDR["Id"], SqlDR["LastUpdateVersion"] as int?));
                }

                SqlDR.Close();

                return listLastUpdVersion;
            }
            catch (Exception exc)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeWorkFlowApiController - GetListLastVersion-sqlPar - " + sqlCmd.CommandText,
                    ErrorMessage = exc.Message,
                    ErrorID = 5687
                }.WriteLogEntry();

                SqlDR?.Close();

                return null;
            }
        }

        /// <summary>
        /// Inserts a navigation tree depth-first, starting with the nodes whose parent is
        /// myPrevious (null selects the roots). Within one set of siblings it begins at the node
        /// with no Next, then takes the node whose Next points to the one just handled. For A→B→C,
        /// this sends C, then B, then A, each followed by its whole subtree. Siblings that cannot
        /// be reached backwards from that tail are never sent. A failed insert throws, which aborts
        /// the remaining tree.
        /// </summary>
        internal void SynchroNavigationTree(List<Navigazione> listNavigazione, Guid? myPrevious, IDictionary<Guid, Guid> dictrootid, SqlCommand sqlcmdInsNavigazioneCloud, SqlCommand sqlcmdUdpNavigazioneCloud, Guid? Brand, double Count)
        {
            // The query is lazy and is evaluated again by Count and by each FirstOrDefault below.
            var kidsOfNav = listNavigazione.Where(p => ((myPrevious == null && p.Parent == null) || (myPrevious != null && p.Parent?.Id == myPrevious)));

            if (kidsOfNav != null)
            {
                if (kidsOfNav.Count() > 0)
                {
                    Guid? curNavigazione = null;

                    // curNavigazione is captured by the lambda, so each FirstOrDefault looks for
                    // the sibling whose Next is the node handled in the previous pass. The loop
                    // ends when none matches.
                    for (Navigazione nav = kidsOfNav.FirstOrDefault(p => ((curNavigazione == null && p.Next == null) || (curNavigazione != null && p.Next?.Id == curNavigazione))); nav != null; nav = kidsOfNav.FirstOrDefault(p => ((curNavigazione == null && p.Next == null) || (curNavigazione != null && p.Next?.Id == curNavigazione))))
                    {
                        curNavigazione = nav.Id;

                        if (!this.UpdateDatabase(nav, sqlcmdInsNavigazioneCloud))
                            throw new Exception($"Errore nell'aggiornamento del database - {sqlcmdInsNavigazioneCloud.CommandText}");

                        // Sub
                        SynchroNavigationTree(listNavigazione, nav.Id, dictrootid, sqlcmdInsNavigazioneCloud, sqlcmdUdpNavigazioneCloud, Brand, Count);
                    }
                }
            }
        }
    }
}
