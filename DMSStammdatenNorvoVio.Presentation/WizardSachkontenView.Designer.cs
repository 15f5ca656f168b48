namespace DMSStammdatenNorvoVio.Presentation
{
    partial class WizardSachkontenView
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
            this.SachkontenAktuellesJahrUndVorjahrBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.SachkontenAktuellesJahrBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.SachkontenLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // SachkontenAktuellesJahrUndVorjahrBox
            // 
            this.SachkontenAktuellesJahrUndVorjahrBox.AutoSize = true;
            this.SachkontenAktuellesJahrUndVorjahrBox.Location = new System.Drawing.Point(40, 110);
            this.SachkontenAktuellesJahrUndVorjahrBox.Name = "SachkontenAktuellesJahrUndVorjahrBox";
            this.SachkontenAktuellesJahrUndVorjahrBox.Size = new System.Drawing.Size(211, 17);
            this.SachkontenAktuellesJahrUndVorjahrBox.TabIndex = 1;
            this.SachkontenAktuellesJahrUndVorjahrBox.Text = "Aktuelles Jahr und Vorjahr übernehmen";
            this.SachkontenAktuellesJahrUndVorjahrBox.UseVisualStyleBackColor = true;
            this.SachkontenAktuellesJahrUndVorjahrBox.Click += new System.EventHandler(this.SachkontenAktuellesJahrUndVorjahrBox_Click);
            // 
            // SachkontenAktuellesJahrBox
            // 
            this.SachkontenAktuellesJahrBox.AutoSize = true;
            this.SachkontenAktuellesJahrBox.Location = new System.Drawing.Point(40, 85);
            this.SachkontenAktuellesJahrBox.Name = "SachkontenAktuellesJahrBox";
            this.SachkontenAktuellesJahrBox.Size = new System.Drawing.Size(154, 17);
            this.SachkontenAktuellesJahrBox.TabIndex = 0;
            this.SachkontenAktuellesJahrBox.Text = "Aktuelles Jahr übernehmen";
            this.SachkontenAktuellesJahrBox.UseVisualStyleBackColor = true;
            this.SachkontenAktuellesJahrBox.Click += new System.EventHandler(this.SachkontenAktuellesJahrBox_Click);
            // 
            // SachkontenLabel
            // 
            this.SachkontenLabel.AutoSize = true;
            this.SachkontenLabel.Location = new System.Drawing.Point(20, 45);
            this.SachkontenLabel.Name = "SachkontenLabel";
            this.SachkontenLabel.Size = new System.Drawing.Size(127, 13);
            this.SachkontenLabel.TabIndex = 13;
            this.SachkontenLabel.Text = "Sachkonten übernehmen";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(17, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(481, 2);
            this.label2.TabIndex = 14;
            // 
            // WizardSachkontenView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.SachkontenLabel);
            this.Controls.Add(this.SachkontenAktuellesJahrBox);
            this.Controls.Add(this.SachkontenAktuellesJahrUndVorjahrBox);
            this.Name = "WizardSachkontenView";
            this.Size = new System.Drawing.Size(514, 371);
            this.Load += new System.EventHandler(this.WizardSachkontenView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
