/*
 * Builds a fixed A4 layout whose only content is a PDF control inside the Detail band, with left
 * and right margins of 50 and almost no top or bottom margin. The constructor does all the setup
 * through PdfDocumentLayout_Load; no data and no PDF source are assigned here. The band and
 * control names, "Detail" and "xrpdfContent1", are the names PdfReportBinder looks up at print
 * time to resize them and to supply the PDF bytes. Dispose releases the component container that
 * owns the binding source.
 */
using iQuoteReport.Report;
using iQuoteReport.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using System.Drawing;

namespace iQuoteReport.Report
{
    public class RptOffertaPdfDocument : XtraReport
    {
        public RptOffertaPdfDocument()
        {
            PdfDocumentLayout_Load();
        }

        #region Variabili
        /// <summary>
        /// Owns the binding source and is disposed in Dispose(bool), which disposes the source as
        /// well.
        /// </summary>
        private IContainer components;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private System.Windows.Forms.BindingSource rptOffertaDataSourceBindingSource;
        /// <summary>
        /// The only control in Detail; it is found by its Name at print time.
        /// </summary>
        private XRPdfContent xrpdfContent1;
        #endregion

        /// <summary>
        /// Managed components are released only when disposing is true; the base call always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void PdfDocumentLayout_Load()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraReports.UI.XRWatermark xrWatermark1 = new DevExpress.XtraReports.UI.XRWatermark();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrpdfContent1 = new DevExpress.XtraReports.UI.XRPdfContent();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            // Creating the binding source with the container ties its lifetime to the container.
            this.rptOffertaDataSourceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.rptOffertaDataSourceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrpdfContent1});
            // Designer height only; PdfReportBinder overwrites it with the computed maximum height
            // before printing.
            this.Detail.HeightF = 1050F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.StylePriority.UseBackColor = false;
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrpdfContent1
            // 
            this.xrpdfContent1.GenerateOwnPages = false;
            this.xrpdfContent1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrpdfContent1.Name = "xrpdfContent1";
            // Width 727 equals page width 827 minus margins of 50 and 50, so the control spans the
            // printable width; height 1050 matches the band.
            this.xrpdfContent1.SizeF = new System.Drawing.SizeF(727F, 1050F);
            // 
            // TopMargin
            // 
            this.TopMargin.HeightF = 2.083333F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 0F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // rptOffertaDataSourceBindingSource
            // 
            this.rptOffertaDataSourceBindingSource.DataSource = typeof(iQuoteReport.Structure.RptOffertaDataSource);
            // 
            // RptOffertaPdfDocument
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin});
            // ComponentStorage keeps the binding source with the report, so it is stored together
            // with the layout.
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.rptOffertaDataSourceBindingSource});
            // The binding source is given a type, not an instance, so it supplies the field schema
            // rather than rows.
            this.DataSource = this.rptOffertaDataSourceBindingSource;
            // DXMargins takes left, right, top and bottom; the top and bottom values match the
            // TopMargin and BottomMargin band heights.
            this.Margins = new DevExpress.Drawing.DXMargins(50F, 50F, 2.083333F, 0F);
            // In the default unit of hundredths of an inch, 827 by 1169 is 8.27 by 11.69 inches,
            // the A4 size.
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            this.Version = "19.1";
            // The watermark gets only an id; no text or image is set here.
            xrWatermark1.Id = "watermark1";
            this.Watermarks.AddRange(new DevExpress.XtraPrinting.Drawing.Watermark[] {
            xrWatermark1});
            ((System.ComponentModel.ISupportInitialize)(this.rptOffertaDataSourceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
