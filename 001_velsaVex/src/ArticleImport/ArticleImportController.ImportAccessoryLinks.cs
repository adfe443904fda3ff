/*
 * Synchronises accessory links for one brand's articles from an import table, where each row names
 * an article code and a comma-separated list of accessory codes. Articles and accessories are
 * looked up first in the cached article list, then in a dictionary of the brand's articles read
 * from the context. Links that are new, reactivated, or whose AllowAddQty changes are appended to
 * the cached link list stamped with the brand's LastUpdateVersion. An article's stored links not
 * seen in its rows are appended as cancelled. Rows for one article need to be consecutive, because
 * this sweep runs whenever the article changes and once more after the loop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using velsaVex.Controllers;
using System.Data.Entity;

namespace ArticleImport{
    internal partial class ArticleImportController : velsaVex.DataExchange.DataExchangeBaseController{
    /// <summary>
    /// Returns 2 when brand or context is null, after writing the start and end log entries.
    /// Otherwise it returns result, which nothing in this method changes from 0.
    /// </summary>
    internal int ImportAccessoryLinks(DataTable dataTable, Brand brand,  velsaVex.DAL.IQuoteContext context, Guid? threadId = default(Guid?))  {
if (brand == null || context == null) { new DataExchangeWriteLog(threadId){ ErrorID = 2000, ProcessName = StringTable.GetParameterName(1025576), ErrorMessage = StringTable.GetParameterName(968555), parameters = (brand?.Descrizione ?? StringTable.GetParameterName(932553)) + StringTable.GetParameterName(1050652)}.WriteLogEntry(); new DataExchangeWriteLog(threadId){ ProcessName = StringTable.GetParameterName(1025576), ErrorID = 6029, ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()}; new DataExchangeWriteLog(threadId){ ErrorID = 20000, ProcessName = StringTable.GetParameterName(1025576), ErrorMessage = StringTable.GetParameterName(968594)}.WriteLogEntry(); new DataExchangeWriteLog{ ErrorID = 2000, ProcessName = StringTable.GetParameterName(1025576), ErrorMessage = StringTable.GetParameterName(968555), parameters = (brand?.Descrizione ?? StringTable.GetParameterName(932553)) + StringTable.GetParameterName(1050652)}.WriteLogEntry(); new DataExchangeWriteLog{ ProcessName = StringTable.GetParameterName(1025576), ErrorID = 6029, ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()}; new DataExchangeWriteLog{ ErrorID = 20000, ProcessName = StringTable.GetParameterName(1025576), ErrorMessage = StringTable.GetParameterName(968594)}.WriteLogEntry(); return 2; }
ThreadManagerController.LogThreadError(threadId, StringTable.GetParameterName(1019068));
ThreadManagerController.UpdateMainProgress(threadId, 0);
// The start entry is written twice: once tagged with the thread id when one is given, and once
// without it.
if (threadId.HasValue) { new velsaVex.DataExchange.DataExchangeWriteLog(threadId){ ErrorID = 2000, ProcessName = StringTable.GetParameterName(1025576), ErrorMessage = StringTable.GetParameterName(968555), parameters = brand.Descrizione + StringTable.GetParameterName(1050652)}.WriteLogEntry();}
new velsaVex.DataExchange.DataExchangeWriteLog{ ErrorID = 2000, ProcessName = StringTable.GetParameterName(1025576), ErrorMessage = StringTable.GetParameterName(968555), parameters = brand.Descrizione + StringTable.GetParameterName(1050652)}.WriteLogEntry();
double progress = 0;
int result = 0;
var articleQuery = from art in context.Articoli.AsNoTracking()
                                          where art.RifBrand_Id == brand.Id && art.Type == TipoArticolo.Articolo
                                          select art;
// Keyed by Codice as stored, while lookups use upper-cased codes, so a code stored in another case
// is not found here. Duplicate codes within the brand make ToDictionary throw.
IDictionary<string, Articolo> AcArticoli = articleQuery.ToDictionary(a => a.Codice, a => a);
// Ids of links seen for the current article; the sweeps mark every other stored link of that
// article as cancelled.
List<Guid> processedLinkIds = new List<Guid>();

Articolo foundArticle = null;
Articolo currentArticle = null;
// Set only when a code matches no article, so consecutive rows with that unknown code skip the
// lookups entirely.
string Cod_Art_Old = "";
foreach (DataRow oArtRow in dataTable.Rows) {
progress = 100 / progress;
string list_footers = oArtRow.Field<string>(StringTable.GetParameterName(4379));
// Rows with an empty accessory list are skipped, so they neither switch the current article nor
// trigger a sweep.
if (string.IsNullOrWhiteSpace(list_footers) == false) {
string[] footer_codes = list_footers.Split(new char[]{','}).Select(c => c.Trim().ToUpper()).ToArray();
var cArtCodeED = oArtRow.Field<string>(StringTable.GetParameterName(6454)).ToUpper();
//simple local cache
if(!Cod_Art_Old.Equals(cArtCodeED)) {
// Stays null, so the AllowAddQty expressions below fall back to true. Quantita 0 gives true, 3
// gives true, and -1 gives false.
bool? allowAddQtyDefault = null;
Articolo oArt = CachedData.Articolo.Lista.Where(art => art.Codice == cArtCodeED && art.RifBrand_Id == brand.Id && art.Type == TipoArticolo.Articolo).FirstOrDefault();
if (oArt == null) {
AcArticoli.TryGetValue(cArtCodeED, out oArt);
if (oArt == null) {
Cod_Art_Old = cArtCodeED;
continue;
}
}
foundArticle = oArt;
// When the article changes, the previous article's stored links whose Id was not seen are marked
// Cancellato and queued. The seen set is then reset for the new article.
if (currentArticle != null && currentArticle != foundArticle) {
var previousLinks = context.ArticoliLegamiAccessori.AsNoTracking().Where(AL => AL.RifArticolo_Id == currentArticle.Id);
foreach (ArticoloLegameAccessorio oldLink in previousLinks.ToList()) {
if (!processedLinkIds.Contains(oldLink.Id)) {
 oldLink.Status = Stato.Cancellato;
 oldLink.LastUpdateVersion = brand.LastUpdateVersion;
 CachedData.ArticoloLegameAccessorio.Lista.Add(oldLink);
}
}
currentArticle = foundArticle;
processedLinkIds.Clear();
}
if (currentArticle == null) {
 currentArticle = foundArticle;
 }
foreach (string footerCode in footer_codes) {
// Accessory codes are trimmed and upper-cased when the list is split. A code matching
// no article is skipped without logging.
Articolo cArtCodED_Val = CachedData.Articolo.Lista.Where(art => art.Codice == footerCode && art.RifBrand_Id == brand.Id && art.Type == TipoArticolo.Articolo).FirstOrDefault();
if (cArtCodED_Val == null) {
AcArticoli.TryGetValue(footerCode, out cArtCodED_Val);
if (cArtCodED_Val == null) {
continue;
}
}
// Changes are queued in the cached link list rather than tracked by the context, since this query
// uses AsNoTracking.
var accessoryLink = context.ArticoliLegamiAccessori.AsNoTracking().Where(AL => AL.RifArticolo_Id == foundArticle.Id && AL.RifAccessorio_Id == cArtCodED_Val.Id).FirstOrDefault();
if (accessoryLink == null) {
// A new link starts with Quantita 0, so its AllowAddQty comes out true.
accessoryLink = new ArticoloLegameAccessorio(){Quantita=0, Status = Stato.Attivo, Dataupdate = DateTime.UtcNow, RifArticolo_Id = (Guid?)foundArticle.Id, RifAccessorio_Id = (Guid?)cArtCodED_Val.Id, Id = Guid.NewGuid()};
accessoryLink.AllowAddQty = accessoryLink.Quantita == 0 ? true : accessoryLink.Quantita > 0 && (allowAddQtyDefault ?? true);
processedLinkIds.Add(accessoryLink.Id);
accessoryLink.LastUpdateVersion = brand.LastUpdateVersion;
CachedData.ArticoloLegameAccessorio.Lista.Add(accessoryLink);
}
else {
bool changed = false;
// changed is computed before the assignment so it compares against the stored value. A refreshed
// Dataupdate on its own does not queue the link.
changed |=!(accessoryLink.AllowAddQty==(accessoryLink.Quantita==0 ? true : accessoryLink.Quantita > 0 && (allowAddQtyDefault ?? true)));
accessoryLink.AllowAddQty = accessoryLink.Quantita==0 ? true : accessoryLink.Quantita > 0 && (allowAddQtyDefault ?? true);
changed |=!(accessoryLink.Status==Stato.Attivo);
accessoryLink.Status = Stato.Attivo;
accessoryLink.Dataupdate = DateTime.UtcNow;
processedLinkIds.Add(accessoryLink.Id);
if (changed == true) {accessoryLink.LastUpdateVersion = brand.LastUpdateVersion;
CachedData.ArticoloLegameAccessorio.Lista.Add(accessoryLink);}
}}}}}
// Closing sweep for the last article handled, since no further article change will trigger it.
if (currentArticle != null) {
foreach (ArticoloLegameAccessorio oldLink in context.ArticoliLegamiAccessori.AsNoTracking().Where(AL => AL.RifArticolo_Id == currentArticle.Id).ToList()) {
if (!processedLinkIds.Contains(oldLink.Id)) {
 oldLink.Status = Stato.Cancellato;
 oldLink.LastUpdateVersion = brand.LastUpdateVersion;
 CachedData.ArticoloLegameAccessorio.Lista.Add(oldLink);
}
}
}
 // The end entry mirrors the start entry, written with the thread id when present and once
 // without.
 if (threadId.HasValue) { new velsaVex.DataExchange.DataExchangeWriteLog(threadId){ ErrorID = 20000, ProcessName = StringTable.GetParameterName(1025576), ErrorMessage = StringTable.GetParameterName(968594)}.WriteLogEntry();}
new velsaVex.DataExchange.DataExchangeWriteLog{ ErrorID = 20000, ProcessName = StringTable.GetParameterName(1025576), ErrorMessage = StringTable.GetParameterName(968594)}.WriteLogEntry();
if (result != 0) {
return 1;
}
return result;}
}}
