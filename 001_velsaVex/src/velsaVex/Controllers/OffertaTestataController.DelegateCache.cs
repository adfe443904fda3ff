/*
 * Supplies one shared object whose methods serve as ready-made delegates for the offer
 * controller's LINQ calls: key selectors, row and permission predicates, small entity builders,
 * and Entity Framework include steps. Callers pass these methods as method groups to LINQ or query
 * code. The methods keep no state of their own. The one exception is HasNoMatchingAttachments,
 * which stores its attachment predicate in AllegatoFilter on first use. The include helpers only
 * add eager-loading paths to an IQueryable, so they must be applied before the query is
 * enumerated.
 */
using ArticleImport;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// One instance serves every caller, since the methods only read their arguments.
            /// </summary>
            public static readonly DelegateCache Instance = new DelegateCache();

            internal Guid GetInformazioneId(Informazione informazione)
            {
                return informazione.Id;
            }

            internal bool IsUserPermissionCodeMatch(PermessoUtente permesso)
            {
                // Compares the permission's code with a string fetched from StringTable by number,
                // using ordinal case-sensitive == equality. A null Permesso throws before the
                // comparison.
                return permesso.Permesso.Codice == StringTable.GetParameterName(917013);
            }

            internal bool IsRolePermissionCodeMatch(PermessoRuolo permesso)
            {
                return permesso.Permesso.Codice == StringTable.GetParameterName(917013);
            }

            internal bool HasNoMatchingAttachments(OffertaTestata offerta)
            {
                // The predicate is created once and kept in AllegatoFilter, so later calls reuse
                // the same delegate. The result is true only when no attachment passes
                // IsAttachmentOfAllowedType; for two attachments where neither matches, it returns
                // true.
                if (offerta.Allegati.Count != 0)
                    return !offerta.Allegati.Any(AllegatoFilter ?? (AllegatoFilter = Instance.IsAttachmentOfAllowedType));
                // An empty attachment list counts as having no matching attachments, and the
                // filter is never built.
                return true;
            }

            internal bool IsAttachmentOfAllowedType(Allegato allegato)
            {
                // Path.GetExtension keeps the leading dot, and the comparison ignores case, so
                // upper- and lower-case spellings of an extension match. Each call accepts two
                // extensions, each looked up from StringTable.
                if (Path.GetExtension(allegato.Filename).Equals(StringTable.GetParameterName(927023), StringComparison.OrdinalIgnoreCase))
                    return true;
                return Path.GetExtension(allegato.Filename).Equals(StringTable.GetParameterName(1247611), StringComparison.OrdinalIgnoreCase);
            }

            internal DateTime? GetModificationDate(OffertaTestata offerta)
            {
                return offerta.DataModifica;
            }

            internal void ClearRifIdOfferta(OffertaRiga riga)
            {
                // The key must be read before the navigation is cleared, because the Id comes from
                // that object. When RifIdOfferta is already null, the stored key becomes
                // Guid.Empty instead of keeping its old value.
                riga.RifIdOfferta_Id = riga.RifIdOfferta?.Id ?? Guid.Empty;
                riga.RifIdOfferta = null;
            }

            internal bool IsNotAreaRow(OffertaRiga riga)
            {
                // A null Tipo is turned into the enum's default value before the comparison with
                // RowType.Area.
                return riga.Tipo.GetValueOrDefault() != RowType.Area;
            }

            internal bool IsUserPermissionAltCode(PermessoUtente permesso)
            {
                return permesso.Permesso.Codice == StringTable.GetParameterName(1247620);
            }

            internal Guid GetRigaId(OffertaRiga riga)
            {
                return riga.Id;
            }

            internal bool IsArticoloRow(OffertaRiga riga)
            {
                return riga.IsArticolo;
            }

            internal Guid GetOffertaRigaId(OffertaRiga riga)
            {
                return riga.Id;
            }

            internal int GetRigaQuantity(OffertaRiga riga)
            {
                // A missing quantity counts as one: null gives 1, and 3 gives 3.
                return riga.Quantita ?? 1;
            }

            internal InternoEsterno GetInternoEsterno(AllacciamentoRigaOfferta rigaArt)
            {
                return rigaArt.InternoEsterno;
            }

            internal string GetAllacciamentoCodice(AllacciamentoRigaOfferta rigaArt)
            {
                return rigaArt.Allacciamento.Codice;
            }

            internal Guid GetOffertaRigaKey(OffertaRiga riga)
            {
                return riga.Id;
            }

            internal bool IsRigaNull(OffertaRiga riga)
            {
                return riga == null;
            }

            internal bool IsRigaMissing(OffertaRiga riga)
            {
                return riga == null;
            }

            internal Guid GetTupleFirstGuid(Tuple<Guid, Guid, Guid?, Guid?> item)
            {
                return item.Item1;
            }

            internal Guid GetOffertaTestataId(OffertaTestata offerta)
            {
                return offerta.Id;
            }

            internal Guid GetOffertaTestataKey(OffertaTestata offerta)
            {
                return offerta.Id;
            }

            internal bool HasRifArticolo(OffertaRiga riga)
            {
                return riga.RifArticolo != null;
            }

            internal bool IsAllacciamentoNotCancelled(AllacciamentoArticolo allacciamento)
            {
                // A null Stato is read as the enum's default value, so the result depends on
                // whether that default equals Stato.Cancellato.
                return allacciamento.Stato.GetValueOrDefault() != Stato.Cancellato;
            }

            internal OffertaRiga CreateOffertaRigaWithId(OffertaRiga riga)
            {
                // Copies only Id; every other property of the new row keeps its default value.
                return new OffertaRiga() { Id = riga.Id };
            }

            internal bool IsPrincipaleAddress(AnagraficaIndirizzo indirizzo)
            {
                return indirizzo.Type == TipoIndirizzo.Principale;
            }

            internal bool IsAllacciamentoCancelled(AllacciamentoArticolo allacciamento)
            {
                // Always returns the opposite of IsAllacciamentoNotCancelled for the same input.
                return allacciamento.Stato.GetValueOrDefault() == Stato.Cancellato;
            }

            internal Guid GetAllacciamentoRigaId(AllacciamentoRigaOfferta rigaArt)
            {
                return rigaArt.Id;
            }

            internal Guid GetAllacciamentoRigaOffertaId2(AllacciamentoRigaOfferta rigaArt)
            {
                // Reads through the RigaOfferta navigation, so that navigation must be loaded or
                // set, or the call throws.
                return rigaArt.RigaOfferta.Id;
            }

            internal bool IsUserPermissionExtraCode(PermessoUtente permesso)
            {
                return permesso.Permesso.Codice == StringTable.GetParameterName(917013);
            }

            internal bool IsRolePermissionExtraCode(PermessoRuolo permesso)
            {
                return permesso.Permesso.Codice == StringTable.GetParameterName(917013);
            }

            internal Guid GetTupleFirstId(Tuple<Guid, Guid, Guid?, Guid?> item)
            {
                return item.Item1;
            }

            internal bool StartsWithPrefixA(string value)
            {
                // String.StartsWith with a single string argument compares using the current
                // culture. The prefix comes from StringTable.
                return value.StartsWith(StringTable.GetParameterName(1008278));
            }

            internal bool StartsWithPrefixB(string value)
            {
                return value.StartsWith(StringTable.GetParameterName(1008299));
            }

            internal bool StartsWithPrefixC(string value)
            {
                return value.StartsWith(StringTable.GetParameterName(1247625));
            }

            internal Guid GetOffertaId(OffertaTestata offerta)
            {
                return offerta.Id;
            }

            internal CostoAggiuntivo CreateCostoAggiuntivo(CostRecord<double?, double?, string, string, Guid> costo)
            {
                // Builds the cost line from the record's values, field for field.
                return new CostoAggiuntivo()
                {
                    Costo = costo.Costo,
                    Vendita = costo.Vendita,
                    FormulaCosto = costo.FormulaCosto,
                    FormulaVendita = costo.FormulaVendita,
                    Offerta = new OffertaTestata() { Id = costo.OffertaId }
                };
            }

            internal IQueryable<OffertaTestata> IncludeAnagraficaCountries(IQueryable<OffertaTestata> query)
            {
                // The Select inside the include path walks the Indirizzi collection, so one path
                // eager-loads AnaCliente, all of its addresses and each address's country.
                return query.Include(o => o.AnaCliente.Indirizzi.Select(i => i.RifCountry));
            }

            internal IQueryable<OffertaTestata> IncludeAnagraficaIndirizzoCountry(IQueryable<OffertaTestata> query)
            {
                return query.Include(o => o.AnaClienteIndirizzo.RifCountry);
            }

            internal IQueryable<OffertaTestata> IncludeRifCountry(IQueryable<OffertaTestata> query)
            {
                // Each helper returns a new query with the added path and leaves its input
                // unchanged, so callers must use the returned value.
                return query.Include(o => o.RifCountry);
            }

            internal IQueryable<OffertaTestata> IncludeListinoValute(IQueryable<OffertaTestata> query)
            {
                return query.Include(o => o.Listini.Select(l => l.Listino.Valuta));
            }

            internal IQueryable<OffertaTestata> IncludeListinoNavigazione(IQueryable<OffertaTestata> query)
            {
                // Includes sharing the Listini prefix combine, so the price-list rows load once
                // even when several of these helpers run.
                return query.Include(o => o.Listini.Select(l => l.Listino.Albero));
            }

            internal IQueryable<OffertaTestata> IncludeListinoCostoValute(IQueryable<OffertaTestata> query)
            {
                // Loads the currency through ListinoCosto, a different navigation from the one
                // IncludeListinoValute follows through Listino.
                return query.Include(o => o.Listini.Select(l => l.ListinoCosto.Valuta));
            }
        }
    }
}
