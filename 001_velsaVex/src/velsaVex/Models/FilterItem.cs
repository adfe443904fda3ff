/*
 * Defines request and result shapes for article filtering, offer loading and dimension filtering.
 * GetOfferOptions keeps a nested GetRowOptions in step with itself: setting OfferId,
 * SpecificRowId, CadFile or WithRowTracking also writes the matching row option, and SpecificRowId
 * goes into RowParentId. Both option classes derive the CAD type from the CadFile extension.
 * GetRowOptions can be copied, so a caller can change a copy's row settings and include flags
 * without touching the source.
 */
namespace velsaVex.Models
{
    using System;
    using System.Collections.Generic;
    
    
    
    /// <summary>
    /// Holds the query parameters for an article search. Skip and Take are plain ints with no range
    /// check here.
    /// </summary>
    public class FilterItem
    {    
        public List<System.Guid> PriceList { get; set; }
    
        public System.Guid LanguageId { get; set; }
    
        public Nullable<System.Guid> NavigationId { get; set; }
    
        public string Query { get; set; }
    
        public string OrderBy { get; set; }
    
        public int Skip { get; set; }
    
        public int Take { get; set; }
    }

    public class FilterItemResult
    {
        public List<Filter> AvaiableFilters { get; set; }
        public List<Articolo> FilteredItems { get; set; }
        public int TotalFilteredItems { get; set; }
    }

    public class GetOfferOptions
    {
        /// <summary>
        /// Both nested objects are created up front because the property setters below write into
        /// RowOptions and would throw on a null one.
        /// </summary>
        public GetOfferOptions()
        {
            this.Offer_Includes = new OfferIncludes();
            this.RowOptions = new GetRowOptions();
        }

        private Guid _offerId;
        public Guid OfferId { 
            get
            {
                return _offerId;
            }
            set
            {
                // Because of the early return, an unchanged value is not written again. If
                // RowOptions is replaced by another object, the new one receives OfferId only when
                // a different value is set. The default Guid.Empty already matches the default in
                // a new GetRowOptions.
                if (_offerId == value)
                    return;
                _offerId = value;
                RowOptions.OfferId= value;
            }
        }
        public bool OnlyAreas { get; set; }
        private Guid? _specificRowId;

        public Guid? SpecificRowId
        {
            get { return _specificRowId; }
            set 
            {
                if (_specificRowId == value)
                    return;
                _specificRowId = value;
                // The specific row id is stored in the RowParentId of the row options, not in a
                // field of the same name.
                RowOptions.RowParentId=value;
            }
        }

        private string _cadFile;
        public string CadFile {
            get
            {
                return _cadFile;
            }
            set
            {
                if (_cadFile == value)
                    return;
                _cadFile = value;
                RowOptions.CadFile = value;
            }
        }

        private bool _WithRowTracking;
        public bool WithRowTracking
        {
            get { return _WithRowTracking; }
            set
            {
                if (_WithRowTracking == value)
                    return;
                _WithRowTracking = value;
                RowOptions.WithRowTracking = value;
            }
        }
        public Guid? OfferRefIdForFavorite { get; set; }

        public class OfferIncludes
        {
            public bool Countries { get; set; }
            public bool Listini { get; set; }
            public bool CheckoutProps { get; set; }
            public bool Valuta { get; set; }
            public bool CostiAggiuntivi { get; set; }
            public bool Allegati { get; set; }
            public bool Informazioni { get; set; }
            public bool Lingua { get; set; }
            public bool ConfigurazioneUnitaMisura { get; set; }
            public bool Permessi { get; set; }
            public bool Proprieta { get; set; }
        }
        public OfferIncludes Offer_Includes { get; set; }
        public GetRowOptions RowOptions { get; set; }
        /// <summary>
        /// The extension check ignores case: "Plant.rvt" gives Revit, "plan.Dwg" gives AutoCAD, and
        /// null, empty or any other ending such as ".dxf" gives Indefinito. The value is computed
        /// on each read, so it follows CadFile changes.
        /// </summary>
        public TipoCad TipoCad
        {
            get
            {
                if (!string.IsNullOrEmpty(CadFile) && CadFile.EndsWith(".RVT", StringComparison.OrdinalIgnoreCase))
                    return TipoCad.Revit;
                if (!string.IsNullOrEmpty(CadFile) && CadFile.EndsWith(".DWG", StringComparison.OrdinalIgnoreCase))
                    return TipoCad.AutoCAD;
                return TipoCad.Indefinito;
            }
        }
    }

    public class GetRowOptions
    {
        public GetRowOptions()
        {
            Rows_Includes = new RowsIncludes();
        }
        /// <summary>
        /// Values are copied field by field, and Rows_Includes gets a new object so flag changes on
        /// the copy stay off the source. TipoCad is computed from CadFile, so it needs no copy.
        /// </summary>
        public GetRowOptions(GetRowOptions copyFrom)
        {
            this.CadFile = copyFrom.CadFile;
            this.OfferId = copyFrom.OfferId;
            this.Recursive = copyFrom.Recursive;
            this.RowParentId = copyFrom.RowParentId;
            this.WithRowTracking = copyFrom.WithRowTracking;
            this.Rows_Includes = new RowsIncludes(copyFrom.Rows_Includes);
        }
        public string CadFile { get; set; }
        public Guid? RowParentId { get; set; }
        public Guid OfferId { get; set; }
        public bool WithRowTracking { get; set; }
        public bool Recursive { get; set; }
        public class RowsIncludes
        {
            public RowsIncludes() { }
            public RowsIncludes(RowsIncludes copyFrom)
            {
                this.Allacciamenti = copyFrom.Allacciamenti;
                this.LoadCadHandles = copyFrom.LoadCadHandles;
                this.Next = copyFrom.Next;
                this.RifAccessori = copyFrom.RifAccessori;
            }
            public bool Allacciamenti { get; set; }
            public bool RifAccessori { get; set; }
            public bool Next { get; set; }
            public bool LoadCadHandles { get; set; }
        }
        public RowsIncludes Rows_Includes { get; set; }
        public TipoCad TipoCad
        {
            get
            {
                if (!string.IsNullOrEmpty(CadFile) && CadFile.EndsWith(".RVT", StringComparison.OrdinalIgnoreCase))
                    return TipoCad.Revit;
                if (!string.IsNullOrEmpty(CadFile) && CadFile.EndsWith(".DWG", StringComparison.OrdinalIgnoreCase))
                    return TipoCad.AutoCAD;
                return TipoCad.Indefinito;
            }
        }
    }

    /// <summary>
    /// A plain data holder without validation: any double, including zero or a negative, is stored
    /// as set. The Filtra flags are set independently of the values.
    /// </summary>
    public class FiltroDimensioni
    {
        public double Larghezza { get; set; }
        public double Profondita { get; set; }
        public bool FiltraLarghezza { get; set; }
        public bool FiltraProfondita { get; set; }
        public double TolleranzaLarghezza { get; set; }
        public double TolleranzaProfondita { get; set; }
        public double TolleranzaFiltroLarghezza { get; set; }
        public double TolleranzaFiltroProfondita { get; set; }
    }
}
