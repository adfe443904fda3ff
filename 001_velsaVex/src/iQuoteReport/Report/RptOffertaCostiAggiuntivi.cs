/*
 * Lays out a report whose detail band prints, for each data row, a description label on the left
 * and a right-aligned price label; the constructor builds it all through InitializeComponent, and
 * Dispose frees the components container before the base report.
 */
namespace iQuoteReport.Report
{
    public class RptOffertaCostiAggiuntivi : DevExpress.XtraReports.UI.XtraReport
    {
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLabel lbDescrizione;
        private DevExpress.XtraReports.UI.XRLabel lblPrezzo;

        public RptOffertaCostiAggiuntivi()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base disposal runs even when disposing is false, so the report's own cleanup
            // happens on both paths.
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            lblPrezzo = new DevExpress.XtraReports.UI.XRLabel();
            lbDescrizione = new DevExpress.XtraReports.UI.XRLabel();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            //
            // Detail
            //
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { lblPrezzo, lbDescrizione });
            Detail.HeightF = 23F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            Detail.StylePriority.UseBackColor = false;
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // lblPrezzo
            //
            lblPrezzo.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Italic, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] { new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", (byte)0) });
            lblPrezzo.LocationFloat = new DevExpress.Utils.PointFloat(627.0001F, 0F);
            lblPrezzo.Name = "lblPrezzo";
            lblPrezzo.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            lblPrezzo.SizeF = new System.Drawing.SizeF(100F, 23F);
            lblPrezzo.StylePriority.UseFont = false;
            lblPrezzo.StylePriority.UseTextAlignment = false;
            lblPrezzo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            //
            // lbDescrizione
            //
            lbDescrizione.Font = new DevExpress.Drawing.DXFont("Arial", 9.75F, DevExpress.Drawing.DXFontStyle.Bold | DevExpress.Drawing.DXFontStyle.Italic, DevExpress.Drawing.DXGraphicsUnit.Point, new DevExpress.Drawing.DXFontAdditionalProperty[] { new DevExpress.Drawing.DXFontAdditionalProperty("GdiCharSet", (byte)0) });
            lbDescrizione.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            lbDescrizione.Multiline = true;
            lbDescrizione.Name = "lbDescrizione";
            lbDescrizione.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            lbDescrizione.SizeF = new System.Drawing.SizeF(267.7083F, 23F);
            lbDescrizione.StylePriority.UseFont = false;
            lbDescrizione.StylePriority.UseTextAlignment = false;
            lbDescrizione.Text = "lbDescrizione";
            lbDescrizione.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // TopMargin
            //
            TopMargin.HeightF = 3.041665F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // BottomMargin
            //
            BottomMargin.HeightF = 3.125F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // RptOffertaCostiAggiuntivi
            //
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail, TopMargin, BottomMargin });
            Margins = new DevExpress.Drawing.DXMargins(50F, 50F, 3.041665F, 3.125F);
            PageHeight = 1169;
            PageWidth = 827;
            PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            Version = "10.0";
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion
    }
}
