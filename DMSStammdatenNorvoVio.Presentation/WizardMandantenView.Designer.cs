namespace DMSStammdatenNorvoVio.Presentation
{
    partial class WizardMandantenView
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
            this.MandantAktuellesJahrUndVorjahrBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.MandantAktuellesJahrBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.MandantLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // MandantAktuellesJahrUndVorjahrBox
            // 
            this.MandantAktuellesJahrUndVorjahrBox.AutoSize = true;
            this.MandantAktuellesJahrUndVorjahrBox.Location = new System.Drawing.Point(40, 110);
            this.MandantAktuellesJahrUndVorjahrBox.Name = "MandantAktuellesJahrUndVorjahrBox";
            this.MandantAktuellesJahrUndVorjahrBox.Size = new System.Drawing.Size(211, 17);
            this.MandantAktuellesJahrUndVorjahrBox.TabIndex = 1;
            this.MandantAktuellesJahrUndVorjahrBox.Text = "Aktuelles Jahr und Vorjahr übernehmen";
            this.MandantAktuellesJahrUndVorjahrBox.UseVisualStyleBackColor = true;
            this.MandantAktuellesJahrUndVorjahrBox.Click += new System.EventHandler(this.MandantAktuellesJahrUndVorjahrBox_Click);
            // 
            // MandantAktuellesJahrBox
            // 
            this.MandantAktuellesJahrBox.AutoSize = true;
            this.MandantAktuellesJahrBox.Location = new System.Drawing.Point(40, 85);
            this.MandantAktuellesJahrBox.Name = "MandantAktuellesJahrBox";
            this.MandantAktuellesJahrBox.Size = new System.Drawing.Size(154, 17);
            this.MandantAktuellesJahrBox.TabIndex = 0;
            this.MandantAktuellesJahrBox.Text = "Aktuelles Jahr übernehmen";
            this.MandantAktuellesJahrBox.UseVisualStyleBackColor = true;
            this.MandantAktuellesJahrBox.Click += new System.EventHandler(this.MandantAktuellesJahrBox_Click);
            // 
            // MandantLabel
            // 
            this.MandantLabel.AutoSize = true;
            this.MandantLabel.Location = new System.Drawing.Point(20, 45);
            this.MandantLabel.Name = "MandantLabel";
            this.MandantLabel.Size = new System.Drawing.Size(132, 13);
            this.MandantLabel.TabIndex = 10;
            this.MandantLabel.Text = "Unternehmen übernehmen";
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
            // WizardMandantenView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.MandantLabel);
            this.Controls.Add(this.MandantAktuellesJahrBox);
            this.Controls.Add(this.MandantAktuellesJahrUndVorjahrBox);
            this.Name = "WizardMandantenView";
            this.Size = new System.Drawing.Size(514, 371);
            this.Load += new System.EventHandler(this.WizardMandantenView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
