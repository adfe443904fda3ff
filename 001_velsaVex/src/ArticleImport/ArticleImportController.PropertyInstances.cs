/*
 * Builds the property instances for one imported row and reconciles them with the instances an
 * existing article already holds. BuildPropertyInstances finds the connection by column A, walks
 * the properties defined for the connection's type, and fills each recognised property from a row
 * column chosen by the data type passed in. On any failure it logs and returns null.
 * UpdatePropertyInstances matches the built list against art.Proprieta by Proprieta_Id: it cancels
 * stored properties that are missing, overwrites changed values, and adds new ones that have a
 * value. Every instance it changes or adds is appended to
 * CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista, stamped with the brand's
 * LastUpdateVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Net.Http;
using System.Data;
using velsaVex.Models;
using velsaVex.DataExchange;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace ArticleImport
{
    internal partial class ArticleImportController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns one instance per recognised property of the connection type. A recognised
        /// property that has no source column for the given data type still gets an instance, with
        /// both DblValue and StrValue_Id null. The caller must link each instance, since
        /// AllacciamentoArticolo_Id is left null.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> BuildPropertyInstances(DataRow r1, String sTipoDato)
        {
            // Column A holds the connection's ERP progressive. A null return means the row has no
            // known connection or its properties could not be read, which callers must tell apart
            // from an empty list.
            Allacciamento Allacciamento1 = CurrentExchange.Allacciamento.Lista.Where(t => t.ProgressivoERP == r1.Field<String>("A")).FirstOrDefault();
            if (Allacciamento1 == null)
                return null;

            List<ProprietaIstanzaAllacciamentoArticolo> lista = new List<ProprietaIstanzaAllacciamentoArticolo>();

            try
            {
                // The properties to emit come from the connection type, not from the row, so a
                // type with no linked properties yields an empty list rather than null.
                IEnumerable<ProprietaTipoAllacciamento> proprietaTipoAllacciamentos = CurrentExchange.ProprietaTipoAllacciamento.Lista.Where(t => t.TipoAllacciamento_Id == Allacciamento1.TipoAllacciamento_Id);
                if (proprietaTipoAllacciamentos != null)
                {
                    if (proprietaTipoAllacciamentos.Count()> 0)
                    {
                        foreach (ProprietaTipoAllacciamento c1 in proprietaTipoAllacciamentos.ToList())
                        {
                            var p1 = CurrentExchange.Proprieta.Lista.Where(t=> t.Id == c1.Proprieta_Id).FirstOrDefault();
                            // An unregistered property is not skipped: the exception reaches the
                            // catch below and the whole row returns null.
                            if (p1 == null)
                            {
                                //Proprietà non censita in anagrafica 
                                throw new Exception(string.Format("Proprietà Id={0} non censita in anagrafica", c1.Proprieta_Id));
                            }

                            // An empty internal name skips the property. A null name is not caught
                            // here, so ToUpper throws and the whole row returns null.
                            if (p1.InternalName == "")
                                continue;


                            Nullable<double> doubleValue = null;
                            ValoreLocalizzato valore = null;

                            // Only the property side is upper-cased, so a StringTable name
                            // containing lower-case letters can never match.
                            string nomeProprieta = p1.InternalName.ToUpper();

                            // These flags sort the data type into three groups that decide which
                            // column, if any, feeds each property. A data type in none of the
                            // groups leaves every value null.
                            bool tipoSingolo = sTipoDato == StringTable.GetParameterName(917301);
                            bool tipoGruppo3 = sTipoDato == StringTable.GetParameterName(929228)
                                || sTipoDato == StringTable.GetParameterName(929233)
                                || sTipoDato == StringTable.GetParameterName(929240);
                            bool tipoGruppo4 = sTipoDato == StringTable.GetParameterName(929247)
                                || sTipoDato == StringTable.GetParameterName(929256)
                                || sTipoDato == StringTable.GetParameterName(929265)
                                || sTipoDato == StringTable.GetParameterName(929274);

                            // These four names produce an instance whose values are all null,
                            // unlike unlisted names, which produce no instance at all.
                            if (nomeProprieta == StringTable.GetParameterName(971562)
                                || nomeProprieta == StringTable.GetParameterName(971608)
                                || nomeProprieta == StringTable.GetParameterName(971854)
                                || nomeProprieta == StringTable.GetParameterName(1016789))
                            {
                                // proprietà senza valore da importare
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971585))
                            {
                                // Each branch reads a string column named through StringTable and
                                // turns it into a localized value. When the data type is outside
                                // the listed group, valore stays null.
                                if (tipoSingolo)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1050772)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971631))
                            {
                                // This property reads one column for the single type and a
                                // different one for group 3. Group 4 gets no value.
                                if (tipoSingolo)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1050706)));
                                else if (tipoGruppo3)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1050737)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971648))
                            {
                                if (tipoGruppo4)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1050817)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971685))
                            {
                                if (tipoGruppo4)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1050832)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971698))
                            {
                                if (tipoGruppo3)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1050892)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971711))
                            {
                                if (tipoGruppo4)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1050881)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971741))
                            {
                                if (tipoGruppo4)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1036326)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971752))
                            {
                                // This is the only numeric property. The parsed column is divided
                                // by 1000, so a column value of 2500 is stored as 2.5, and
                                // StrValue_Id stays null.
                                if (tipoGruppo4)
                                    doubleValue = (double)ParseNumber(r1.Field<string>(StringTable.GetParameterName(1050095))) / 1000d;
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971763))
                            {
                                if (tipoSingolo)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1050953)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971788))
                            {
                                if (tipoSingolo)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1051008)));
                            }
                            else if (nomeProprieta == StringTable.GetParameterName(971881))
                            {
                                if (tipoGruppo4)
                                    valore = GetValoreLocalizzato(r1.Field<string>(StringTable.GetParameterName(1051063)));
                            }
                            else
                            {
                                // Unlisted properties are left out of the result, so
                                // UpdatePropertyInstances will cancel any stored instance of them.
                                continue;
                            }

                            // ValueType comes from the registry property, but only DblValue or
                            // StrValue_Id is ever filled. Id is a fresh Guid on every call, so
                            // importing the same row twice gives different ids.
                            ProprietaIstanzaAllacciamentoArticolo i = new ProprietaIstanzaAllacciamentoArticolo()
                            {
                                ValueType = p1.ValueType,
                                DblValue = doubleValue,
                                IntValue = null,
                                DateValue = null,
                                Proprieta_Id = p1.Id,
                                StrValue_Id = valore == null ? null : (Guid?)valore.Id,
                                AllacciamentoArticolo_Id = null,
                                Id = Guid.NewGuid(),
                            };

                            lista.Add(i);
                        }
                    }
                }
            }
            catch (Exception  e)
            {
                // Any failure, including an unregistered property, is logged with column C of the
                // row, and null is returned so that no partial list reaches UpdatePropertyInstances.
                new DataExchangeWriteLog() { ProcessName = "DataExchangeController.cs", ErrorID = 6032, RowNumber = 0, ErrorMessage = e.Message + " : " + r1.Field<String>("C") }.Send();
                return null;
            }

            return lista;
        }

        /// <summary>
        /// prodProprieta and art.Proprieta are dereferenced without checks, so a null result from
        /// BuildPropertyInstances must be filtered out before calling. The return value is true
        /// when anything was queued for the article.
        /// </summary>
        private Boolean UpdatePropertyInstances(
            AllacciamentoArticolo art, 
            List<ProprietaIstanzaAllacciamentoArticolo> prodProprieta,
            Brand br1
            )
        {
            // This is the article's own list, so the updates below change its instances in place,
            // and those same objects are queued.
            List<ProprietaIstanzaAllacciamentoArticolo> proprietaArt = art.Proprieta;
            // bEsito is the flag for the current pass. bEsitoArticolo keeps the flags saved before
            // each reset.
            Boolean bEsito = false;
            Boolean bEsitoArticolo = false;

            foreach (var proprietaItem in proprietaArt)
            {
                // One log entry is written per stored property, before comparison. It dereferences
                // art.Allacciamento and proprietaItem.Proprieta, so both must be loaded.
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeController.cs",
                    ErrorID = 6032,
                    RowNumber = 0,
                    ErrorMessage = art.Allacciamento.Descrizione + " - " + proprietaItem.Proprieta.InternalName
                }.Send();

                // A stored property absent from the new set is marked cancelled and stamped with
                // the brand version, whether or not it was already cancelled.
                if (!prodProprieta.Select(t => t.Proprieta_Id).Contains(proprietaItem.Proprieta_Id))
                {
                    bEsito |= proprietaItem.Status != Stato.Cancellato;

                    proprietaItem.Status = Stato.Cancellato;
                    proprietaItem.LastUpdateVersion = br1.LastUpdateVersion;
                    if (bEsito)
                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaItem);
                }
                else
                {
                    //SETTAGGIO VALORE CORRENTE
                    foreach (var p1 in prodProprieta)
                    {
                        // If the value type changes, only the field for the new type is copied.
                        // Fields of the other types keep their old contents.
                        if (proprietaItem.Proprieta_Id == p1.Proprieta_Id)
                        {
                            // Earlier results are kept in bEsitoArticolo before resetting, so the
                            // method's return value reflects the whole article.
                            bEsitoArticolo |= bEsito;
                            bEsito = false;

                            bEsito |= (proprietaItem.ValueType != p1.ValueType);
                            proprietaItem.ValueType = p1.ValueType;

                            // Example: with a stored DblValue of 2.5 and an incoming 2.5, this
                            // adds nothing, and the item is queued only if its type or status
                            // differs.
                            if (proprietaItem.ValueType == ValueTypes.TypeDouble)
                            {
                                bEsito |= (proprietaItem.DblValue != p1.DblValue);
                                proprietaItem.DblValue = p1.DblValue;
                            }
                            else if (proprietaItem.ValueType == ValueTypes.TypeInt)
                            {
                                bEsito |= (proprietaItem.IntValue != p1.IntValue);
                                proprietaItem.IntValue = p1.IntValue;
                            }
                            else if (proprietaItem.ValueType == ValueTypes.TypeDate)
                            {
                                bEsito |= (proprietaItem.DateValue != p1.DateValue);
                                proprietaItem.DateValue = p1.DateValue;
                            }
                            else if (proprietaItem.ValueType == ValueTypes.TypeString)
                            {
                                bEsito |= (proprietaItem.StrValue_Id != p1.StrValue_Id);
                                proprietaItem.StrValue_Id = p1.StrValue_Id;
                            }

                            // An instance cancelled by an earlier import is revived here, and that
                            // alone counts as a change.
                            bEsito |= (proprietaItem.Status != Stato.Attivo);
                            proprietaItem.Status = Stato.Attivo;

                            bEsito |= (proprietaItem.Proprieta_Id != p1.Proprieta_Id);
                            proprietaItem.Proprieta_Id = p1.Proprieta_Id;

                            // An unchanged match is neither stamped nor queued.
                            if (bEsito)
                            {
                                proprietaItem.LastUpdateVersion = br1.LastUpdateVersion;
                                CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaItem);
                            }
                        }
                    }
                }
            }

            // Properties in the new set that are not stored on the article become new instances,
            // except those whose value field for their type is null.
            foreach (var p1 in prodProprieta)
            {
                if (!proprietaArt.Select(t => t.Proprieta_Id).Contains(p1.Proprieta_Id))
                {
                    // For example, a string property built for a data type outside its group has a
                    // null StrValue_Id and is dropped here.
                    if (p1.ValueType == ValueTypes.TypeString)
                        if (p1.StrValue_Id == null)
                            continue;

                    if (p1.ValueType == ValueTypes.TypeDouble)
                        if (p1.DblValue == null)
                            continue;

                    if (p1.ValueType == ValueTypes.TypeInt)
                        if (p1.IntValue == null)
                            continue;

                    if (p1.ValueType == ValueTypes.TypeDate)
                        if (p1.DateValue == null)
                            continue;

                    // Once any new value is queued the method returns true; earlier deletions or
                    // changes are kept in bEsitoArticolo.
                    bEsito = true;
                    if (bEsito)
                    {
                        p1.LastUpdateVersion = br1.LastUpdateVersion;
                        // The queued object is the one built by BuildPropertyInstances, with
                        // AllacciamentoArticolo_Id still null. It is not added to art.Proprieta.
                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p1);
                    }
                }
            }
            // Example: a cancellation followed by an unchanged matching property returns true. The
            // cancellation's flag was saved into bEsitoArticolo before bEsito was reset, even
            // though the last pass found no change.
            return bEsito || bEsitoArticolo;
        }
    }
}
