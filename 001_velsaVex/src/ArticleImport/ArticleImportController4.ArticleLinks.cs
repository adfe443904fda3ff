/*
 * Imports one link between an article and a connection type from a family row and a template row,
 * creating or updating an AllacciamentoArticolo and its property instances in the CachedData
 * lists. ImportArticleLink chooses the connection asset name and layer from the block code in one
 * of three branches and reads X/Y offsets from the family row. It then gets property instances and
 * a rotation angle from BuildConnectionProperties and finds or creates the link keyed by article
 * id and connection id. Existing links are reconciled through SyncPropertyInstances, and
 * MapCodeToLabel turns a layer code into an asset name. Each created or changed record gets
 * LastUpdateVersion one above the brand's and is appended to its CachedData list; exceptions are
 * logged and counted in nErrors instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport {
    internal partial class ArticleImportController4 : DataExchangeBaseController {
        /// <summary>
        /// Returns a descriptor string only when a link exists for this call and both offsets were
        /// present, and null otherwise. The ref link is set only when a link is created or actually
        /// changed, so an unchanged existing link leaves the caller's value as it was.
        /// </summary>
        private string ImportArticleLink(
            DataRow resultFam,
            DataRow resultTemp,
            string blockCode,
            IDictionary<string, Allacciamento> allacciDict,
            Articolo blkA,
            Brand bch,
            IDictionary<Tuple<Guid, Guid>, AllacciamentoArticolo> AllacciDictList,
            ref int nErrors,
            ref AllacciamentoArticolo link) {
            try {
                string brnAllacciamento;
                AllacciamentoArticolo a = null;
                brnAllacciamento = "";

                // Takes the block code up to its first underscore; a code with no underscore
                // yields the whole string, e.g. "AB_C" gives "AB" and "ABC" gives "ABC".
                var colV = blockCode.Split('_')[0];

                var layerName = "";
                bool isCorner;
                double dX;
                double dY;
                if (colV.Contains(StringTable.GetParameterName(1037519)))
                {
                    brnAllacciamento = StringTable.GetParameterName(929247);

                    var x = resultFam.Field<string>(string.Format(StringTable.GetParameterName(1037526), colV));
                    var y = resultFam.Field<string>(string.Format(StringTable.GetParameterName(1037537), colV));

                    // A link counts as a corner only when both offset columns hold text; missing
                    // values still go through ConvertToDouble, so DeltaX and DeltaY get whatever
                    // it returns for them.
                    isCorner = !string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y);
                    dX = ConvertToDouble(x);
                    dY = ConvertToDouble(y);

                    // Keeps everything after the first three characters of colV; a shorter colV
                    // throws ArgumentOutOfRangeException, which the catch below logs as one error.
                    string perc = colV.Substring(3);
                    layerName = string.Format(StringTable.GetParameterName(1037548), perc);
                    var blockNameLeft = GetRowStringField(resultTemp, resultFam, layerName);
                    // The right-hand layer name is tried only when the left-hand field is empty,
                    // and layerName keeps whichever formatted name was tried last, which is the
                    // one trimmed below.
                    if (string.IsNullOrEmpty(blockNameLeft))
                    {
                        layerName = string.Format(StringTable.GetParameterName(1037587), perc);
                        var valRight = GetRowStringField(resultTemp, resultFam, layerName);
                        if (valRight != null)
                        {
                            if (valRight.Equals(StringTable.GetParameterName(1037624)))
                            {
                                brnAllacciamento = StringTable.GetParameterName(929265);
                            }
                        }
                    }
                    else if (blockNameLeft.Contains(StringTable.GetParameterName(961572)))
                    {
                        brnAllacciamento = StringTable.GetParameterName(929265);
                    }
                    // If the separator is absent, LastIndexOf returns -1 and Substring throws; the
                    // catch then logs it and returns null.
                    var leftIndex = layerName.LastIndexOf(StringTable.GetParameterName(929460));
                    layerName = layerName.Substring(0, leftIndex);
                }
                else if (colV.Contains(StringTable.GetParameterName(1037631)))
                {
                    // Here the layer name is the block code up to its last separator, and unlike
                    // the first branch the asset name must map through MapCodeToLabel or the
                    // import of this block fails.
                    var iIndex = blockCode.LastIndexOf(StringTable.GetParameterName(929460));
                    layerName = blockCode.Substring(0, iIndex);
                    var x = resultFam.Field<string>(string.Format(StringTable.GetParameterName(1037656), layerName));
                    var y = resultFam.Field<string>(string.Format(StringTable.GetParameterName(1037673), layerName));
                    isCorner = !string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y);
                    dX = ConvertToDouble(x);
                    dY = ConvertToDouble(y);
                    brnAllacciamento = MapCodeToLabel(layerName);
                    if (string.IsNullOrEmpty(brnAllacciamento))
                    {
                        throw new Exception(StringTable.GetParameterName(1025906));
                    }
                }
                else
                {
                    // Same as the previous branch but reading the offsets through the first
                    // branch's column formats.
                    var iIndex = blockCode.LastIndexOf(StringTable.GetParameterName(929460));
                    layerName = blockCode.Substring(0, iIndex);
                    var x = resultFam.Field<string>(string.Format(StringTable.GetParameterName(1037526), layerName));
                    var y = resultFam.Field<string>(string.Format(StringTable.GetParameterName(1037537), layerName));
                    isCorner = !string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y);
                    dX = ConvertToDouble(x);
                    dY = ConvertToDouble(y);
                    brnAllacciamento = MapCodeToLabel(layerName);
                    if (string.IsNullOrEmpty(brnAllacciamento))
                    {
                        throw new Exception(StringTable.GetParameterName(1025906));
                    }
                }

                // Passed by ref so BuildConnectionProperties can supply the angle that ends up in
                // the returned descriptor.
                var rotationAngle = 0.0;
                var proprieta = BuildConnectionProperties(resultTemp, resultFam, brnAllacciamento, layerName,
                    ref nErrors, ref rotationAngle);
                // With no properties nothing is created or looked up, a stays null and the method
                // returns null without counting an error.
                if (proprieta.Count > 0)
                {
                    // The cached connection list is searched first; allacciDict is only a
                    // fallback, and a name found in neither ends the call with null and no error
                    // count.
                    var allacci =
                        CachedData.Allacciamento.Lista.FirstOrDefault(x => x.BricsCAD_Assets == brnAllacciamento);
                    if (allacci == null)
                    {
                        allacciDict.TryGetValue(brnAllacciamento, out allacci);
                        if (allacci == null)
                            return null;
                    }

                    // Tuple keys compare by value, so any existing link for this article and
                    // connection pair is found regardless of which Tuple instance built it.
                    AllacciDictList.TryGetValue(Tuple.Create(blkA.Id, allacci.Id), out a);

                    var isChanged = false;
                    if (a == null)
                    {
                        a = new AllacciamentoArticolo {
                            Allacciamento = allacci,
                            Allacciamento_Id = allacci.Id,
                            Articolo = blkA,
                            Articolo_Id = blkA.Id,
                            Id = Guid.NewGuid()
                        };
                        // A new link's properties are all stamped with its freshly generated Id
                        // and the next version before being queued.
                        foreach (var cp in proprieta)
                        {
                            cp.AllacciamentoArticolo_Id = a.Id;
                            cp.LastUpdateVersion = bch.LastUpdateVersion + 1;
                            CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(cp);
                        }

                        a.Proprieta = proprieta;
                        a.DeltaX = dX;
                        a.DeltaY = dY;
                        a.LastUpdateVersion = bch.LastUpdateVersion + 1;
                        CachedData.AllacciamentoArticolo.Lista.Add(a);
                        link = a;
                    }
                    else
                    {
                        // Using |= means any single difference, including reactivating a link
                        // whose Stato was not Attivo, is enough to mark the link changed.
                        isChanged |= SyncPropertyInstances(a, proprieta, ref nErrors, bch);
                        isChanged |= a.Stato != Stato.Attivo;
                        a.Stato = Stato.Attivo;

                        isChanged |= a.DeltaX != dX;
                        a.DeltaX = dX;
                        isChanged |= a.DeltaY != dY;
                        a.DeltaY = dY;

                        // An existing link is queued again only when something differed; otherwise
                        // neither the list nor link is touched.
                        if (isChanged)
                        {
                            a.LastUpdateVersion = bch.LastUpdateVersion + 1;
                            CachedData.AllacciamentoArticolo.Lista.Add(a);
                            link = a;
                        }
                    }
                }

                if (a == null || !isCorner)
                {
                    return null;
                }
                // Joins the drawing file, connection layer, both offsets (null read as 0) and the
                // rotation angle with the same separator entry.
                return
                    a.Articolo.Filedwg + 
                    StringTable.GetParameterName(930428) + 
                    a.Allacciamento.Layer +
                    StringTable.GetParameterName(930428) + 
                    (a.DeltaX ?? 0) +
                    StringTable.GetParameterName(930428) + 
                    (a.DeltaY ?? 0) +
                    StringTable.GetParameterName(930428) + 
                    rotationAngle;
            }
            catch (Exception e)
            {
                // Every exception, including the explicit throws for unmapped layer codes, ends
                // here: it is logged with the block code in the process name, counts as one error
                // and yields null.
                new DataExchangeWriteLog {
                    ProcessName = StringTable.GetParameterName(1037690) + blockCode,
                    ErrorID = 5671,
                    ErrorMessage = e.ToString()
                }.Write();
                nErrors++;
                return null;
            }
        }

        /// <summary>
        /// Reconciles a link's existing property instances with the freshly built ones by
        /// Proprieta_Id in three passes: existing ones absent from the new set are marked
        /// Cancellato, matched ones take the new values, and new ones not already present are
        /// added. Every touched instance is stamped with the next version and appended to the
        /// cached list. Returns whether anything changed, or false if an exception was logged.
        /// </summary>
        private bool SyncPropertyInstances(
            AllacciamentoArticolo a, List<ProprietaIstanzaAllacciamentoArticolo> proprieta, ref int nErrors, Brand bch) {
            var editedA = a.Proprieta;
            var changed = false;

            try
            {
                foreach (var ex in editedA)
                {
                    // The incoming ids are re-projected for each existing instance, so this pass
                    // costs existing count times incoming count.
                    if (!proprieta.Select(x => x.Proprieta_Id).Contains(ex.Proprieta_Id))
                    {
                        ex.Status = Stato.Cancellato;
                        changed |= true;
                        ex.LastUpdateVersion = bch.LastUpdateVersion + 1;
                        CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(ex);
                        continue;
                    }

                    foreach (var pr in proprieta)
                        if (ex.Proprieta_Id == pr.Proprieta_Id)
                        {
                            changed |= ex.ValueType != pr.ValueType;
                            ex.ValueType = pr.ValueType;
                            changed |= ex.DblValue != pr.DblValue;
                            ex.DblValue = pr.DblValue;
                            changed |= ex.IntValue != pr.IntValue;
                            ex.IntValue = pr.IntValue;
                            changed |= ex.DateValue != pr.DateValue;
                            ex.DateValue = pr.DateValue;
                            changed |= ex.Proprieta_Id != pr.Proprieta_Id;
                            ex.Proprieta_Id = pr.Proprieta_Id;

                            changed |= ex.StrValue_Id != pr.StrValue_Id;
                            ex.StrValue_Id = pr.StrValue_Id;

                            // Because changed accumulates over the whole method, once any
                            // difference has been seen every later matched instance is also
                            // stamped and queued.
                            if (changed)
                            {
                                ex.LastUpdateVersion = bch.LastUpdateVersion + 1;
                                CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(ex);
                            }
                        }
                }

                foreach (var newProp in proprieta)
                {
                    // Since && binds tighter than ||, a new instance is skipped if its id already
                    // exists or if the value slot for its own type is null, e.g. a TypeDouble with
                    // a null DblValue is never added.
                    if (editedA.Select(x => x.Proprieta_Id).Contains(newProp.Proprieta_Id)
                        || newProp.ValueType == ValueTypes.TypeString
                        && newProp.StrValue_Id == null
                        || newProp.ValueType == ValueTypes.TypeDouble
                        && newProp.DblValue == null
                        || newProp.ValueType == ValueTypes.TypeInt
                        && newProp.IntValue == null
                        || newProp.ValueType == ValueTypes.TypeDate
                        && newProp.DateValue == null)
                        continue;

                    changed = true;
                    newProp.AllacciamentoArticolo_Id = a.Id;
                    newProp.LastUpdateVersion = bch.LastUpdateVersion + 1;
                    CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(newProp);
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog {
                    ProcessName = StringTable.GetParameterName(1025851),
                    ErrorID = 5670,
                    ErrorMessage = e.ToString()
                }.Write();
                // Any edits made before the exception stay applied to the instances; only the
                // returned flag is reset to false.
                changed = false;
                nErrors++;
            }

            return changed;
        }

        /// <summary>
        /// Maps a layer code to its asset name by exact comparison against string table entries
        /// after dropping a trailing digit run, and returns an empty string when nothing matches,
        /// which callers treat as an error.
        /// </summary>
        private string MapCodeToLabel(string sVal)
        {
            // Last() throws InvalidOperationException on an empty string, which reaches the
            // caller's catch.
            char last = sVal.Last();
            if (Char.IsDigit(last))
                sVal = sVal.TrimEnd(last);
            var sAsset = "";
            if (sVal == StringTable.GetParameterName(10258))
                sAsset = StringTable.GetParameterName(929288);
            else if (sVal == StringTable.GetParameterName(21957))
                sAsset = StringTable.GetParameterName(929359);
            else if (sVal == StringTable.GetParameterName(1037760))
                sAsset = StringTable.GetParameterName(929295);
            else if (sVal == StringTable.GetParameterName(975854))
                sAsset = StringTable.GetParameterName(917301);
            else if (sVal == StringTable.GetParameterName(1037779))
                sAsset = StringTable.GetParameterName(929221);
            else if (sVal == StringTable.GetParameterName(1026737))
                sAsset = StringTable.GetParameterName(929214);
            else if (sVal == StringTable.GetParameterName(1037749))
                sAsset = StringTable.GetParameterName(929233);
            else if (sVal == StringTable.GetParameterName(1037631))
                sAsset = StringTable.GetParameterName(929228);
            else if (sVal == StringTable.GetParameterName(1037808))
                sAsset = StringTable.GetParameterName(929327);
            else if (sVal == StringTable.GetParameterName(1037866))
                sAsset = StringTable.GetParameterName(929334);
            else if (sVal == StringTable.GetParameterName(1037922))
                sAsset = StringTable.GetParameterName(929370);
            else if (sVal == StringTable.GetParameterName(1037837))
                sAsset = StringTable.GetParameterName(929187);
            else if (sVal == StringTable.GetParameterName(1037897))
                sAsset = StringTable.GetParameterName(929196);

            return sAsset;
        }
    }
}
