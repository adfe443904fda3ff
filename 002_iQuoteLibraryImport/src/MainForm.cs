/*
 * Main window that acts as a launcher: each of its three buttons opens one import or export dialog
 * modally, centered on the screen. Control returns here once that dialog is closed. The window has
 * a fixed border and no maximize button, so it keeps its designer layout.
 */
namespace iQuoteLibraryImport
{
    using System;
    using System.Windows.Forms;

    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button importaExcel;
        private Button esportaExcel;
        private Button esportaProquote;
        private Label lblNota;

        public MainForm()
        {
            InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
        }

        private void importaExcel_Click(object sender, EventArgs e)
        {
            frmiQuoteLibraryImport f = new frmiQuoteLibraryImport
            {
                StartPosition = FormStartPosition.CenterScreen
            };
            // ShowDialog blocks this handler until the import dialog closes, and its result is not
            // checked.
            f.ShowDialog();
        }

        private void esportaExcel_Click(object sender, EventArgs e)
        {
            frmExcelLibraryExport f = new frmExcelLibraryExport
            {
                StartPosition = FormStartPosition.CenterScreen
            };
            f.ShowDialog();
        }

        private void esportaProquote_Click(object sender, EventArgs e)
        {
            frmProQuoteOfferExport f = new frmProQuoteOfferExport
            {
                StartPosition = FormStartPosition.CenterScreen
            };
            f.ShowDialog();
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
            base.Dispose(disposing);
        }


        #region main

        /// <summary>
        /// Designer layout; the window icon is loaded from the form's embedded resources under the
        /// key $this.Icon.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.importaExcel = new Button();
            this.esportaExcel = new Button();
            this.esportaProquote = new Button();
            this.lblNota = new Label();
            this.SuspendLayout();
            // 
            // importaExcel
            // 
            this.importaExcel.Location = new System.Drawing.Point(12, 26);
            this.importaExcel.Name = "importaExcel";
            this.importaExcel.Size = new System.Drawing.Size(218, 44);
            this.importaExcel.TabIndex = 0;
            this.importaExcel.Text = "Importa da Excel";
            this.importaExcel.UseVisualStyleBackColor = true;
            this.importaExcel.Click += new System.EventHandler(this.importaExcel_Click);
            // 
            // esportaExcel
            // 
            this.esportaExcel.Location = new System.Drawing.Point(249, 26);
            this.esportaExcel.Name = "esportaExcel";
            this.esportaExcel.Size = new System.Drawing.Size(208, 44);
            this.esportaExcel.TabIndex = 1;
            this.esportaExcel.Text = "Esporta in Excel";
            this.esportaExcel.UseVisualStyleBackColor = true;
            this.esportaExcel.Click += new System.EventHandler(this.esportaExcel_Click);
            // 
            // esportaProquote
            // 
            this.esportaProquote.Location = new System.Drawing.Point(12, 86);
            this.esportaProquote.Name = "esportaProquote";
            this.esportaProquote.Size = new System.Drawing.Size(218, 44);
            this.esportaProquote.TabIndex = 2;
            this.esportaProquote.Text = "Esporta in iQuote Offer";
            this.esportaProquote.UseVisualStyleBackColor = true;
            this.esportaProquote.Click += new System.EventHandler(this.esportaProquote_Click);
            // 
            // lblNota
            // 
            this.lblNota.AutoSize = true;
            this.lblNota.Location = new System.Drawing.Point(12, 136);
            this.lblNota.Name = "lblNota";
            this.lblNota.Size = new System.Drawing.Size(471, 13);
            this.lblNota.TabIndex = 3;
            this.lblNota.Text = "NOTA: L\'importazione e l\'esportazione è estesa anche agli elementi su libreria ";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(493, 158);
            this.Controls.Add(this.lblNota);
            this.Controls.Add(this.esportaProquote);
            this.Controls.Add(this.esportaExcel);
            this.Controls.Add(this.importaExcel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "iQuoteLibraryImport";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
