namespace DMSStammdatenNorvoVio.Presentation
{
    partial class WizardKostenstellenView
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
            this.KostenstellenAktuellesJahrUndVorjahrBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.KostenstellenAktuellesJahrBox = new Torderel.Framework.Windows.Controls.ExtendedCheckBox();
            this.KostenstellenLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // KostenstellenAktuellesJahrUndVorjahrBox
            // 
            this.KostenstellenAktuellesJahrUndVorjahrBox.AutoSize = true;
            this.KostenstellenAktuellesJahrUndVorjahrBox.Location = new System.Drawing.Point(40, 110);
            this.KostenstellenAktuellesJahrUndVorjahrBox.Name = "KostenstellenAktuellesJahrUndVorjahrBox";
            this.KostenstellenAktuellesJahrUndVorjahrBox.Size = new System.Drawing.Size(211, 17);
            this.KostenstellenAktuellesJahrUndVorjahrBox.TabIndex = 1;
            this.KostenstellenAktuellesJahrUndVorjahrBox.Text = "Aktuelles Jahr und Vorjahr übernehmen";
            this.KostenstellenAktuellesJahrUndVorjahrBox.UseVisualStyleBackColor = true;
            this.KostenstellenAktuellesJahrUndVorjahrBox.Click += new System.EventHandler(this.KostenstellenAktuellesJahrUndVorjahrBox_Click);
            // 
            // KostenstellenAktuellesJahrBox
            // 
            this.KostenstellenAktuellesJahrBox.AutoSize = true;
            this.KostenstellenAktuellesJahrBox.Location = new System.Drawing.Point(40, 85);
            this.KostenstellenAktuellesJahrBox.Name = "KostenstellenAktuellesJahrBox";
            this.KostenstellenAktuellesJahrBox.Size = new System.Drawing.Size(154, 17);
            this.KostenstellenAktuellesJahrBox.TabIndex = 0;
            this.KostenstellenAktuellesJahrBox.Text = "Aktuelles Jahr übernehmen";
            this.KostenstellenAktuellesJahrBox.UseVisualStyleBackColor = true;
            this.KostenstellenAktuellesJahrBox.Click += new System.EventHandler(this.KostenstellenAktuellesJahrBox_Click);
            // 
            // KostenstellenLabel
            // 
            this.KostenstellenLabel.AutoSize = true;
            this.KostenstellenLabel.Location = new System.Drawing.Point(20, 45);
            this.KostenstellenLabel.Name = "KostenstellenLabel";
            this.KostenstellenLabel.Size = new System.Drawing.Size(132, 13);
            this.KostenstellenLabel.TabIndex = 10;
            this.KostenstellenLabel.Text = "Kostenstellen übernehmen";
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
            // WizardKostenstellenView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.KostenstellenLabel);
            this.Controls.Add(this.KostenstellenAktuellesJahrBox);
            this.Controls.Add(this.KostenstellenAktuellesJahrUndVorjahrBox);
            this.Name = "WizardKostenstellenView";
            this.Size = new System.Drawing.Size(514, 371);
            this.Load += new System.EventHandler(this.WizardKostenstellenView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
