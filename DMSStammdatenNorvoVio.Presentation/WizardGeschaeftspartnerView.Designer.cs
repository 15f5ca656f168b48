namespace DMSStammdatenNorvoVio.Presentation
{
    partial class WizardGeschaeftspartnerView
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
            this.GeschaeftspartnerUebernehmenBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.KundenBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.LieferantenBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.DeltaBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.KompaktBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.KanzleiweitBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.GeschaeftspartnerLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // GeschaeftspartnerUebernehmenBox
            // 
            this.GeschaeftspartnerUebernehmenBox.AutoSize = true;
            this.GeschaeftspartnerUebernehmenBox.Location = new System.Drawing.Point(20, 85);
            this.GeschaeftspartnerUebernehmenBox.Name = "GeschaeftspartnerUebernehmenBox";
            this.GeschaeftspartnerUebernehmenBox.Size = new System.Drawing.Size(250, 17);
            this.GeschaeftspartnerUebernehmenBox.TabIndex = 0;
            this.GeschaeftspartnerUebernehmenBox.Text = "Geschäftspartner übernehmen";
            this.GeschaeftspartnerUebernehmenBox.UseVisualStyleBackColor = true;
            // 
            // KundenBox
            // 
            this.KundenBox.AutoSize = true;
            this.KundenBox.Location = new System.Drawing.Point(40, 110);
            this.KundenBox.Name = "KundenBox";
            this.KundenBox.Size = new System.Drawing.Size(250, 17);
            this.KundenBox.TabIndex = 1;
            this.KundenBox.Text = "Kunden übernehmen";
            this.KundenBox.UseVisualStyleBackColor = true;
            // 
            // LieferantenBox
            // 
            this.LieferantenBox.AutoSize = true;
            this.LieferantenBox.Location = new System.Drawing.Point(40, 135);
            this.LieferantenBox.Name = "LieferantenBox";
            this.LieferantenBox.Size = new System.Drawing.Size(250, 17);
            this.LieferantenBox.TabIndex = 2;
            this.LieferantenBox.Text = "Lieferanten übernehmen";
            this.LieferantenBox.UseVisualStyleBackColor = true;
            // 
            // DeltaBox
            // 
            this.DeltaBox.AutoSize = true;
            this.DeltaBox.Location = new System.Drawing.Point(40, 160);
            this.DeltaBox.Name = "DeltaBox";
            this.DeltaBox.Size = new System.Drawing.Size(250, 17);
            this.DeltaBox.TabIndex = 3;
            this.DeltaBox.Text = "Nur geänderte Geschäftspartner übernehmen";
            this.DeltaBox.UseVisualStyleBackColor = true;
            // 
            // KompaktBox
            // 
            this.KompaktBox.AutoSize = true;
            this.KompaktBox.Location = new System.Drawing.Point(40, 185);
            this.KompaktBox.Name = "KompaktBox";
            this.KompaktBox.Size = new System.Drawing.Size(250, 17);
            this.KompaktBox.TabIndex = 4;
            this.KompaktBox.Text = "Kompakt übernehmen";
            this.KompaktBox.UseVisualStyleBackColor = true;
            // 
            // KanzleiweitBox
            // 
            this.KanzleiweitBox.AutoSize = true;
            this.KanzleiweitBox.Location = new System.Drawing.Point(40, 210);
            this.KanzleiweitBox.Name = "KanzleiweitBox";
            this.KanzleiweitBox.Size = new System.Drawing.Size(250, 17);
            this.KanzleiweitBox.TabIndex = 5;
            this.KanzleiweitBox.Text = "Kanzleiweite Geschäftspartner einschließen";
            this.KanzleiweitBox.UseVisualStyleBackColor = true;
            // 
            // GeschaeftspartnerLabel
            // 
            this.GeschaeftspartnerLabel.AutoSize = true;
            this.GeschaeftspartnerLabel.Location = new System.Drawing.Point(20, 45);
            this.GeschaeftspartnerLabel.Name = "GeschaeftspartnerLabel";
            this.GeschaeftspartnerLabel.Size = new System.Drawing.Size(132, 13);
            this.GeschaeftspartnerLabel.TabIndex = 10;
            this.GeschaeftspartnerLabel.Text = "Geschäftspartner aus TORDEREL Rechnungswesen";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(17, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(481, 2);
            this.label2.TabIndex = 12;
            // 
            // WizardGeschaeftspartnerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.GeschaeftspartnerLabel);
            this.Controls.Add(this.GeschaeftspartnerUebernehmenBox);
            this.Controls.Add(this.KundenBox);
            this.Controls.Add(this.LieferantenBox);
            this.Controls.Add(this.DeltaBox);
            this.Controls.Add(this.KompaktBox);
            this.Controls.Add(this.KanzleiweitBox);
            this.Name = "WizardGeschaeftspartnerView";
            this.Size = new System.Drawing.Size(514, 371);
            this.Load += new System.EventHandler(this.WizardGeschaeftspartnerView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
