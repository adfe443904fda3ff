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
        private void ImportExchangeData(DataExchange.DataExchange obj, List<string> properties, List<Tuple<string, string , Guid>> appoggio, Guid CallerId)
        {
            try
            {
                Type t = obj.GetType();
                SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DataExchange"].ConnectionString);
                conn.Open();
                var appo = new velsaVex.DataExchange.DataExchangeUpdateDb();
                foreach (string prop in properties)
                {
                    FieldInfo field = t.GetField(prop);
                    if (field != null)
                    {
                        dynamic valore = field.GetValue(obj);
                        if (valore != null)
                        {
                            dynamic elementi = valore.Lista;
                            Type tipoLista = elementi.GetType();
                            if (tipoLista.IsGenericType && tipoLista.GetGenericTypeDefinition() == typeof(List<>))
                            {
                                IList d = (IList)elementi;
                                if (d != null && d.Count > 0)
                                {
                                    if (d is List<velsaVex.Models.OffertaRiga>)
                                    {
                                        var lista = d as List<velsaVex.Models.OffertaRiga>;
                                        List<Guid> ids = lista.Select(c => c.RifIdOfferta.Id).Distinct().ToList();
                                        List<velsaVex.Models.OffertaRiga> appoList = new List<velsaVex.Models.OffertaRiga>();

                                        foreach (Guid id in ids)
                                        {
                                            List<velsaVex.Models.OffertaRiga> toAssgn = new List<velsaVex.Models.OffertaRiga>();
                                            this.CollectDescendantRighe(d as List<velsaVex.Models.OffertaRiga>, ref toAssgn, null, null, id);
                                            appoList.AddRange(toAssgn);
                                        }
                                        d = appoList;
                                    }
                                    SqlCommand command = new SqlCommand();
                                    command.Connection = conn;
                                    command.CommandText = "";
                                    command.CommandText = string.Format("SELECT COUNT([Id]) FROM [dbo].[{0}] WITH(NOLOCK) WHERE [Id] = @Id", prop);
                                    command.Prepare();
                                    command.Parameters.Clear();
                                    var param = command.Parameters.AddWithValue("@Id", Guid.Empty);

                                    dynamic insertCommand = appo.PreparaCommand(d[0], conn, true);
                                    dynamic updateCommand = appo.PreparaCommand(d[0], conn, false);
                                    if (obj.Type == DataExchange.DataExchangeType.Offer)
                                    {
                                        if (prop.Equals("OffertaTestata", StringComparison.OrdinalIgnoreCase))
                                        {
                                            var fieldNav = t.GetField("Navigazione");
                                            if (fieldNav != null)
                                            {
                                                var listaNav = fieldNav.GetValue(obj) as DataExchange.DataExchangeElement<velsaVex.Models.Navigazione>;
                                                if (listaNav.Lista.Count > 0)
                                                {
                                                    List<velsaVex.Models.OffertaTestata> appoTestate = listaNav.Lista.Select(c => c.OffertaTestata).ToList();
                                                    List<velsaVex.Models.OffertaTestata> offTestate = d as List<velsaVex.Models.OffertaTestata>;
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
                                    if (prop.Equals("Navigazione", StringComparison.OrdinalIgnoreCase) && obj.Type != DataExchange.DataExchangeType.Offer)
                                    {

                                        appo.UpdateNavigationHierarchy(d as List<velsaVex.Models.Navigazione>, null, new Dictionary<Guid, Guid>(), insertCommand, updateCommand, null, null, CallerId, 0, false);
                                    }
                                    else
                                    {
                                        var genericType = tipoLista.GetGenericArguments()[0];
                                        List<PropertyInfo> properti = genericType.GetProperties().ToList();

                                        foreach (var obj2 in d)
                                        {
                                            if (obj2 is velsaVex.Models.Brand && (obj2 as velsaVex.Models.Brand).Descrizione.Equals("Iper", StringComparison.OrdinalIgnoreCase))
                                            {
                                            }
                                            else
                                            {
                                                if (obj2 is velsaVex.Models.LoginUser && (obj2 as velsaVex.Models.LoginUser).Id == new Guid("79DC11A2-E30D-462D-B380-5344BFB710F8"))
                                                {
                                                }
                                                else
                                                {
                                                    if (obj2 is velsaVex.Models.Workgroup && (obj2 as velsaVex.Models.Workgroup).Id == new Guid("A74B0A3C-9DA5-4E69-B330-91F128FD6314"))
                                                    {
                                                    }
                                                    else
                                                    {
                                                        if (obj2 is velsaVex.Models.Tenant && (obj2 as velsaVex.Models.Tenant).Id == new Guid("27BAE9C2-4F89-44C1-A3A2-C92B097CC184"))
                                                        {
                                                        }
                                                        else
                                                        {
                                                            foreach (var prop2 in appoggio)
                                                            {

                                                                foreach (var pagg in properti.Where(c => c.Name.EndsWith("Id")).ToList())
                                                                {
                                                                    var prop11 = pagg;
                                                                    var prop1 = genericType.GetProperty(prop11.Name);
                                                                    if (prop1 != null)
                                                                    {
                                                                        object id1 = prop1.GetValue(obj2);
                                                                        if (id1 != null)
                                                                        {
                                                                            if (prop2.Item1 == "Tenant")
                                                                            {
                                                                                if ((id1 as velsaVex.Models.Tenant)?.Id.ToString() == prop2.Item2)
                                                                                {
                                                                                    prop1.SetValue(obj2, new Tenant() { Id = prop2.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (prop2.Item1 == "Workgroup" && id1 != null)
                                                                            {
                                                                                if ((id1 as velsaVex.Models.Workgroup)?.Id.ToString() == prop2.Item2)
                                                                                {
                                                                                    prop1.SetValue(obj2, new Workgroup() { Id = prop2.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (prop2.Item1 == "LoginUser" && id1 != null)
                                                                            {
                                                                                if ((id1 as velsaVex.Models.LoginUser)?.Id.ToString() == prop2.Item2)
                                                                                {
                                                                                    prop1.SetValue(obj2, new LoginUser() { Id = prop2.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if(prop2.Item1 == "Ruolo" && id1!=null)
                                                                            {
                                                                                if ((id1 as velsaVex.Models.Ruolo)?.Id.ToString() == prop2.Item2)
                                                                                {
                                                                                    prop1.SetValue(obj2, new Ruolo() { Id = prop2.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (prop2.Item1 == "WorkgroupUtente" && id1 != null)
                                                                            {
                                                                                if ((id1 as velsaVex.Models.WorkgroupUtente)?.Id.ToString() == prop2.Item2)
                                                                                {
                                                                                    prop1.SetValue(obj2, new WorkgroupUtente() { Id = prop2.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (prop2.Item1 == "NavigazioneTestata" && id1 != null)
                                                                            {
                                                                                if ((id1 as velsaVex.Models.NavigazioneTestata)?.Id.ToString() == prop2.Item2)
                                                                                {
                                                                                    prop1.SetValue(obj2, new NavigazioneTestata() { Id = prop2.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (prop2.Item1 == "PermessoRuolo" && id1 != null)
                                                                            {
                                                                                if ((id1 as velsaVex.Models.PermessoRuolo)?.Id.ToString() == prop2.Item2)
                                                                                {
                                                                                    prop1.SetValue(obj2, new PermessoRuolo() { Id = prop2.Item3 });
                                                                                    continue;
                                                                                }
                                                                            }
                                                                            if (prop2.Item1 == "Permesso" && id1 != null)
                                                                            {
                                                                                if ((id1 as velsaVex.Models.Permesso)?.Codice == prop2.Item2)
                                                                                {
                                                                                    prop1.SetValue(obj2, new Permesso() { Id = prop2.Item3 });
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            if (obj.Type == DataExchange.DataExchangeType.Configuration)
                                                            {
                                                                var idResult = ControllaIdReadonly(obj2, command);
                                                                if (idResult != null)
                                                                {
                                                                    var prop1 = genericType.GetProperty("Id");
                                                                    if (prop1 != null)
                                                                    {
                                                                        var iD = prop1.GetValue(obj2, null);
                                                                        prop1.SetValue(obj2, idResult.Item2, null);
                                                                        appoggio.Add(new Tuple<string, string, Guid>(obj2.GetType().Name, iD.ToString(), idResult.Item2));
                                                                    }
                                                                    if (idResult.Item1)
                                                                    {
                                                                        try
                                                                        {
                                                                            appo.NewAggiornaDatabase(obj2, true, insertCommand, updateCommand, CallerId, appoggio.FirstOrDefault(c => c.Item1.Equals(obj2.GetType().Name))?.Item3);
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
                                                                if (prop != "Ruolo")
                                                                {
                                                                    var prop1 = genericType.GetProperty("Id");
                                                                    param.SqlValue = (Guid)prop1.GetValue(obj2, null);
                                                                    count = (int)command.ExecuteScalar();
                                                                }

                                                                if (count == 0)
                                                                {
                                                                    try
                                                                    {

                                                                        appo.NewAggiornaDatabase(obj2, true, insertCommand, updateCommand, CallerId, appoggio.FirstOrDefault(c => c.Item1.Equals(obj2.GetType().Name))?.Item3);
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

                                    insertCommand.Dispose();
                                    updateCommand.Dispose();
                                }
                            }
                        }
                    }
                }
                appo.Dispose();
            }
            catch (Exception ex)
            {
                new DataExchange.DataExchangeWriteLog(CallerId, null, true) { ErrorID = 6061, ErrorMessage = ex.Message }.Write();
                new DataExchange.DataExchangeWriteLog() { ErrorID = 6061, ErrorMessage = ex.Message }.Write();
            }
        }
    }
}
