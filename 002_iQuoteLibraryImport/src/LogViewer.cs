/*
 * Modal dialog that shows a log text in a large read-only box and lets the user either continue or
 * close. Continua sets DialogResult to Yes before closing, while Chiudi only closes. A caller
 * using ShowDialog can therefore treat Yes as the signal to go on.
 */
namespace iQuoteLibraryImport
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    public class LogViewer : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox txtLog;
        private Button Continua;
        private Button btAnnulla;

        public LogViewer(string Log, bool ContinueButtonVisible = true)
        {
            InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;

            this.txtLog.Text = Log;
            // Puts the caret at the start with nothing selected, so the text is not shown
            // highlighted and the view starts at the top.
            this.txtLog.Select(0, 0);
            if(ContinueButtonVisible == false)
            {
                // When hidden, only Chiudi remains, so the dialog can never return Yes.
                this.Continua.Visible = false;
            }
        }

        private void Continua_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void btAnnulla_Click(object sender, EventArgs e)
        {
            // Closing a modal form without setting DialogResult makes ShowDialog return Cancel.
            Close();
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

        #region Designer

        private void InitializeComponent()
        {
            this.txtLog = new TextBox();
            this.Continua = new Button();
            this.btAnnulla = new Button();
            this.SuspendLayout();
            // 
            // txtLog
            // 
            this.txtLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtLog.Location = new System.Drawing.Point(12, 12);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(1240, 609);
            this.txtLog.TabIndex = 0;
            // 
            // Continua
            // 
            this.Continua.Location = new System.Drawing.Point(1007, 638);
            this.Continua.Name = "Continua";
            this.Continua.Size = new System.Drawing.Size(115, 31);
            this.Continua.TabIndex = 1;
            this.Continua.Text = "Continua";
            this.Continua.UseVisualStyleBackColor = true;
            this.Continua.Click += new System.EventHandler(this.Continua_Click);
            // 
            // btAnnulla
            // 
            this.btAnnulla.Location = new System.Drawing.Point(1137, 638);
            this.btAnnulla.Name = "btAnnulla";
            this.btAnnulla.Size = new System.Drawing.Size(115, 31);
            this.btAnnulla.TabIndex = 2;
            this.btAnnulla.Text = "Chiudi";
            this.btAnnulla.UseVisualStyleBackColor = true;
            this.btAnnulla.Click += new System.EventHandler(this.btAnnulla_Click);
            // 
            // LogViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1264, 681);
            this.Controls.Add(this.btAnnulla);
            this.Controls.Add(this.Continua);
            this.Controls.Add(this.txtLog);
            this.Name = "LogViewer";
            this.Text = "LogViewer";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
