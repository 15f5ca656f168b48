namespace DMSStammdatenNorvoVio.Presentation
{
    partial class WizardAllgemeinView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Torderel.Framework.PresentationModel.SmartParts.SmartPartInfoProvider infoProvider;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ZMSDButton = new System.Windows.Forms.RadioButton();
            this.Berater_MDTButton = new System.Windows.Forms.RadioButton();
            this.BeraterMandantExtendedGrid = new Torderel.Framework.Windows.Controls.ExtendedGrid();
            this.LöschenButton = new System.Windows.Forms.Button();
            this.BearbeitenButton = new System.Windows.Forms.Button();
            this.HinzufügenButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.infoProvider = new Torderel.Framework.PresentationModel.SmartParts.SmartPartInfoProvider();
            this.SuspendLayout();
            // 
            // ZMSDButton
            // 
            this.ZMSDButton.AutoSize = true;
            this.ZMSDButton.Location = new System.Drawing.Point(44, 28);
            this.ZMSDButton.Name = "ZMSDButton";
            this.ZMSDButton.Size = new System.Drawing.Size(241, 17);
            this.ZMSDButton.TabIndex = 0;
            this.ZMSDButton.TabStop = true;
            this.ZMSDButton.Text = "Zentrale Mandanten Stammdaten (empfohlen)";
            this.ZMSDButton.UseVisualStyleBackColor = true;
            this.ZMSDButton.CheckedChanged += new System.EventHandler(this.ZSMDButton_CheckedChanged);
            this.ZMSDButton.Click += new System.EventHandler(this.ZMSDButton_Click);
            // 
            // Berater_MDTButton
            // 
            this.Berater_MDTButton.AutoSize = true;
            this.Berater_MDTButton.Location = new System.Drawing.Point(44, 56);
            this.Berater_MDTButton.Name = "Berater_MDTButton";
            this.Berater_MDTButton.Size = new System.Drawing.Size(227, 17);
            this.Berater_MDTButton.TabIndex = 1;
            this.Berater_MDTButton.TabStop = true;
            this.Berater_MDTButton.Text = "Berater/Mandanten aus Rechnungswesen";
            this.Berater_MDTButton.UseVisualStyleBackColor = true;
            this.Berater_MDTButton.CheckedChanged += new System.EventHandler(this.Berater_MDTButton_CheckedChanged);
            this.Berater_MDTButton.Click += new System.EventHandler(this.Berater_MDTButton_Click);
            // 
            // BeraterMandantExtendedGrid
            // 
            this.BeraterMandantExtendedGrid.ActiveCell = null;
            this.BeraterMandantExtendedGrid.ActiveRow = null;
            this.BeraterMandantExtendedGrid.AlphaNumericComparisonMode = Torderel.Framework.Windows.Controls.AlphaNumericComparisonMode.Auto;
            this.BeraterMandantExtendedGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BeraterMandantExtendedGrid.BodyContextMenuKey = null;
            this.BeraterMandantExtendedGrid.CalcFrequency = Torderel.Framework.Windows.Controls.CalcFrequency.None;
            this.BeraterMandantExtendedGrid.CommandBarHost = null;
            this.BeraterMandantExtendedGrid.DefaultSettings = null;
            this.BeraterMandantExtendedGrid.DefaultSettingsContextKey = null;
            this.BeraterMandantExtendedGrid.DeferredCalculationsEnabled = false;
            this.BeraterMandantExtendedGrid.GotoSearchStrategy = null;
            this.BeraterMandantExtendedGrid.GridSettingsChanged = false;
            this.BeraterMandantExtendedGrid.GroupByRowContextMenuKey = null;
            this.BeraterMandantExtendedGrid.HeaderContextMenuKey = null;
            this.BeraterMandantExtendedGrid.InputDataPrompt = "Bitte geben Sie ein Filterkriterium ein.";
            this.BeraterMandantExtendedGrid.Key = null;
            this.BeraterMandantExtendedGrid.Location = new System.Drawing.Point(44, 125);
            this.BeraterMandantExtendedGrid.Name = "BeraterMandantExtendedGrid";
            this.BeraterMandantExtendedGrid.NoDataPrompt = "Keine Daten vorhanden";
            this.BeraterMandantExtendedGrid.OwnerWorkItem = null;
            this.BeraterMandantExtendedGrid.PrintTorderelIcon = false;
            this.BeraterMandantExtendedGrid.PrintFooter = false;
            this.BeraterMandantExtendedGrid.PrintHeader = false;
            this.BeraterMandantExtendedGrid.PrintOrientationLandscape = false;
            this.BeraterMandantExtendedGrid.ResetColumnCaption = true;
            this.BeraterMandantExtendedGrid.SelectedValue = null;
            this.BeraterMandantExtendedGrid.SimpleSearchProvider = null;
            this.BeraterMandantExtendedGrid.Size = new System.Drawing.Size(382, 212);
            this.BeraterMandantExtendedGrid.TabIndex = 2;
            this.BeraterMandantExtendedGrid.UniversalLayoutGridSettings = null;
            this.BeraterMandantExtendedGrid.UniversalLayoutGridSettingsContext = null;
            this.BeraterMandantExtendedGrid.UseCalcManager = false;
            this.BeraterMandantExtendedGrid.UseDefaultColors = true;
            this.BeraterMandantExtendedGrid.ValueMember = null;
            // 
            // LöschenButton
            // 
            this.LöschenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LöschenButton.Location = new System.Drawing.Point(444, 185);
            this.LöschenButton.Name = "LöschenButton";
            this.LöschenButton.Size = new System.Drawing.Size(80, 23);
            this.LöschenButton.TabIndex = 5;
            this.LöschenButton.Text = "Löschen";
            this.LöschenButton.UseVisualStyleBackColor = true;
            this.LöschenButton.Click += new System.EventHandler(this.LöschenButton_Click);
            // 
            // BearbeitenButton
            // 
            this.BearbeitenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BearbeitenButton.Location = new System.Drawing.Point(444, 155);
            this.BearbeitenButton.Name = "BearbeitenButton";
            this.BearbeitenButton.Size = new System.Drawing.Size(80, 23);
            this.BearbeitenButton.TabIndex = 4;
            this.BearbeitenButton.Text = "Bearbeiten";
            this.BearbeitenButton.UseVisualStyleBackColor = true;
            this.BearbeitenButton.Click += new System.EventHandler(this.BearbeitenButton_Click);
            // 
            // HinzufügenButton
            // 
            this.HinzufügenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HinzufügenButton.Location = new System.Drawing.Point(444, 126);
            this.HinzufügenButton.Name = "HinzufügenButton";
            this.HinzufügenButton.Size = new System.Drawing.Size(80, 23);
            this.HinzufügenButton.TabIndex = 3;
            this.HinzufügenButton.Text = "Hinzufügen";
            this.HinzufügenButton.UseVisualStyleBackColor = true;
            this.HinzufügenButton.Click += new System.EventHandler(this.HinzufügenButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(48, 98);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(187, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Ein- oder Ausschlussliste konfigurieren";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(43, 90);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(481, 2);
            this.label2.TabIndex = 11;
            // 
            // WizardAllgemeinView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.BeraterMandantExtendedGrid);
            this.Controls.Add(this.LöschenButton);
            this.Controls.Add(this.BearbeitenButton);
            this.Controls.Add(this.HinzufügenButton);
            this.Controls.Add(this.ZMSDButton);
            this.Controls.Add(this.Berater_MDTButton);
            this.Name = "WizardAllgemeinView";
            this.Size = new System.Drawing.Size(546, 391);
            this.Load += new System.EventHandler(this.WizardAllgemeinView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Component Designer generated code

        private System.Windows.Forms.RadioButton ZMSDButton;
        private System.Windows.Forms.RadioButton Berater_MDTButton;
        private Torderel.Framework.Windows.Controls.ExtendedGrid BeraterMandantExtendedGrid;
        private System.Windows.Forms.Button LöschenButton;
        private System.Windows.Forms.Button BearbeitenButton;
        private System.Windows.Forms.Button HinzufügenButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
