using System.ComponentModel;
using System.Windows.Forms;

namespace DMSStammdatenNorvoVio.Presentation
{
    partial class WizardResultView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardResultView));
            this.hinweisBox = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.extendedLabel1 = new Torderel.Framework.Windows.Controls.ExtendedLabel();
            this.extendedLabel5 = new Torderel.Framework.Windows.Controls.ExtendedLabel();
            this.extendedLabel4 = new Torderel.Framework.Windows.Controls.ExtendedLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.extendedLabel3 = new Torderel.Framework.Windows.Controls.ExtendedLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.extendedLabel2 = new Torderel.Framework.Windows.Controls.ExtendedLabel();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.hinweisBox)).BeginInit();
            this.extendedLabel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // hinweisBox
            // 
            this.hinweisBox.ErrorImage = null;
            this.hinweisBox.Image = ((System.Drawing.Image)(resources.GetObject("hinweisBox.Image")));
            this.hinweisBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("hinweisBox.InitialImage")));
            this.hinweisBox.Location = new System.Drawing.Point(17, 20);
            this.hinweisBox.Name = "hinweisBox";
            this.hinweisBox.Size = new System.Drawing.Size(30, 33);
            this.hinweisBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.hinweisBox.TabIndex = 0;
            this.hinweisBox.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(63, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Hinweis";
            // 
            // extendedLabel1
            // 
            this.extendedLabel1.Controls.Add(this.extendedLabel5);
            this.extendedLabel1.Controls.Add(this.extendedLabel4);
            this.extendedLabel1.Controls.Add(this.label4);
            this.extendedLabel1.Controls.Add(this.extendedLabel3);
            this.extendedLabel1.Controls.Add(this.label3);
            this.extendedLabel1.Controls.Add(this.extendedLabel2);
            this.extendedLabel1.Controls.Add(this.label2);
            this.extendedLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(15)))), ((int)(((byte)(15)))));
            this.extendedLabel1.Location = new System.Drawing.Point(53, 48);
            this.extendedLabel1.Name = "extendedLabel1";
            this.extendedLabel1.Size = new System.Drawing.Size(502, 262);
            this.extendedLabel1.TabIndex = 2;
            // 
            // extendedLabel5
            // 
            this.extendedLabel5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(15)))), ((int)(((byte)(15)))));
            this.extendedLabel5.Location = new System.Drawing.Point(4, 186);
            this.extendedLabel5.Name = "extendedLabel5";
            this.extendedLabel5.Size = new System.Drawing.Size(476, 41);
            this.extendedLabel5.TabIndex = 15;
            this.extendedLabel5.Text = "Die genaue Beschreibung finden Sie in der RPClassic-Dokumentation unter \"Einrichtu" +
    "ng Stammdatenübernahme\".";
            // 
            // extendedLabel4
            // 
            this.extendedLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(15)))), ((int)(((byte)(15)))));
            this.extendedLabel4.Location = new System.Drawing.Point(4, 154);
            this.extendedLabel4.Name = "extendedLabel4";
            this.extendedLabel4.Size = new System.Drawing.Size(479, 35);
            this.extendedLabel4.TabIndex = 13;
            this.extendedLabel4.Text = "Erstellen Sie eine Aufgabe in der Windows-Aufgabenplanung mit folgendem Pfad unte" +
    "r Programm/Skript LW:\\TORDEREL\\PROGRAMM\\K0005410\\DMSStammdatenNorvoVio.exe /batch";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(4, 137);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(196, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Ausführung auf dem DMS-Server:";
            // 
            // extendedLabel3
            // 
            this.extendedLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(15)))), ((int)(((byte)(15)))));
            this.extendedLabel3.Location = new System.Drawing.Point(4, 81);
            this.extendedLabel3.Name = "extendedLabel3";
            this.extendedLabel3.Size = new System.Drawing.Size(479, 43);
            this.extendedLabel3.TabIndex = 9;
            this.extendedLabel3.Text = "Erstellen Sie eine Verknüpfung für die Benutzer auf folgende Datei oder legen Sie" +
    " eine Aufgabe in der Aufgabenplanung an:\r\nLW:\\TORDEREL\\PROGRAMM\\K0005410\\DMSStammd" +
    "atenNorvoVio.exe";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(4, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(196, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Ausführung an der Arbeitsstation:";
            // 
            // extendedLabel2
            // 
            this.extendedLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.extendedLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(15)))), ((int)(((byte)(15)))));
            this.extendedLabel2.Location = new System.Drawing.Point(4, 21);
            this.extendedLabel2.Name = "extendedLabel2";
            this.extendedLabel2.Size = new System.Drawing.Size(495, 41);
            this.extendedLabel2.TabIndex = 5;
            this.extendedLabel2.Text = "Die Stammdatenübernahme kann jetzt an den Arbeitsstationen von den Anwendern manu" +
    "ell oder in regelmäßigen Abständen über die Windows-Aufgabenplanung ausgeführt w" +
    "erden.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(4, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(292, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Ihre Einstellungen wurden erfolgreich gespeichert.";
            // 
            // WizardResultView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.extendedLabel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.hinweisBox);
            this.Name = "WizardResultView";
            this.Size = new System.Drawing.Size(587, 409);
            ((System.ComponentModel.ISupportInitialize)(this.hinweisBox)).EndInit();
            this.extendedLabel1.ResumeLayout(false);
            this.extendedLabel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PictureBox hinweisBox;
        private Label label1;
        private Torderel.Framework.Windows.Controls.ExtendedLabel extendedLabel1;
        private Label label2;
        private Torderel.Framework.Windows.Controls.ExtendedLabel extendedLabel2;
        private Label label3;
        private Torderel.Framework.Windows.Controls.ExtendedLabel extendedLabel3;
        private Label label4;
        private Torderel.Framework.Windows.Controls.ExtendedLabel extendedLabel4;
        private Torderel.Framework.Windows.Controls.ExtendedLabel extendedLabel5;
    }
}
