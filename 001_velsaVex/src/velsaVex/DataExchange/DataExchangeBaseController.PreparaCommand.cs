/*
 * Builds a parameterized SQL Server INSERT or UPDATE command for an entity by reflecting over its
 * runtime properties. The entity's type name is used as the table name, and each remaining
 * property name serves as both column name and parameter name. PreparaCommand runs two passes: one
 * writes the statement text, and the other adds one SqlParameter per property, each pass with its
 * own ignore-attribute predicate. Properties named BaseAttributes, BaseRelations or BaseEntity are
 * left out in every pass. The command is returned unexecuted, bound to the caller's connection.
 */
using velsaVex.Models;
using System.Linq;
using System;
using System.Web.Http;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Reflection;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Obj supplies both the table and the values. Conn must be a SqlConnection at runtime or
        /// the cast throws. Insert chooses the INSERT or UPDATE shape, and the dynamic result is
        /// the SqlCommand created here.
        /// </summary>
        internal dynamic PreparaCommand(object obj, dynamic conn, bool Insert)
        {
            var c = new SqlCommand();
            c.Connection = (SqlConnection)conn;
            c.CommandText = "";
            //Costruisco la stringa della query di insert
            dynamic myCommand = c;
            string myString = "";
            if (Insert)
            {
                string columnList = "";
                string parameterList = "";
                // The table name is the bare CLR type name, so an object of class MenuVoce targets
                // table MenuVoce, unbracketed.
                myString = @"INSERT INTO " + obj.GetType().Name;
                //Rendo dinamico l'insert parto dall'oggetto che dovrà arrivarmi già compilato 
                var props = obj.GetType().GetRuntimeProperties();
                foreach (var p in props)
                {
                    // IsIgnoredAttributeOne is tested against each attribute on the property, and
                    // any match drops it from the column list.
                    if (!p.CustomAttributes.Any(IsIgnoredAttributeOne))
                    {
                        if (!p.Name.Equals("BaseAttributes"))
                        {
                            if (!p.Name.Equals("BaseRelations"))
                            {
                                if (!p.Name.Equals("BaseEntity"))
                                {
                                    // Both branches append the same bracketed column and
                                    // parameter, so here this condition does not change the text:
                                    // every property passing the three name checks becomes a
                                    // column, Id included.
                                    if ((p.Name.IndexOf("Attributes", StringComparison.OrdinalIgnoreCase) > -1) || (ExportColumnNames.Contains(p.Name) || (!(obj.GetType().Name.Equals("Configuratore") || obj.GetType().Name.Equals("Servizio") || obj.GetType().Name.Equals("Risorsa") || obj.GetType().Name.Equals("CalcoloPrezzoMisto")) && p.Name.Equals("Id")) || (obj.GetType().Name.Equals("MenuVoce") && p.Name.Equals("Id")) || ((obj is Informazione) && p.Name.Equals("InformazioneAttributeID")) || ((obj is ValoreLocalizzatoDescrizione) && (p.Name.Equals("ValoreLocalizzatoDescrizioneAttributeId"))) || ((obj is PreferenzeLegendaAllacciamenti) && (p.Name.Equals("GestioneLegendaAllacciamentiID")))
))
                                    {
                                        columnList = columnList + String.Format("[{0}],", p.Name);
                                        parameterList = parameterList + String.Format("@{0},", p.Name);
                                    }
                                    else
                                    {
                                        columnList = columnList + String.Format("[{0}],", p.Name);
                                        parameterList = parameterList + String.Format("@{0},", p.Name);
                                    }
                                }
                            }
                        }
                    }
                }
                // TrimEnd drops the trailing comma, so properties Id and Nome give INSERT INTO Foo
                // ([Id],[Nome]) VALUES (@Id,@Nome). With no surviving property, the text becomes
                // INSERT INTO Foo () VALUES ().
                myString = String.Format(@"{0} ({1}) VALUES ({2})", myString, columnList.TrimEnd(','), parameterList.TrimEnd(','));
            }
            else
            {
                string setList = "";
                string whereClause = "";
                myString = String.Format(@"UPDATE {0} SET ", obj.GetType().Name);
                //aggiungo where clause
                whereClause = @" WHERE Id = @Id";
                var props = obj.GetType().GetRuntimeProperties();
                foreach (var p in props)
                {
                    // Id is kept out of SET so the key is never rewritten; it only appears in the
                    // WHERE clause.
                    if (!p.Name.Equals("Id"))
                    {
                        if (!p.CustomAttributes.Any(IsIgnoredAttributeTwo))
                        {
                            if (!p.Name.Equals("BaseAttributes"))
                            {
                                if (!p.Name.Equals("BaseRelations"))
                                {
                                    if (!p.Name.Equals("BaseEntity"))
                                    {
                                        // Id was excluded just above, so the Id terms here never
                                        // match. Only names containing Attributes
                                        // (case-insensitive), names in ExportColumnNames and the
                                        // three type-specific ID properties get the bracketed
                                        // form.
                                        if ((p.Name.IndexOf("Attributes", StringComparison.OrdinalIgnoreCase) > -1) || (ExportColumnNames.Contains(p.Name)) || (!(obj.GetType().Name.Equals("Configuratore") || obj.GetType().Name.Equals("Servizio") || obj.GetType().Name.Equals("Risorsa") || obj.GetType().Name.Equals("CalcoloPrezzoMisto")) && p.Name.Equals("Id")) || (obj.GetType().Name.Equals("MenuVoce") && p.Name.Equals("Id")) || ((obj is Informazione) && p.Name.Equals("InformazioneAttributeID")) || ((obj is ValoreLocalizzatoDescrizione) && (p.Name.Equals("ValoreLocalizzatoDescrizioneAttributeId"))) || ((obj is PreferenzeLegendaAllacciamenti) && (p.Name.Equals("GestioneLegendaAllacciamentiID"))))
                                        {
                                            setList = setList + String.Format(@"[{0}] = @{1},", p.Name, p.Name);
                                        }
                                        else
                                        {
                                            // Other columns are written without brackets, e.g.
                                            // Nome = @Nome.
                                            setList = setList + String.Format(@"{0} = @{1},", p.Name, p.Name);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // For example: UPDATE Foo SET Nome = @Nome WHERE Id = @Id. If nothing survives the
                // filters, the text is UPDATE Foo SET  WHERE Id = @Id.
                myString = myString + setList.TrimEnd(',') + whereClause;
            }
            myCommand.CommandText = myString;//Set command to execute
            // Parameters are then added in the same property order as the text.
            myCommand.Parameters.Clear();//Wash params
            if (Insert)
            {
                var props = obj.GetType().GetRuntimeProperties();
                foreach (var p in props)
                {
                    // Every @name written into the INSERT text needs a parameter from this pass,
                    // so this predicate has to reject the same properties as
                    // IsIgnoredAttributeOne.
                    if (!p.CustomAttributes.Any(IsIgnoredAttributeThree))
                    {
                        if (!p.Name.Equals("BaseAttributes"))
                        {
                            if (!p.Name.Equals("BaseRelations"))
                            {
                                if (!p.Name.Equals("BaseEntity"))
                                {
                                    // Here the condition does split the work. Matching properties
                                    // are reduced to a key by GetEntityId, and the rest are passed
                                    // as plain values. Id takes the key route except for
                                    // Configuratore, Servizio, Risorsa and CalcoloPrezzoMisto,
                                    // where it goes through as-is; MenuVoce already matches
                                    // through the first Id test.
                                    if ((p.Name.IndexOf("Attributes", StringComparison.OrdinalIgnoreCase) > -1) || (ExportColumnNames.Contains(p.Name) || (!(obj.GetType().Name.Equals("Configuratore") || obj.GetType().Name.Equals("Servizio") || obj.GetType().Name.Equals("Risorsa") || obj.GetType().Name.Equals("CalcoloPrezzoMisto")) && p.Name.Equals("Id")) || (obj.GetType().Name.Equals("MenuVoce") && p.Name.Equals("Id")) || ((obj is Informazione) && p.Name.Equals("InformazioneAttributeID")) || ((obj is ValoreLocalizzatoDescrizione) && (p.Name.Equals("ValoreLocalizzatoDescrizioneAttributeId"))) || ((obj is PreferenzeLegendaAllacciamenti) && (p.Name.Equals("GestioneLegendaAllacciamentiID")))))
                                    {
                                        // A GetEntityId result without a value is sent as DBNull,
                                        // so the column gets NULL.
                                        var id = GetEntityId(p.GetValue(obj));
                                        myCommand.Parameters.Add(String.Format("@{0}", p.Name), id.HasValue ? (object)id : System.DBNull.Value);
                                    }
                                    else
                                    {
                                        // The type is tested by its short name, so only byte[]
                                        // properties take this route.
                                        if (p.PropertyType.Name.Equals("Byte[]"))
                                        {
                                            var file = (p.GetValue(obj) as Byte[]);
                                            // Size -1 makes the parameter varbinary(max), so
                                            // arrays of any length fit; a null array becomes
                                            // DBNull.
                                            dynamic param = myCommand.Parameters.Add("@" + p.Name, SqlDbType.VarBinary, -1);
                                            param.Value = (object)file ?? System.DBNull.Value;
                                        }
                                        else
                                        {

                                            // SqlClient treats a parameter whose Value is null as
                                            // not supplied, hence DBNull. The SQL type is inferred
                                            // from the value's runtime type.
                                            myCommand.Parameters.Add(new SqlParameter("@" + p.Name, (p.GetValue(obj) ?? System.DBNull.Value)));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Unlike the SET list, this pass keeps Id, which provides the @Id used by the
                // WHERE clause.
                var props = obj.GetType().GetRuntimeProperties();
                foreach (var p in props)
                {
                    // Apart from Id, this predicate has to drop the same properties as
                    // IsIgnoredAttributeTwo so that SET names and parameters line up.
                    if (!p.CustomAttributes.Any(IsIgnoredAttributeFour))
                    {
                        if (!p.Name.Equals("BaseAttributes"))
                        {
                            if (!p.Name.Equals("BaseRelations"))
                            {
                                if (!p.Name.Equals("BaseEntity"))
                                {
                                    // This is the same split as in the insert pass. For most types
                                    // Id reaches GetEntityId here, so the WHERE key is whatever
                                    // that method yields for the Id value.
                                    if ((p.Name.IndexOf("Attributes", StringComparison.OrdinalIgnoreCase) > -1) || (ExportColumnNames.Contains(p.Name)) || (!(obj.GetType().Name.Equals("Configuratore") || obj.GetType().Name.Equals("Servizio") || obj.GetType().Name.Equals("Risorsa") || obj.GetType().Name.Equals("CalcoloPrezzoMisto")) && p.Name.Equals("Id")) || (obj.GetType().Name.Equals("MenuVoce") && p.Name.Equals("Id")) || ((obj is Informazione) && p.Name.Equals("InformazioneAttributeID")) || ((obj is ValoreLocalizzatoDescrizione) && (p.Name.Equals("ValoreLocalizzatoDescrizioneAttributeId"))) || ((obj is PreferenzeLegendaAllacciamenti) && (p.Name.Equals("GestioneLegendaAllacciamentiID"))))
                                    {
                                        var id = GetEntityId(p.GetValue(obj));
                                        myCommand.Parameters.Add(String.Format("@{0}", p.Name), id.HasValue ? (object)id : System.DBNull.Value);
                                    }
                                    else
                                    {
                                        if (p.PropertyType.Name.Equals("Byte[]"))
                                        {
                                            var file = (p.GetValue(obj) as Byte[]);
                                            dynamic param = myCommand.Parameters.Add("@" + p.Name, SqlDbType.VarBinary, -1);
                                            param.Value = (object)file ?? System.DBNull.Value;
                                        }
                                        else
                                        {
                                            // An unset property becomes DBNull, which writes NULL
                                            // into that column on update.
                                            myCommand.Parameters.Add(new SqlParameter("@" + p.Name, (p.GetValue(obj) ?? System.DBNull.Value)));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The command is returned unexecuted and still bound to conn; opening the connection
            // and executing it are left to the caller.
            return myCommand;
        }
    }
}
