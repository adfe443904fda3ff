using System;

namespace iQuoteLibraryImport
{
    public partial class frmiQuoteLibraryImport : System.Windows.Forms.Form
    {
        [Serializable]
        private sealed partial class DelegateCache
        {
            // Campi static
            public static readonly DelegateCache Instance = new DelegateCache();
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate01;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate02;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate03;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate04;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate05;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate06;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate07;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate08;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate09;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate10;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate11;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate12;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate13;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate14;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate15;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate16;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate17;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate18;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate19;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate20;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate21;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate22;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate23;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate24;
            public static Func<velsaVex.Models.Allacciamento, bool> CachedAllacciamentoPredicate25;
            public static Func<velsaVex.Models.Navigazione, bool> CachedNavigazionePredicate;
            public static Func<velsaVex.Models.Navigazione, Guid> CachedNavigazioneKeySelector;
            public static Func<System.Linq.IGrouping<Guid, velsaVex.Models.Navigazione>, bool> CachedGroupingPredicate;

            // Metodi anonimi
            internal bool MatchesAllacciamentoCodice01(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41275);
            internal bool MatchesAllacciamentoCodice02(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41280);
            internal bool MatchesAllacciamentoCodice03(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41287);
            internal bool MatchesAllacciamentoCodice04(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41292);
            internal bool MatchesAllacciamentoCodice05(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41299);
            internal bool MatchesAllacciamentoCodice06(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41308);
            internal bool MatchesAllacciamentoCodice07(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41315);
            internal bool MatchesAllacciamentoCodice08(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41324);
            internal bool MatchesAllacciamentoCodice09(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41333);
            internal bool MatchesAllacciamentoCodice10(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41342);
            internal bool MatchesAllacciamentoCodice11(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41349);
            internal bool MatchesAllacciamentoCodice12(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41356);
            internal bool MatchesAllacciamentoCodice13(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41365);
            internal bool MatchesAllacciamentoCodice14(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41372);
            internal bool MatchesAllacciamentoCodice15(velsaVex.Models.Allacciamento allacciamento) => allacciamento.Codice == EmbeddedResources.StringResources.GetString(41381);
            internal bool HasNext(velsaVex.Models.Navigazione navigazione) => navigazione.Next != null;
            internal Guid GetNextId(velsaVex.Models.Navigazione navigazione) => navigazione.Next.Id;
        }

        System.Windows.Forms.Label LogLabel;
        System.Windows.Forms.Label FilePathLabel;
        System.Windows.Forms.Label DataSourceLabel;
        System.Windows.Forms.Label PathLabel;
        System.Windows.Forms.Label ServerLabel;
        System.Windows.Forms.Label PasswordLabel;
        System.Windows.Forms.Button BrowseSecondFileButton;
        System.Windows.Forms.Button BrowseButton;
        System.Windows.Forms.Button ImportButton;
        System.Windows.Forms.CheckBox OverwriteCheckBox;
        System.Windows.Forms.CheckBox ExtraOptionCheckBox;
        System.Windows.Forms.ProgressBar ImportProgressBar;
        System.Windows.Forms.TextBox FilePathTextBox;
        System.Windows.Forms.TextBox ServiceTextBox;
        System.Windows.Forms.TextBox DataSourceTextBox;
        System.Windows.Forms.TextBox PasswordTextBox;
        System.Windows.Forms.TextBox ServerTextBox;
        System.Windows.Forms.TextBox LogTextBox;

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager e = new System.ComponentModel.ComponentResourceManager(typeof(frmiQuoteLibraryImport));
            this.FilePathTextBox = new System.Windows.Forms.TextBox();
            this.FilePathLabel = new System.Windows.Forms.Label();
            this.ImportProgressBar = new System.Windows.Forms.ProgressBar();
            this.ImportButton = new System.Windows.Forms.Button();
            this.DataSourceLabel = new System.Windows.Forms.Label();
            this.DataSourceTextBox = new System.Windows.Forms.TextBox();
            this.PathLabel = new System.Windows.Forms.Label();
            this.ServiceTextBox = new System.Windows.Forms.TextBox();
            this.PasswordTextBox = new System.Windows.Forms.TextBox();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.ServerTextBox = new System.Windows.Forms.TextBox();
            this.ServerLabel = new System.Windows.Forms.Label();
            this.OverwriteCheckBox = new System.Windows.Forms.CheckBox();
            this.ExtraOptionCheckBox = new System.Windows.Forms.CheckBox();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.BrowseSecondFileButton = new System.Windows.Forms.Button();
            this.LogTextBox = new System.Windows.Forms.TextBox();
            this.LogLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // LogLabel
            this.LogLabel.AutoSize = true;
            this.LogLabel.Location = new System.Drawing.Point(12, 108);
            this.LogLabel.Name = EmbeddedResources.StringResources.GetString(9391);
            this.LogLabel.Size = new System.Drawing.Size(83, 13);
            this.LogLabel.TabIndex = 21;
            this.LogLabel.Text = EmbeddedResources.StringResources.GetString(41056);

            // FilePathTextBox
            this.FilePathTextBox.Location = new System.Drawing.Point(109, 75);
            this.FilePathTextBox.Name = EmbeddedResources.StringResources.GetString(8730);
            this.FilePathTextBox.Size = new System.Drawing.Size(418, 20);
            this.FilePathTextBox.TabIndex = 7;

            // FilePathLabel
            this.FilePathLabel.AutoSize = true;
            this.FilePathLabel.Location = new System.Drawing.Point(12, 82);
            this.FilePathLabel.Name = EmbeddedResources.StringResources.GetString(8761);
            this.FilePathLabel.Size = new System.Drawing.Size(92, 13);
            this.FilePathLabel.TabIndex = 8;
            this.FilePathLabel.Text = EmbeddedResources.StringResources.GetString(8774);

            // ImportProgressBar
            this.ImportProgressBar.Location = new System.Drawing.Point(23, 310);
            this.ImportProgressBar.Name = EmbeddedResources.StringResources.GetString(8811);
            this.ImportProgressBar.Size = new System.Drawing.Size(534, 23);
            this.ImportProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ImportProgressBar.TabIndex = 9;
            this.ImportProgressBar.Visible = false;

            // ImportButton
            this.ImportButton.Location = new System.Drawing.Point(210, 273);
            this.ImportButton.Name = EmbeddedResources.StringResources.GetString(8824);
            this.ImportButton.Size = new System.Drawing.Size(177, 31);
            this.ImportButton.TabIndex = 11;
            this.ImportButton.Text = EmbeddedResources.StringResources.GetString(8839);
            this.ImportButton.UseVisualStyleBackColor = true;
            this.ImportButton.Click += new System.EventHandler(this.OnImportClick);

            // DataSourceLabel
            this.DataSourceLabel.AutoSize = true;
            this.DataSourceLabel.Location = new System.Drawing.Point(12, 30);
            this.DataSourceLabel.Name = EmbeddedResources.StringResources.GetString(8864);
            this.DataSourceLabel.Size = new System.Drawing.Size(66, 13);
            this.DataSourceLabel.TabIndex = 2;
            this.DataSourceLabel.Text = EmbeddedResources.StringResources.GetString(8877);

            // DataSourceTextBox
            this.DataSourceTextBox.Location = new System.Drawing.Point(109, 23);
            this.DataSourceTextBox.Name = EmbeddedResources.StringResources.GetString(8898);
            this.DataSourceTextBox.Size = new System.Drawing.Size(450, 20);
            this.DataSourceTextBox.TabIndex = 1;

            // PathLabel
            this.PathLabel.AutoSize = true;
            this.PathLabel.Location = new System.Drawing.Point(12, 56);
            this.PathLabel.Name = EmbeddedResources.StringResources.GetString(8921);
            this.PathLabel.Size = new System.Drawing.Size(84, 13);
            this.PathLabel.TabIndex = 4;
            this.PathLabel.Text = EmbeddedResources.StringResources.GetString(8934);

            // ServiceTextBox
            this.ServiceTextBox.Location = new System.Drawing.Point(109, 49);
            this.ServiceTextBox.Name = EmbeddedResources.StringResources.GetString(8961);
            this.ServiceTextBox.Size = new System.Drawing.Size(450, 20);
            this.ServiceTextBox.TabIndex = 3;
            this.ServiceTextBox.Text = EmbeddedResources.StringResources.GetString(8976);

            // PasswordTextBox
            this.PasswordTextBox.Enabled = false;
            this.PasswordTextBox.Location = new System.Drawing.Point(127, 215);
            this.PasswordTextBox.Name = EmbeddedResources.StringResources.GetString(8997);
            this.PasswordTextBox.PasswordChar = '*';
            this.PasswordTextBox.Size = new System.Drawing.Size(201, 20);
            this.PasswordTextBox.TabIndex = 14;
            this.PasswordTextBox.Text = EmbeddedResources.StringResources.GetString(9020);

            // PasswordLabel
            this.PasswordLabel.AutoSize = true;
            this.PasswordLabel.Enabled = false;
            this.PasswordLabel.Location = new System.Drawing.Point(40, 222);
            this.PasswordLabel.Name = EmbeddedResources.StringResources.GetString(9047);
            this.PasswordLabel.Size = new System.Drawing.Size(53, 13);
            this.PasswordLabel.TabIndex = 15;
            this.PasswordLabel.Text = EmbeddedResources.StringResources.GetString(9070);

            // ServerTextBox
            this.ServerTextBox.Enabled = false;
            this.ServerTextBox.Location = new System.Drawing.Point(127, 189);
            this.ServerTextBox.Name = EmbeddedResources.StringResources.GetString(9087);
            this.ServerTextBox.Size = new System.Drawing.Size(201, 20);
            this.ServerTextBox.TabIndex = 12;
            this.ServerTextBox.Text = EmbeddedResources.StringResources.GetString(9110);

            // ServerLabel
            this.ServerLabel.AutoSize = true;
            this.ServerLabel.Enabled = false;
            this.ServerLabel.Location = new System.Drawing.Point(40, 196);
            this.ServerLabel.Name = EmbeddedResources.StringResources.GetString(9129);
            this.ServerLabel.Size = new System.Drawing.Size(55, 13);
            this.ServerLabel.TabIndex = 13;
            this.ServerLabel.Text = EmbeddedResources.StringResources.GetString(9152);

            // OverwriteCheckBox
            this.OverwriteCheckBox.AutoSize = true;
            this.OverwriteCheckBox.Checked = true;
            this.OverwriteCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.OverwriteCheckBox.Location = new System.Drawing.Point(13, 166);
            this.OverwriteCheckBox.Name = EmbeddedResources.StringResources.GetString(9169);
            this.OverwriteCheckBox.Size = new System.Drawing.Size(131, 17);
            this.OverwriteCheckBox.TabIndex = 16;
            this.OverwriteCheckBox.Text = EmbeddedResources.StringResources.GetString(9188);
            this.OverwriteCheckBox.UseVisualStyleBackColor = true;
            this.OverwriteCheckBox.CheckedChanged += new System.EventHandler(this.OnDisableFieldsCheckedChanged);

            // ExtraOptionCheckBox
            this.ExtraOptionCheckBox.AutoSize = true;
            this.ExtraOptionCheckBox.Location = new System.Drawing.Point(13, 139);
            this.ExtraOptionCheckBox.Name = EmbeddedResources.StringResources.GetString(9227);
            this.ExtraOptionCheckBox.Size = new System.Drawing.Size(102, 17);
            this.ExtraOptionCheckBox.TabIndex = 18;
            this.ExtraOptionCheckBox.Text = EmbeddedResources.StringResources.GetString(9280);
            this.ExtraOptionCheckBox.UseVisualStyleBackColor = true;

            // BrowseButton
            this.BrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.BrowseButton.Location = new System.Drawing.Point(533, 75);
            this.BrowseButton.Name = EmbeddedResources.StringResources.GetString(9315);
            this.BrowseButton.Size = new System.Drawing.Size(26, 20);
            this.BrowseButton.TabIndex = 19;
            this.BrowseButton.Text = EmbeddedResources.StringResources.GetString(9330);
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Click += new System.EventHandler(this.BrowseSourceFolder);

            // BrowseSecondFileButton
            this.BrowseSecondFileButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.BrowseSecondFileButton.Location = new System.Drawing.Point(533, 101);
            this.BrowseSecondFileButton.Name = EmbeddedResources.StringResources.GetString(9337);
            this.BrowseSecondFileButton.Size = new System.Drawing.Size(26, 20);
            this.BrowseSecondFileButton.TabIndex = 22;
            this.BrowseSecondFileButton.Text = EmbeddedResources.StringResources.GetString(9330);
            this.BrowseSecondFileButton.UseVisualStyleBackColor = true;
            this.BrowseSecondFileButton.Click += new System.EventHandler(this.BrowseDestinationFolder);

            // LogTextBox
            this.LogTextBox.Location = new System.Drawing.Point(109, 101);
            this.LogTextBox.Name = EmbeddedResources.StringResources.GetString(41033);
            this.LogTextBox.Size = new System.Drawing.Size(418, 20);
            this.LogTextBox.TabIndex = 20;

            // frmiQuoteLibraryImport
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(586, 349);
            this.Controls.Add(this.BrowseSecondFileButton);
            this.Controls.Add(this.LogTextBox);
            this.Controls.Add(this.LogLabel);
            this.Controls.Add(this.BrowseButton);
            this.Controls.Add(this.ExtraOptionCheckBox);
            this.Controls.Add(this.OverwriteCheckBox);
            this.Controls.Add(this.PasswordTextBox);
            this.Controls.Add(this.PasswordLabel);
            this.Controls.Add(this.ServerTextBox);
            this.Controls.Add(this.ServerLabel);
            this.Controls.Add(this.ImportButton);
            this.Controls.Add(this.ImportProgressBar);
            this.Controls.Add(this.FilePathTextBox);
            this.Controls.Add(this.FilePathLabel);
            this.Controls.Add(this.ServiceTextBox);
            this.Controls.Add(this.PathLabel);
            this.Controls.Add(this.DataSourceTextBox);
            this.Controls.Add(this.DataSourceLabel);
            this.Icon = ((System.Drawing.Icon)(e.GetObject(EmbeddedResources.StringResources.GetString(9441))));
            this.Name = EmbeddedResources.StringResources.GetString(41091);
            this.Text = EmbeddedResources.StringResources.GetString(41136);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        void DisableDataSourceTextBox()
        {
            this.DataSourceTextBox.Enabled = false;
        }
        void DisableServiceTextBox()
        {
            this.ServiceTextBox.Enabled = false;
        }
        void DisableFilePathTextBox()
        {
            this.FilePathTextBox.Enabled = false;
        }
        void DisableExtraOptionCheckBox()
        {
            this.ExtraOptionCheckBox.Enabled = false;
        }
        void DisableUseCredentialsCheckBox()
        {
            this.OverwriteCheckBox.Enabled = false;
        }
        void DisableImportButton()
        {
            this.ImportButton.Enabled = false;
        }
        void ShowImportProgressBar()
        {
            this.ImportProgressBar.Visible = true;
        }
        void EnableDataSourceTextBox()
        {
            this.DataSourceTextBox.Enabled = true;
        }
        void EnableServiceTextBox()
        {
            this.ServiceTextBox.Enabled = true;
        }
        void EnableFilePathTextBox()
        {
            this.FilePathTextBox.Enabled = true;
        }
        void EnableExtraOptionCheckBox()
        {
            this.ExtraOptionCheckBox.Enabled = true;
        }
        void EnableUseCredentialsCheckBox()
        {
            this.OverwriteCheckBox.Enabled = true;
        }
        void EnableImportButton()
        {
            this.ImportButton.Enabled = true;
        }
        void HideImportProgressBar()
        {
            this.ImportProgressBar.Visible = false;
        }
    }
}
