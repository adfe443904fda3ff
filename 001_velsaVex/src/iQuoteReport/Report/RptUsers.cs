/*
 * Lays out a landscape A4 report that prints one table row per LoginUser record from an object
 * data source. The detail row has seven cells: a lock icon, then labels bound by expression to
 * UserName, PwdHint, PwdQA, Email, Cognome and Codice. A seven-cell page-header table uses the
 * same cell weights, so each heading lines up with its column. For every row, a BeforePrint
 * handler on the picture box reads the current record and shows the lock image only when its
 * Status is Cancellato.
 */
namespace iQuoteReport.Report
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using DevExpress.Xpo;
    
    
    /// <summary>
    /// Summary description for RptUsers.
    /// </summary>
    public class RptUsers : DevExpress.XtraReports.UI.XtraReport
    {
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Repeated once per data-source row; its height matches detailTable's 17.42 so rows print
        /// without gaps.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        
        /// <summary>
        /// Holds headerTable and is skipped on any page where the report header prints.
        /// </summary>
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        
        /// <summary>
        /// Internal, so other code in this assembly can reach these heading labels directly.
        /// </summary>
        internal DevExpress.XtraReports.UI.XRLabel headerCodeLabel;
        
        internal DevExpress.XtraReports.UI.XRLabel headerStatusLabel;
        
        internal DevExpress.XtraReports.UI.XRLabel headerNameLabel;
        
        internal DevExpress.XtraReports.UI.XRLabel headerTitleLabel;
        
        internal DevExpress.XtraReports.UI.XRLabel headerRoleLabel;
        
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        
        private DevExpress.Xpo.XPPageSelector pageSelector;
        
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        
        /// <summary>
        /// Typed to LoginUser and set as the report's DataSource; the expression bindings' field
        /// names must exist on that type.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource;
        
        private DevExpress.XtraReports.UI.XRLabel userNameLabel;
        
        private DevExpress.XtraReports.UI.XRLabel emailLabel;
        
        private DevExpress.XtraReports.UI.XRLabel pwdQALabel;
        
        private DevExpress.XtraReports.UI.XRLabel pwdHintLabel;
        
        private DevExpress.XtraReports.UI.XRLabel surnameLabel;
        
        /// <summary>
        /// Lives in the first detail cell and gets no binding; only the BeforePrint handler sets
        /// its image.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPictureBox lockedPictureBox;
        
        private DevExpress.XtraReports.UI.XRLabel codeLabel;
        
        internal DevExpress.XtraReports.UI.XRLabel headerEmailLabel;
        
        /// <summary>
        /// Its width of 1068.917 plus the 50 and 48 side margins gives 1166.917, which fits inside
        /// the 1169 landscape page width.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable detailTable;
        
        private DevExpress.XtraReports.UI.XRTableRow detailRow;
        
        /// <summary>
        /// Its weight of 0.159 equals headerEnabledCell's; every detail cell's weight matches the
        /// header cell at the same position.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell enabledCell;
        
        private DevExpress.XtraReports.UI.XRTableCell userNameCell;
        
        private DevExpress.XtraReports.UI.XRTableCell pwdHintCell;
        
        private DevExpress.XtraReports.UI.XRTableCell pwdQACell;
        
        private DevExpress.XtraReports.UI.XRTableCell emailCell;
        
        private DevExpress.XtraReports.UI.XRTableCell surnameCell;
        
        private DevExpress.XtraReports.UI.XRTableCell codeCell;
        
        private DevExpress.XtraReports.UI.XRTable headerTable;
        
        private DevExpress.XtraReports.UI.XRTableRow headerRow;
        
        private DevExpress.XtraReports.UI.XRTableCell headerEnabledCell;
        
        private DevExpress.XtraReports.UI.XRTableCell headerCodeCell;
        
        private DevExpress.XtraReports.UI.XRTableCell headerStatusCell;
        
        private DevExpress.XtraReports.UI.XRTableCell headerNameCell;
        
        private DevExpress.XtraReports.UI.XRTableCell headerTitleCell;
        
        private DevExpress.XtraReports.UI.XRTableCell headerRoleCell;
        
        private DevExpress.XtraReports.UI.XRTableCell headerEmailCell;
        
        /// <summary>
        /// InitializeComponent also subscribes lockedPictureBox_BeforePrint, so that handler only
        /// runs on instances built here.
        /// </summary>
        public RptUsers()
        {
            this.InitializeComponent();
        }
        
        private void lockedPictureBox_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DevExpress.XtraReports.UI.XRPictureBox b = ((DevExpress.XtraReports.UI.XRPictureBox)(sender));
            // GetCurrentRow returns the record being printed; a null Status becomes the enum's
            // default value instead of throwing.
            if ((((velsaVex.Models.LoginUser)(((DevExpress.XtraReports.UI.XRControl)(b)).Report.GetCurrentRow())).Status.GetValueOrDefault() == velsaVex.Models.Stato.Cancellato))
            {
                b.Image = global::velsaVex.Resource1.Locked;
            }
            else
            {
                // The same control prints every row, so clearing stops a cancelled user's lock
                // from carrying over to later rows.
                b.Image = null;
            }
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns pageSelector and objectDataSource, so disposing it
            // releases both.
            if (disposing)
            {
                if ((this.components != null))
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        #region Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.lockedPictureBox = new DevExpress.XtraReports.UI.XRPictureBox();
            this.surnameLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.emailLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.pwdQALabel = new DevExpress.XtraReports.UI.XRLabel();
            this.pwdHintLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.userNameLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.headerTitleLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.headerCodeLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.headerNameLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.headerRoleLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.headerStatusLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.pageSelector = new DevExpress.Xpo.XPPageSelector(this.components);
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.codeLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.headerEmailLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.detailTable = new DevExpress.XtraReports.UI.XRTable();
            this.detailRow = new DevExpress.XtraReports.UI.XRTableRow();
            this.enabledCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.userNameCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.pwdHintCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.pwdQACell = new DevExpress.XtraReports.UI.XRTableCell();
            this.emailCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.surnameCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.codeCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.headerTable = new DevExpress.XtraReports.UI.XRTable();
            this.headerRow = new DevExpress.XtraReports.UI.XRTableRow();
            this.headerEnabledCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.headerStatusCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.headerNameCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.headerTitleCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.headerRoleCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.headerEmailCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.headerCodeCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.objectDataSource = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.detailTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.headerTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.detailTable});
            this.Detail.HeightF = 17.42423F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.StylePriority.UseBackColor = false;
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // lockedPictureBox
            // 
            this.lockedPictureBox.BorderColor = System.Drawing.Color.Blue;
            this.lockedPictureBox.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lockedPictureBox.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleCenter;
            this.lockedPictureBox.LocationFloat = new DevExpress.Utils.PointFloat(1.041667F, 1.041667F);
            this.lockedPictureBox.Name = "lockedPictureBox";
            this.lockedPictureBox.SizeF = new System.Drawing.SizeF(18.2502F, 15.3409F);
            this.lockedPictureBox.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
            this.lockedPictureBox.StylePriority.UseBorderColor = false;
            this.lockedPictureBox.StylePriority.UseBorders = false;
            this.lockedPictureBox.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.lockedPictureBox_BeforePrint);
            // 
            // surnameLabel
            // 
            this.surnameLabel.BorderColor = System.Drawing.Color.Blue;
            this.surnameLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.surnameLabel.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                        new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Cognome]")});
            this.surnameLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.surnameLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.surnameLabel.Multiline = true;
            this.surnameLabel.Name = "surnameLabel";
            this.surnameLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.surnameLabel.SizeF = new System.Drawing.SizeF(231.4695F, 16.38257F);
            this.surnameLabel.StylePriority.UseBorderColor = false;
            this.surnameLabel.StylePriority.UseBorders = false;
            this.surnameLabel.StylePriority.UseFont = false;
            this.surnameLabel.Text = "Cognome";
            // 
            // emailLabel
            // 
            this.emailLabel.BorderColor = System.Drawing.Color.Blue;
            this.emailLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.emailLabel.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                        new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Email]")});
            this.emailLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.emailLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.emailLabel.Multiline = true;
            this.emailLabel.Name = "emailLabel";
            this.emailLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.emailLabel.SizeF = new System.Drawing.SizeF(200.1894F, 16.38257F);
            this.emailLabel.StylePriority.UseBorderColor = false;
            this.emailLabel.StylePriority.UseBorders = false;
            this.emailLabel.StylePriority.UseFont = false;
            this.emailLabel.Text = "Email";
            // 
            // pwdQALabel
            // 
            this.pwdQALabel.BorderColor = System.Drawing.Color.Blue;
            this.pwdQALabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.pwdQALabel.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                        new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[PwdQA]")});
            this.pwdQALabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.pwdQALabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041667F);
            this.pwdQALabel.Multiline = true;
            this.pwdQALabel.Name = "pwdQALabel";
            this.pwdQALabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.pwdQALabel.SizeF = new System.Drawing.SizeF(98.95827F, 15.3409F);
            this.pwdQALabel.StylePriority.UseBorderColor = false;
            this.pwdQALabel.StylePriority.UseBorders = false;
            this.pwdQALabel.StylePriority.UseFont = false;
            this.pwdQALabel.Text = "PwdQA";
            // 
            // pwdHintLabel
            // 
            this.pwdHintLabel.BorderColor = System.Drawing.Color.Blue;
            this.pwdHintLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.pwdHintLabel.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                        new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[PwdHint]")});
            this.pwdHintLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.pwdHintLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041667F);
            this.pwdHintLabel.Multiline = true;
            this.pwdHintLabel.Name = "pwdHintLabel";
            this.pwdHintLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.pwdHintLabel.SizeF = new System.Drawing.SizeF(98.95831F, 15.3409F);
            this.pwdHintLabel.StylePriority.UseBorderColor = false;
            this.pwdHintLabel.StylePriority.UseBorders = false;
            this.pwdHintLabel.StylePriority.UseFont = false;
            this.pwdHintLabel.Text = "PwdHint";
            // 
            // userNameLabel
            // 
            this.userNameLabel.BorderColor = System.Drawing.Color.Blue;
            this.userNameLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.userNameLabel.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                        new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[UserName]")});
            this.userNameLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.userNameLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041667F);
            this.userNameLabel.Multiline = true;
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.userNameLabel.SizeF = new System.Drawing.SizeF(78.37498F, 15.3409F);
            this.userNameLabel.StylePriority.UseBorderColor = false;
            this.userNameLabel.StylePriority.UseBorders = false;
            this.userNameLabel.StylePriority.UseFont = false;
            this.userNameLabel.Text = "UserName";
            // 
            // TopMargin
            // 
            this.TopMargin.HeightF = 39.37499F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 26F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.headerTable});
            this.PageHeader.HeightF = 17.44996F;
            this.PageHeader.Name = "PageHeader";
            this.PageHeader.PrintOn = DevExpress.XtraReports.UI.PrintOnPages.NotWithReportHeader;
            this.PageHeader.StylePriority.UseBackColor = false;
            // 
            // headerTitleLabel
            // 
            this.headerTitleLabel.BorderColor = System.Drawing.Color.Blue;
            this.headerTitleLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.headerTitleLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.headerTitleLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041647F);
            this.headerTitleLabel.Name = "headerTitleLabel";
            this.headerTitleLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.headerTitleLabel.SizeF = new System.Drawing.SizeF(200.1894F, 15.3409F);
            this.headerTitleLabel.StylePriority.UseBorderColor = false;
            this.headerTitleLabel.StylePriority.UseBorders = false;
            this.headerTitleLabel.StylePriority.UseFont = false;
            this.headerTitleLabel.StylePriority.UseTextAlignment = false;
            this.headerTitleLabel.Tag = "Cognome";
            this.headerTitleLabel.Text = "Email";
            this.headerTitleLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // headerCodeLabel
            // 
            this.headerCodeLabel.BorderColor = System.Drawing.Color.Blue;
            this.headerCodeLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.headerCodeLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.headerCodeLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041667F);
            this.headerCodeLabel.Name = "headerCodeLabel";
            this.headerCodeLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.headerCodeLabel.SizeF = new System.Drawing.SizeF(78.37498F, 15.3409F);
            this.headerCodeLabel.StylePriority.UseBorderColor = false;
            this.headerCodeLabel.StylePriority.UseBorders = false;
            this.headerCodeLabel.StylePriority.UseFont = false;
            this.headerCodeLabel.StylePriority.UseTextAlignment = false;
            this.headerCodeLabel.Tag = "UserName";
            this.headerCodeLabel.Text = "Nome";
            this.headerCodeLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // headerNameLabel
            // 
            this.headerNameLabel.BorderColor = System.Drawing.Color.Blue;
            this.headerNameLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.headerNameLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.headerNameLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041667F);
            this.headerNameLabel.Name = "headerNameLabel";
            this.headerNameLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.headerNameLabel.SizeF = new System.Drawing.SizeF(98.95827F, 15.3409F);
            this.headerNameLabel.StylePriority.UseBorderColor = false;
            this.headerNameLabel.StylePriority.UseBorders = false;
            this.headerNameLabel.StylePriority.UseFont = false;
            this.headerNameLabel.StylePriority.UseTextAlignment = false;
            this.headerNameLabel.Tag = "PwdHint";
            this.headerNameLabel.Text = "Codice";
            this.headerNameLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // headerRoleLabel
            // 
            this.headerRoleLabel.BorderColor = System.Drawing.Color.Blue;
            this.headerRoleLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.headerRoleLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.headerRoleLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041667F);
            this.headerRoleLabel.Name = "headerRoleLabel";
            this.headerRoleLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.headerRoleLabel.SizeF = new System.Drawing.SizeF(231.4694F, 15.3409F);
            this.headerRoleLabel.StylePriority.UseBorderColor = false;
            this.headerRoleLabel.StylePriority.UseBorders = false;
            this.headerRoleLabel.StylePriority.UseFont = false;
            this.headerRoleLabel.StylePriority.UseTextAlignment = false;
            this.headerRoleLabel.Tag = "UserName";
            this.headerRoleLabel.Text = "Descrizione";
            this.headerRoleLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // headerStatusLabel
            // 
            this.headerStatusLabel.BorderColor = System.Drawing.Color.Blue;
            this.headerStatusLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.headerStatusLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.headerStatusLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041667F);
            this.headerStatusLabel.Name = "headerStatusLabel";
            this.headerStatusLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.headerStatusLabel.SizeF = new System.Drawing.SizeF(98.95831F, 15.3409F);
            this.headerStatusLabel.StylePriority.UseBorderColor = false;
            this.headerStatusLabel.StylePriority.UseBorders = false;
            this.headerStatusLabel.StylePriority.UseFont = false;
            this.headerStatusLabel.StylePriority.UseTextAlignment = false;
            this.headerStatusLabel.Tag = "Status";
            this.headerStatusLabel.Text = "Documenti";
            this.headerStatusLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // PageFooter
            // 
            this.PageFooter.HeightF = 9.027308F;
            this.PageFooter.Name = "PageFooter";
            this.PageFooter.PrintOn = DevExpress.XtraReports.UI.PrintOnPages.NotWithReportHeader;
            this.PageFooter.StylePriority.UseBackColor = false;
            // 
            // ReportHeader
            // 
            this.ReportHeader.HeightF = 0F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // codeLabel
            // 
            this.codeLabel.BorderColor = System.Drawing.Color.Blue;
            this.codeLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.codeLabel.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
                        new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Codice]")});
            this.codeLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.codeLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.codeLabel.Multiline = true;
            this.codeLabel.Name = "codeLabel";
            this.codeLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.codeLabel.SizeF = new System.Drawing.SizeF(334.3825F, 16.38257F);
            this.codeLabel.StylePriority.UseBorderColor = false;
            this.codeLabel.StylePriority.UseBorders = false;
            this.codeLabel.StylePriority.UseFont = false;
            this.codeLabel.Text = "Codice";
            // 
            // headerEmailLabel
            // 
            this.headerEmailLabel.BorderColor = System.Drawing.Color.Blue;
            this.headerEmailLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.headerEmailLabel.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            this.headerEmailLabel.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.041667F);
            this.headerEmailLabel.Name = "headerEmailLabel";
            this.headerEmailLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.headerEmailLabel.SizeF = new System.Drawing.SizeF(334.3826F, 15.3409F);
            this.headerEmailLabel.StylePriority.UseBorderColor = false;
            this.headerEmailLabel.StylePriority.UseBorders = false;
            this.headerEmailLabel.StylePriority.UseFont = false;
            this.headerEmailLabel.StylePriority.UseTextAlignment = false;
            this.headerEmailLabel.Tag = "UserName";
            this.headerEmailLabel.Text = "Descrizione";
            this.headerEmailLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // detailTable
            // 
            this.detailTable.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.detailTable.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.detailTable.Name = "detailTable";
            this.detailTable.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.detailTable.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                        this.detailRow});
            this.detailTable.SizeF = new System.Drawing.SizeF(1068.917F, 17.42423F);
            this.detailTable.StylePriority.UseBorders = false;
            // 
            // detailRow
            // 
            this.detailRow.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                        this.enabledCell,
                        this.userNameCell,
                        this.pwdHintCell,
                        this.pwdQACell,
                        this.emailCell,
                        this.surnameCell,
                        this.codeCell});
            this.detailRow.Name = "detailRow";
            this.detailRow.Weight = 1;
            // 
            // enabledCell
            // 
            this.enabledCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.lockedPictureBox});
            this.enabledCell.Multiline = true;
            this.enabledCell.Name = "enabledCell";
            this.enabledCell.Text = "Enabled";
            this.enabledCell.Weight = 0.15902745018849433D;
            // 
            // userNameCell
            // 
            this.userNameCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.userNameLabel});
            this.userNameCell.Multiline = true;
            this.userNameCell.Name = "userNameCell";
            this.userNameCell.Text = "Nome";
            this.userNameCell.Weight = 0.62111343394339152D;
            // 
            // pwdHintCell
            // 
            this.pwdHintCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.pwdHintLabel});
            this.pwdHintCell.Multiline = true;
            this.pwdHintCell.Name = "pwdHintCell";
            this.pwdHintCell.Text = "PwdHint";
            this.pwdHintCell.Weight = 0.78209455976081782D;
            // 
            // pwdQACell
            // 
            this.pwdQACell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.pwdQALabel});
            this.pwdQACell.Multiline = true;
            this.pwdQACell.Name = "pwdQACell";
            this.pwdQACell.Text = "PwdQA";
            this.pwdQACell.Weight = 0.78209420174626185D;
            // 
            // emailCell
            // 
            this.emailCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.emailLabel});
            this.emailCell.Multiline = true;
            this.emailCell.Name = "emailCell";
            this.emailCell.Text = "Email";
            this.emailCell.Weight = 1.5738173713822916D;
            // 
            // surnameCell
            // 
            this.surnameCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.surnameLabel});
            this.surnameCell.Multiline = true;
            this.surnameCell.Name = "surnameCell";
            this.surnameCell.Text = "Cognome";
            this.surnameCell.Weight = 1.8184573058565896D;
            // 
            // codeCell
            // 
            this.codeCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.codeLabel});
            this.codeCell.Multiline = true;
            this.codeCell.Name = "codeCell";
            this.codeCell.Text = "Codice";
            this.codeCell.Weight = 2.6233351402941967D;
            // 
            // headerTable
            // 
            this.headerTable.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
                        | DevExpress.XtraPrinting.BorderSide.Top) 
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.headerTable.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0.02572031F);
            this.headerTable.Name = "headerTable";
            this.headerTable.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 96F);
            this.headerTable.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                        this.headerRow});
            this.headerTable.SizeF = new System.Drawing.SizeF(1068.917F, 17.42423F);
            this.headerTable.StylePriority.UseBorders = false;
            // 
            // headerRow
            // 
            this.headerRow.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                        this.headerEnabledCell,
                        this.headerCodeCell,
                        this.headerStatusCell,
                        this.headerNameCell,
                        this.headerTitleCell,
                        this.headerRoleCell,
                        this.headerEmailCell});
            this.headerRow.Name = "headerRow";
            this.headerRow.Weight = 1;
            // 
            // headerEnabledCell
            // 
            this.headerEnabledCell.Multiline = true;
            this.headerEnabledCell.Name = "headerEnabledCell";
            this.headerEnabledCell.Weight = 0.15902745018849433D;
            // 
            // headerStatusCell
            // 
            this.headerStatusCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.headerStatusLabel});
            this.headerStatusCell.Multiline = true;
            this.headerStatusCell.Name = "headerStatusCell";
            this.headerStatusCell.Text = "Documenti";
            this.headerStatusCell.Weight = 0.78209455976081782D;
            // 
            // headerNameCell
            // 
            this.headerNameCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.headerNameLabel});
            this.headerNameCell.Multiline = true;
            this.headerNameCell.Name = "headerNameCell";
            this.headerNameCell.Text = "PwdHint";
            this.headerNameCell.Weight = 0.78209420174626185D;
            // 
            // headerTitleCell
            // 
            this.headerTitleCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.headerTitleLabel});
            this.headerTitleCell.Multiline = true;
            this.headerTitleCell.Name = "headerTitleCell";
            this.headerTitleCell.Text = "Email";
            this.headerTitleCell.Weight = 1.5738176100586565D;
            // 
            // headerRoleCell
            // 
            this.headerRoleCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.headerRoleLabel});
            this.headerRoleCell.Multiline = true;
            this.headerRoleCell.Name = "headerRoleCell";
            this.headerRoleCell.Text = "Cognome";
            this.headerRoleCell.Weight = 1.8184568285038596D;
            // 
            // headerEmailCell
            // 
            this.headerEmailCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.headerEmailLabel});
            this.headerEmailCell.Multiline = true;
            this.headerEmailCell.Name = "headerEmailCell";
            this.headerEmailCell.Text = "Codice";
            this.headerEmailCell.Weight = 2.6233353789705625D;
            // 
            // headerCodeCell
            // 
            this.headerCodeCell.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                        this.headerCodeLabel});
            this.headerCodeCell.Multiline = true;
            this.headerCodeCell.Name = "headerCodeCell";
            this.headerCodeCell.Text = "Nome";
            this.headerCodeCell.Weight = 0.62111343394339152D;
            // 
            // objectDataSource
            // 
            this.objectDataSource.DataSource = typeof(velsaVex.Models.LoginUser);
            this.objectDataSource.Name = "objectDataSource";
            // 
            // RptUsers
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
                        this.Detail,
                        this.TopMargin,
                        this.BottomMargin,
                        this.PageHeader,
                        this.PageFooter,
                        this.ReportHeader});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
                        this.objectDataSource});
            this.DataSource = this.objectDataSource;
            this.Landscape = true;
            this.Margins = new DevExpress.Drawing.DXMargins(50F, 48F, 39F, 26F);
            this.PageHeight = 827;
            this.PageWidth = 1169;
            this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            this.Version = "21.1";
            ((System.ComponentModel.ISupportInitialize)(this.detailTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.headerTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        
        #endregion
    }
}
