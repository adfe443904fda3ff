/*
 * Four sealed generic classes hold the rows of projections: an id with a version, an
 * article-language link, an article's prices and descriptions with an index, and an additional
 * cost with its formulas and offer. Each field has its own type parameter, so a projection chooses
 * the field types. Equals and GetHashCode combine every field, so instances work as dictionary
 * keys and in Distinct or GroupBy like the anonymous types they stand for.
 */
using System.Collections.Generic;

namespace velsaVex.Models
{
    // Tipi con nome al posto dei tipi anonimi delle proiezioni: proprietà di sola lettura,
    // costruttore posizionale, uguaglianza per valore su tutti i campi.

    public sealed class VersionedEntity<TId, TVersion>
    {
        public VersionedEntity(TId id, TVersion version) { Id = id; Version = version; }
        public TId Id { get; }
        public TVersion Version { get; }
        /// <summary>
        /// Compares each field with EqualityComparer&lt;T&gt;.Default, so null fields equal null
        /// and a field type's own Equals is used. Any object that is not this exact closed type,
        /// null included, gives false.
        /// </summary>
        public override bool Equals(object obj) => obj is VersionedEntity<TId, TVersion> o && EqualityComparer<TId>.Default.Equals(Id, o.Id) && EqualityComparer<TVersion>.Default.Equals(Version, o.Version);
        /// <summary>
        /// Hashes the value tuple of both fields. Equal instances always hash alike, because the
        /// tuple hashes each field with its default comparer.
        /// </summary>
        public override int GetHashCode() => (Id, Version).GetHashCode();
    }

    public sealed class ArticleLanguageEntry<TId, TArticoloId, TLinguaId>
    {
        public ArticleLanguageEntry(TId id, TArticoloId articoloId, TLinguaId linguaId) { Id = id; ArticoloId = articoloId; LinguaId = linguaId; }
        public TId Id { get; }
        public TArticoloId ArticoloId { get; }
        public TLinguaId LinguaId { get; }
        /// <summary>
        /// Value tuple Equals compares each element with its default comparer, the same result as
        /// the explicit form in VersionedEntity.
        /// </summary>
        public override bool Equals(object obj) => obj is ArticleLanguageEntry<TId, TArticoloId, TLinguaId> o && (Id, ArticoloId, LinguaId).Equals((o.Id, o.ArticoloId, o.LinguaId));
        public override int GetHashCode() => (Id, ArticoloId, LinguaId).GetHashCode();
    }

    public sealed class ArticleRow<TId, TPrezzoCosto, TPrezzoVendita, TDescrizBreve, TDescrizCompleta, TIndex>
    {
        public ArticleRow(TId id, TPrezzoCosto prezzoCosto, TPrezzoVendita prezzoVendita, TDescrizBreve descrizBreve, TDescrizCompleta descrizCompleta, TIndex index)
        {
            Id = id; PrezzoCosto = prezzoCosto; PrezzoVendita = prezzoVendita; DescrizBreve = descrizBreve; DescrizCompleta = descrizCompleta; Index = index;
        }
        public TId Id { get; }
        public TPrezzoCosto PrezzoCosto { get; }
        public TPrezzoVendita PrezzoVendita { get; }
        public TDescrizBreve DescrizBreve { get; }
        public TDescrizCompleta DescrizCompleta { get; }
        public TIndex Index { get; }
        /// <summary>
        /// Two rows are equal only when all six fields match, Index included, so the same article
        /// at two positions stays two entries.
        /// </summary>
        public override bool Equals(object obj) => obj is ArticleRow<TId, TPrezzoCosto, TPrezzoVendita, TDescrizBreve, TDescrizCompleta, TIndex> o && (Id, PrezzoCosto, PrezzoVendita, DescrizBreve, DescrizCompleta, Index).Equals((o.Id, o.PrezzoCosto, o.PrezzoVendita, o.DescrizBreve, o.DescrizCompleta, o.Index));
        public override int GetHashCode() => (Id, PrezzoCosto, PrezzoVendita, DescrizBreve, DescrizCompleta, Index).GetHashCode();
    }

    public sealed class CostRecord<TCosto, TVendita, TFormulaCosto, TFormulaVendita, TOffertaId>
    {
        public CostRecord(TCosto costo, TVendita vendita, TFormulaCosto formulaCosto, TFormulaVendita formulaVendita, TOffertaId offertaId)
        {
            Costo = costo; Vendita = vendita; FormulaCosto = formulaCosto; FormulaVendita = formulaVendita; OffertaId = offertaId;
        }
        public TCosto Costo { get; }
        public TVendita Vendita { get; }
        public TFormulaCosto FormulaCosto { get; }
        public TFormulaVendita FormulaVendita { get; }
        public TOffertaId OffertaId { get; }
        /// <summary>
        /// All five fields take part, so identical costs on two different offers stay distinct.
        /// </summary>
        public override bool Equals(object obj) => obj is CostRecord<TCosto, TVendita, TFormulaCosto, TFormulaVendita, TOffertaId> o && (Costo, Vendita, FormulaCosto, FormulaVendita, OffertaId).Equals((o.Costo, o.Vendita, o.FormulaCosto, o.FormulaVendita, o.OffertaId));
        public override int GetHashCode() => (Costo, Vendita, FormulaCosto, FormulaVendita, OffertaId).GetHashCode();
    }
}
