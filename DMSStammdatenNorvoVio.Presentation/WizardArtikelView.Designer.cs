namespace DMSStammdatenNorvoVio.Presentation
{
    partial class WizardArtikelView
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
            this.ArtikelÜbernehmenCheckBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.SuspendLayout();
            // 
            // ArtikelÜbernehmenCheckBox
            // 
            this.ArtikelÜbernehmenCheckBox.AutoSize = true;
            this.ArtikelÜbernehmenCheckBox.Location = new System.Drawing.Point(20, 45);
            this.ArtikelÜbernehmenCheckBox.Name = "ArtikelÜbernehmenCheckBox";
            this.ArtikelÜbernehmenCheckBox.Size = new System.Drawing.Size(117, 17);
            this.ArtikelÜbernehmenCheckBox.TabIndex = 1;
            this.ArtikelÜbernehmenCheckBox.Text = "Artikel übernehmen";
            this.ArtikelÜbernehmenCheckBox.UseVisualStyleBackColor = true;
            // 
            // WizardArtikelView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ArtikelÜbernehmenCheckBox);
            this.Name = "WizardArtikelView";
            this.Size = new System.Drawing.Size(514, 371);
            this.Load += new System.EventHandler(this.WizardArtikelView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
