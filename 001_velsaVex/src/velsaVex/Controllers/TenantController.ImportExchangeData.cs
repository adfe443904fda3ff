/*
 * Imports the typed lists carried by a data-exchange object into the database named by the
 * "DataExchange" connection string, one list at a time and in the order given by the property
 * names. Each list is read by reflection from a public field of the exchange object. Offer rows
 * are first reordered by offer, and navigation lists outside offers are handed whole to a
 * hierarchy updater. Every other record has its entity references rewritten through a shared table
 * of old-to-new Ids, then is inserted only if it is not already present. In configuration
 * exchanges, new Id mappings found along the way are added to that table, so records imported
 * later see them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using velsaVex.Models;

namespace velsaVex.Controllers
{

    /// <summary>
    /// Controller preposto al Gestione di Tenant
    /// </summary>
    public partial class TenantController : ControllerBase<velsaVex.Models.Tenant>
    {
        /// <summary>
        /// appoggio holds tuples of (entity type name, old key as string, new Guid), and this
        /// method adds to it, so the caller's list grows. Order in properties matters: a mapping
        /// added while importing one list only affects lists processed after it, so referenced
        /// entities should be listed before the entities that point at them.
        /// </summary>
        private void ImportExchangeData(DataExchange.DataExchange obj, List<string> properties, List<Tuple<string, string , Guid>> appoggio, Guid CallerId)
        {
            try
            {
                // Fields are looked up on the runtime type, so a name in properties that is not a
                // public field of that type is skipped silently.
                Type t = obj.GetType();
                // The connection stays open for the whole import, and every count, insert and
                // update command below runs on it.
                SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DataExchange"].ConnectionString);
                conn.Open();
                // The one helper instance builds the insert and update commands, writes each
                // record and walks the navigation hierarchy, and is disposed after the loop.
                var appo = new velsaVex.DataExchange.DataExchangeUpdateDb();
                foreach (string prop in properties)
                {
                    // Each name in properties is used twice: as the field name on the exchange
                    // object and as the table name in the count query below.
                    FieldInfo field = t.GetField(prop);
                    if (field != null)
                    {
                        dynamic valore = field.GetValue(obj);
                        if (valore != null)
                        {
                            // Every exchange field is expected to expose a Lista member; it is
                            // read dynamically, so a field without one throws and is handled by
                            // the outer catch, which stops the whole import.
                            dynamic elementi = valore.Lista;
                            Type tipoLista = elementi.GetType();
                            // Only a concrete List<T> is processed; any other collection type, and
                            // any empty list, is skipped without touching the database.
                            if (tipoLista.IsGenericType && tipoLista.GetGenericTypeDefinition() == typeof(List<>))
                            {
                                IList d = (IList)elementi;
                                if (d != null && d.Count > 0)
                                {
                                    // Offer rows are rebuilt offer by offer: for each distinct
                                    // offer Id, CollectDescendantRighe gathers that offer's rows
                                    // into toAssgn, and the results are concatenated. With rows
                                    // from offers A and B, d becomes A's collected rows followed
                                    // by B's.
                                    if (d is List<velsaVex.Models.OffertaRiga>)
                                    {
                                        var lista = d as List<velsaVex.Models.OffertaRiga>;
                                        // A row whose RifIdOfferta is null throws here, and the
                                        // outer catch ends the import.
                                        List<Guid> ids = lista.Select(c => c.RifIdOfferta.Id).Distinct().ToList();
                                        List<velsaVex.Models.OffertaRiga> appoList = new List<velsaVex.Models.OffertaRiga>();

                                        foreach (Guid id in ids)
                                        {
                                            List<velsaVex.Models.OffertaRiga> toAssgn = new List<velsaVex.Models.OffertaRiga>();
                                            this.CollectDescendantRighe(d as List<velsaVex.Models.OffertaRiga>, ref toAssgn, null, null, id);
                                            appoList.AddRange(toAssgn);
                                        }
                                        // From here on d is the reordered list, but genericType
                                        // below still comes from the original list type, which is
                                        // the same OffertaRiga.
                                        d = appoList;
                                    }
                                    SqlCommand command = new SqlCommand();
                                    command.Connection = conn;
                                    command.CommandText = "";
                                    // The table name comes straight from the property name, and
                                    // the query counts rows with a given Id. It is used below to
                                    // decide whether a non-configuration record is inserted.
                                    command.CommandText = string.Format("SELECT COUNT([Id]) FROM [dbo].[{0}] WITH(NOLOCK) WHERE [Id] = @Id", prop);
                                    command.Prepare();
                                    command.Parameters.Clear();
                                    // The parameter starts as Guid.Empty and is overwritten with
                                    // each record's Id just before the count is run.
                                    var param = command.Parameters.AddWithValue("@Id", Guid.Empty);

                                    // Both commands are built from the first element only, so
                                    // every element of the list is assumed to share its shape. The
                                    // boolean chooses the insert form (true) or the update form
                                    // (false).
                                    dynamic insertCommand = appo.PreparaCommand(d[0], conn, true);
                                    dynamic updateCommand = appo.PreparaCommand(d[0], conn, false);
                                    if (obj.Type == DataExchange.DataExchangeType.Offer)
                                    {
                                        // For offer exchanges, offer headers reachable only
                                        // through navigation entries are added to the header list,
                                        // so they are imported along with it.
                                        if (prop.Equals("OffertaTestata", StringComparison.OrdinalIgnoreCase))
                                        {
                                            var fieldNav = t.GetField("Navigazione");
                                            if (fieldNav != null)
                                            {
                                                var listaNav = fieldNav.GetValue(obj) as DataExchange.DataExchangeElement<velsaVex.Models.Navigazione>;
                                                if (listaNav.Lista.Count > 0)
                                                {
                                                    // Navigation entries with no header give null here
                                                    // and are skipped in the loop below.
                                                    List<velsaVex.Models.OffertaTestata> appoTestate = listaNav.Lista.Select(c => c.OffertaTestata).ToList();
                                                    List<velsaVex.Models.OffertaTestata> offTestate = d as List<velsaVex.Models.OffertaTestata>;
                                                    // The Id set is taken once, before any header is
                                                    // added. A header is appended only when its Id is
                                                    // not among the headers already in the exchange
                                                    // list.
                                                    List<Guid> ids = offTestate.Select(c => c.Id).ToList();
                                                    foreach (var item in appoTestate)
                                                    {
                                                        if (item != null)
                                                        {
                                                            if (!ids.Contains(item.Id))
                                                            {
                                                                d.Add(item);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Outside offer exchanges, the navigation list is passed whole
                                    // to UpdateNavigationHierarchy with a fresh Id map and
                                    // CallerId, and the per-record loop below is not used for it.
                                    // In offer exchanges, navigation records take the ordinary
                                    // per-record path.
                                    if (prop.Equals("Navigazione", StringComparison.OrdinalIgnoreCase) && obj.Type != DataExchange.DataExchangeType.Offer)
                                    {

                                        appo.UpdateNavigationHierarchy(d as List<velsaVex.Models.Navigazione>, null, new Dictionary<Guid, Guid>(), insertCommand, updateCommand, null, null, CallerId, 0, false);
                                    }
                                    else
                                    {
                                        // The element type's properties are read once per list.
                                        // The remapping below only looks at those whose names end
                                        // in "Id".
                                        var genericType = tipoLista.GetGenericArguments()[0];
                                        List<PropertyInfo> properti = genericType.GetProperties().ToList();

                                        foreach (var record in d)
                                        {
                                            // A Brand whose Descrizione is "Iper", compared
                                            // case-insensitively, is skipped: it is neither
                                            // remapped nor written. A null Descrizione on a Brand
                                            // would throw here.
                                            if (record is velsaVex.Models.Brand && (record as velsaVex.Models.Brand).Descrizione.Equals("Iper", StringComparison.OrdinalIgnoreCase))
                                            {
                                            }
                                            else
                                            {
                                                // The next three checks likewise skip one fixed
                                                // LoginUser, one fixed Workgroup and one fixed
                                                // Tenant, matched by hard-coded Id.
                                                if (record is velsaVex.Models.LoginUser && (record as velsaVex.Models.LoginUser).Id == new Guid("79DC11A2-E30D-462D-B380-5344BFB710F8"))
                                                {
                                                }
                                                else
                                                {
                                                    if (record is velsaVex.Models.Workgroup && (record as velsaVex.Models.Workgroup).Id == new Guid("A74B0A3C-9DA5-4E69-B330-91F128FD6314"))
                                                    {
                                                    }
                                                    else
                                                    {
                                                        if (record is velsaVex.Models.Tenant && (record as velsaVex.Models.Tenant).Id == new Guid("27BAE9C2-4F89-44C1-A3A2-C92B097CC184"))
                                                        {
                                                        }
                                                        else
                                                        {
                                                            // Remapping tries every mapping against every
                                                            // "Id"-suffixed property of the record. Example:
                                                            // with the mapping ("Workgroup", "X", N), a property
                                                            // holding a Workgroup whose Id prints as "X" is
                                                            // replaced by a new Workgroup that carries only Id
                                                            // N.
                                                            foreach (var remap in appoggio)
                                                            {

                                                                // The property is read by name again from the
                                                                // element type. A property holding a value of a
                                                                // different entity type makes the "as" cast give
                                                                // null, so the comparison fails and that mapping
                                                                // does not apply.
                                                                foreach (var pagg in properti.Where(c => c.Name.EndsWith("Id")).ToList())
                                                                {
                                                                    var idProperty = genericType.GetProperty(pagg.Name);
                                                                    if (idProperty != null)
                                                                    {
                                                                        object referenced = idProperty.GetValue(record);
                                                                        if (referenced != null)
                                                                        {
                                                                            // Each branch ends with continue once it matches,
                                                                            // which moves on to the next property, so at most
                                                                            // one mapping kind rewrites a property in one pass.
                                                                            // Later mappings in appoggio can still match the new
                                                                            // object on the following outer iterations.
                                                                            if (remap.Item1 == "Tenant")
                                                                            {
                                                                                if ((referenced as velsaVex.Models.Tenant)?.Id.ToString() == remap.Item2)
                                                                                {
                                                                                    idProperty.SetValue(record, new Tenant() { Id = remap.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (remap.Item1 == "Workgroup" && referenced != null)
                                                                            {
                                                                                if ((referenced as velsaVex.Models.Workgroup)?.Id.ToString() == remap.Item2)
                                                                                {
                                                                                    idProperty.SetValue(record, new Workgroup() { Id = remap.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (remap.Item1 == "LoginUser" && referenced != null)
                                                                            {
                                                                                if ((referenced as velsaVex.Models.LoginUser)?.Id.ToString() == remap.Item2)
                                                                                {
                                                                                    idProperty.SetValue(record, new LoginUser() { Id = remap.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if(remap.Item1 == "Ruolo" && referenced!=null)
                                                                            {
                                                                                if ((referenced as velsaVex.Models.Ruolo)?.Id.ToString() == remap.Item2)
                                                                                {
                                                                                    idProperty.SetValue(record, new Ruolo() { Id = remap.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (remap.Item1 == "WorkgroupUtente" && referenced != null)
                                                                            {
                                                                                if ((referenced as velsaVex.Models.WorkgroupUtente)?.Id.ToString() == remap.Item2)
                                                                                {
                                                                                    idProperty.SetValue(record, new WorkgroupUtente() { Id = remap.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (remap.Item1 == "NavigazioneTestata" && referenced != null)
                                                                            {
                                                                                if ((referenced as velsaVex.Models.NavigazioneTestata)?.Id.ToString() == remap.Item2)
                                                                                {
                                                                                    idProperty.SetValue(record, new NavigazioneTestata() { Id = remap.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (remap.Item1 == "PermessoRuolo" && referenced != null)
                                                                            {
                                                                                if ((referenced as velsaVex.Models.PermessoRuolo)?.Id.ToString() == remap.Item2)
                                                                                {
                                                                                    idProperty.SetValue(record, new PermessoRuolo() { Id = remap.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            // Permesso is the one kind matched by its Codice
                                                                            // instead of its Id. Its replacement still gets the
                                                                            // mapped Guid as Id.
                                                                            if (remap.Item1 == "Permesso" && referenced != null)
                                                                            {
                                                                                if ((referenced as velsaVex.Models.Permesso)?.Codice == remap.Item2)
                                                                                {
                                                                                    idProperty.SetValue(record, new Permesso() { Id = remap.Item3 });
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            // Configuration records go through
                                                            // ControllaIdReadonly, which returns either null or
                                                            // a flag plus a Guid. A null result means the record
                                                            // is neither renamed nor written.
                                                            if (obj.Type == DataExchange.DataExchangeType.Configuration)
                                                            {
                                                                // The count command is passed along so the check can
                                                                // run against the same table and connection.
                                                                var idResult = ControllaIdReadonly(record, command);
                                                                if (idResult != null)
                                                                {
                                                                    var idProperty = genericType.GetProperty("Id");
                                                                    if (idProperty != null)
                                                                    {
                                                                        var iD = idProperty.GetValue(record, null);
                                                                        // The record takes the Guid returned by the check as
                                                                        // its Id, and the pair (type name, previous Id, new
                                                                        // Id) is recorded so that records imported later
                                                                        // pointing at the old Id are redirected.
                                                                        idProperty.SetValue(record, idResult.Item2, null);
                                                                        // The tuple is added after this record's own
                                                                        // remapping pass, so it affects only records
                                                                        // processed after it, including later records in the
                                                                        // same list.
                                                                        appoggio.Add(new Tuple<string, string, Guid>(record.GetType().Name, iD.ToString(), idResult.Item2));
                                                                    }
                                                                    // The mapping is kept even when the flag is false;
                                                                    // only a true flag leads to a write.
                                                                    if (idResult.Item1)
                                                                    {
                                                                        try
                                                                        {
                                                                            // The last argument is the new Id of the first
                                                                            // mapping recorded for this record's type name, or
                                                                            // null if there is none. A failure writing one
                                                                            // record is ignored and the import goes on with the
                                                                            // next record.
                                                                            appo.NewAggiornaDatabase(record, true, insertCommand, updateCommand, CallerId, appoggio.FirstOrDefault(c => c.Item1.Equals(record.GetType().Name))?.Item3);
                                                                        }
                                                                        catch (Exception)
                                                                        {
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Int32 count = 0;
                                                                // For lists named "Ruolo" the existence check is not
                                                                // run, so count stays 0 and every such record is
                                                                // sent to NewAggiornaDatabase.
                                                                if (prop != "Ruolo")
                                                                {
                                                                    var idProperty = genericType.GetProperty("Id");
                                                                    param.SqlValue = (Guid)idProperty.GetValue(record, null);
                                                                    count = (int)command.ExecuteScalar();
                                                                }

                                                                // Records whose Id already exists in the table are
                                                                // left as they are. Only missing ones are written,
                                                                // each with the insert flag set.
                                                                if (count == 0)
                                                                {
                                                                    try
                                                                    {

                                                                        // Here too a failure on one record is discarded
                                                                        // without logging, and the loop continues.
                                                                        appo.NewAggiornaDatabase(record, true, insertCommand, updateCommand, CallerId, appoggio.FirstOrDefault(c => c.Item1.Equals(record.GetType().Name))?.Item3);
                                                                    }
                                                                    catch (Exception) { }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // The insert and update commands belong to this one list and
                                    // are released before the next property is processed.
                                    insertCommand.Dispose();
                                    updateCommand.Dispose();
                                }
                            }
                        }
                    }
                }
                // The helper is disposed only on the normal path; an exception jumps straight to
                // the logging below.
                appo.Dispose();
            }
            catch (Exception ex)
            {
                // Any exception that escapes the loops ends the whole import with error 6061. The
                // message is written twice, once tied to CallerId and once through the default
                // logger.
                new DataExchange.DataExchangeWriteLog(CallerId, null, true) { ErrorID = 6061, ErrorMessage = ex.Message }.Write();
                new DataExchange.DataExchangeWriteLog() { ErrorID = 6061, ErrorMessage = ex.Message }.Write();
            }
        }
    }
}
