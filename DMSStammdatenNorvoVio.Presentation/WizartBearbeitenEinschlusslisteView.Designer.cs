namespace DMSStammdatenNorvoVio.Presentation
{
    partial class WizartBearbeitenEinschlusslisteView
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.TypLabel = new System.Windows.Forms.Label();
            this.BeraterTextBox = new System.Windows.Forms.TextBox();
            this.BeraterLabel = new System.Windows.Forms.Label();
            this.WerteLabel = new System.Windows.Forms.Label();
            this.WerteTextBox = new System.Windows.Forms.TextBox();
            this.OkButton = new System.Windows.Forms.Button();
            this.AbbrechenButton = new System.Windows.Forms.Button();
            this.infoProvider = new Torderel.Framework.PresentationModel.SmartParts.SmartPartInfoProvider();
            this.windowSmartPartInfo1 = new Torderel.Framework.Windows.Forms.WindowSmartPartInfo();
            this.EinschlusslisteRadioButton = new System.Windows.Forms.RadioButton();
            this.AusschlusslisteRadioButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // TypLabel
            // 
            this.TypLabel.AutoSize = true;
            this.TypLabel.Location = new System.Drawing.Point(27, 18);
            this.TypLabel.Name = "TypLabel";
            this.TypLabel.Size = new System.Drawing.Size(28, 13);
            this.TypLabel.TabIndex = 7;
            this.TypLabel.Text = "Typ:";
            // 
            // BeraterTextBox
            // 
            this.BeraterTextBox.Location = new System.Drawing.Point(113, 83);
            this.BeraterTextBox.Name = "BeraterTextBox";
            this.BeraterTextBox.Size = new System.Drawing.Size(144, 20);
            this.BeraterTextBox.TabIndex = 2;
            // 
            // BeraterLabel
            // 
            this.BeraterLabel.AutoSize = true;
            this.BeraterLabel.Location = new System.Drawing.Point(27, 86);
            this.BeraterLabel.Name = "BeraterLabel";
            this.BeraterLabel.Size = new System.Drawing.Size(44, 13);
            this.BeraterLabel.TabIndex = 4;
            this.BeraterLabel.Text = "Berater:";
            // 
            // WerteLabel
            // 
            this.WerteLabel.AutoSize = true;
            this.WerteLabel.Location = new System.Drawing.Point(27, 112);
            this.WerteLabel.Name = "WerteLabel";
            this.WerteLabel.Size = new System.Drawing.Size(39, 13);
            this.WerteLabel.TabIndex = 8;
            this.WerteLabel.Text = "Werte:";
            // 
            // WerteTextBox
            // 
            this.WerteTextBox.Location = new System.Drawing.Point(113, 109);
            this.WerteTextBox.Name = "WerteTextBox";
            this.WerteTextBox.Size = new System.Drawing.Size(295, 20);
            this.WerteTextBox.TabIndex = 3;
            // 
            // OkButton
            // 
            this.OkButton.Location = new System.Drawing.Point(30, 146);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(80, 23);
            this.OkButton.TabIndex = 4;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // AbbrechenButton
            // 
            this.AbbrechenButton.Location = new System.Drawing.Point(116, 146);
            this.AbbrechenButton.Name = "AbbrechenButton";
            this.AbbrechenButton.Size = new System.Drawing.Size(80, 23);
            this.AbbrechenButton.TabIndex = 5;
            this.AbbrechenButton.Text = "Abbrechen";
            this.AbbrechenButton.UseVisualStyleBackColor = true;
            // 
            // windowSmartPartInfo1
            // 
            this.windowSmartPartInfo1.AcceptButton = this.OkButton;
            this.windowSmartPartInfo1.BorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.windowSmartPartInfo1.CancelButton = this.AbbrechenButton;
            this.windowSmartPartInfo1.Description = "";
            this.windowSmartPartInfo1.MaximizeBox = false;
            this.windowSmartPartInfo1.MinimizeBox = false;
            this.windowSmartPartInfo1.Modal = true;
            this.windowSmartPartInfo1.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.windowSmartPartInfo1.Title = "";
            this.infoProvider.Items.Add(this.windowSmartPartInfo1);
            // 
            // EinschlusslisteRadioButton
            // 
            this.EinschlusslisteRadioButton.AutoSize = true;
            this.EinschlusslisteRadioButton.Location = new System.Drawing.Point(113, 24);
            this.EinschlusslisteRadioButton.Name = "EinschlusslisteRadioButton";
            this.EinschlusslisteRadioButton.Size = new System.Drawing.Size(93, 17);
            this.EinschlusslisteRadioButton.TabIndex = 0;
            this.EinschlusslisteRadioButton.Text = "Einschlussliste";
            this.EinschlusslisteRadioButton.UseVisualStyleBackColor = true;
            // 
            // AusschlusslisteRadioButton
            // 
            this.AusschlusslisteRadioButton.AutoSize = true;
            this.AusschlusslisteRadioButton.Checked = true;
            this.AusschlusslisteRadioButton.Location = new System.Drawing.Point(113, 47);
            this.AusschlusslisteRadioButton.Name = "AusschlusslisteRadioButton";
            this.AusschlusslisteRadioButton.Size = new System.Drawing.Size(96, 17);
            this.AusschlusslisteRadioButton.TabIndex = 1;
            this.AusschlusslisteRadioButton.TabStop = true;
            this.AusschlusslisteRadioButton.Text = "Ausschlussliste";
            this.AusschlusslisteRadioButton.UseVisualStyleBackColor = true;
            // 
            // WizartBearbeitenEinschlusslisteView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.AusschlusslisteRadioButton);
            this.Controls.Add(this.EinschlusslisteRadioButton);
            this.Controls.Add(this.AbbrechenButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.WerteTextBox);
            this.Controls.Add(this.WerteLabel);
            this.Controls.Add(this.TypLabel);
            this.Controls.Add(this.BeraterTextBox);
            this.Controls.Add(this.BeraterLabel);
            this.Name = "WizartBearbeitenEinschlusslisteView";
            this.Size = new System.Drawing.Size(432, 186);
            this.Load += new System.EventHandler(this.WizartBearbeitenEinschlusslisteView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label TypLabel;
        private System.Windows.Forms.TextBox BeraterTextBox;
        private System.Windows.Forms.Label BeraterLabel;
        private System.Windows.Forms.Label WerteLabel;
        private System.Windows.Forms.TextBox WerteTextBox;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button AbbrechenButton;
        private System.Windows.Forms.RadioButton EinschlusslisteRadioButton;
        private System.Windows.Forms.RadioButton AusschlusslisteRadioButton;
        private Torderel.Framework.Windows.Forms.WindowSmartPartInfo windowSmartPartInfo1;
        private Torderel.Framework.PresentationModel.SmartParts.SmartPartInfoProvider infoProvider;
    }
}
