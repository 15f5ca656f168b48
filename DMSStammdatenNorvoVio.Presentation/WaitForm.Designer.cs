namespace DMSStammdatenNorvoVio.Presentation
{
    internal sealed partial class WaitForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitForm));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel = new System.Windows.Forms.Panel();
            this.panelProgressBarSub = new System.Windows.Forms.Panel();
            this.progressBarSub = new System.Windows.Forms.ProgressBar();
            this.panelProgressBar = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.pictureBoxWaitSymbol = new System.Windows.Forms.PictureBox();
            this.textBoxSubStatusText = new System.Windows.Forms.TextBox();
            this.textBoxStatusText = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.panel.SuspendLayout();
            this.panelProgressBarSub.SuspendLayout();
            this.panelProgressBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWaitSymbol)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.BackColor = System.Drawing.Color.FromArgb(221, 232, 176);
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.panel, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 165F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(376, 158);
            this.tableLayoutPanel.TabIndex = 10;
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.White;
            this.panel.Controls.Add(this.panelProgressBarSub);
            this.panel.Controls.Add(this.panelProgressBar);
            this.panel.Controls.Add(this.pictureBoxWaitSymbol);
            this.panel.Controls.Add(this.textBoxSubStatusText);
            this.panel.Controls.Add(this.textBoxStatusText);
            this.panel.Controls.Add(this.buttonCancel);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(2, 2);
            this.panel.Margin = new System.Windows.Forms.Padding(2);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(372, 154);
            this.panel.TabIndex = 0;
            // 
            // panelProgressBarSub
            // 
            this.panelProgressBarSub.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelProgressBarSub.BackColor = System.Drawing.Color.FromArgb(221, 232, 176);
            this.panelProgressBarSub.Controls.Add(this.progressBarSub);
            this.panelProgressBarSub.Location = new System.Drawing.Point(6, 96);
            this.panelProgressBarSub.Name = "panelProgressBarSub";
            this.panelProgressBarSub.Padding = new System.Windows.Forms.Padding(2);
            this.panelProgressBarSub.Size = new System.Drawing.Size(357, 21);
            this.panelProgressBarSub.TabIndex = 19;
            // 
            // progressBarSub
            // 
            this.progressBarSub.BackColor = System.Drawing.Color.White;
            this.progressBarSub.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBarSub.ForeColor = System.Drawing.Color.FromArgb(221, 232, 176);
            this.progressBarSub.Location = new System.Drawing.Point(2, 2);
            this.progressBarSub.Margin = new System.Windows.Forms.Padding(0);
            this.progressBarSub.Name = "progressBarSub";
            this.progressBarSub.Size = new System.Drawing.Size(353, 17);
            this.progressBarSub.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarSub.TabIndex = 11;
            this.progressBarSub.UseWaitCursor = true;
            // 
            // panelProgressBar
            // 
            this.panelProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelProgressBar.BackColor = System.Drawing.Color.FromArgb(221, 232, 176);
            this.panelProgressBar.Controls.Add(this.progressBar);
            this.panelProgressBar.Location = new System.Drawing.Point(6, 44);
            this.panelProgressBar.Name = "panelProgressBar";
            this.panelProgressBar.Padding = new System.Windows.Forms.Padding(2);
            this.panelProgressBar.Size = new System.Drawing.Size(357, 21);
            this.panelProgressBar.TabIndex = 18;
            // 
            // progressBar
            // 
            this.progressBar.BackColor = System.Drawing.Color.White;
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar.ForeColor = System.Drawing.Color.FromArgb(221, 232, 176);
            this.progressBar.Location = new System.Drawing.Point(2, 2);
            this.progressBar.Margin = new System.Windows.Forms.Padding(0);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(353, 17);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 11;
            this.progressBar.UseWaitCursor = true;
            // 
            // pictureBoxWaitSymbol
            // 
            this.pictureBoxWaitSymbol.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.pictureBoxWaitSymbol.Location = new System.Drawing.Point(6, 8);
            this.pictureBoxWaitSymbol.Name = "pictureBoxWaitSymbol";
            this.pictureBoxWaitSymbol.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxWaitSymbol.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxWaitSymbol.TabIndex = 17;
            this.pictureBoxWaitSymbol.TabStop = false;
            // 
            // textBoxSubStatusText
            // 
            this.textBoxSubStatusText.BackColor = System.Drawing.Color.White;
            this.textBoxSubStatusText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSubStatusText.Location = new System.Drawing.Point(8, 73);
            this.textBoxSubStatusText.Multiline = true;
            this.textBoxSubStatusText.Name = "textBoxSubStatusText";
            this.textBoxSubStatusText.ReadOnly = true;
            this.textBoxSubStatusText.Size = new System.Drawing.Size(353, 20);
            this.textBoxSubStatusText.TabIndex = 16;
            this.textBoxSubStatusText.TabStop = false;
            this.textBoxSubStatusText.Text = "Bitte warten...";
            this.textBoxSubStatusText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxSubStatusText.UseWaitCursor = true;
            // 
            // textBoxStatusText
            // 
            this.textBoxStatusText.BackColor = System.Drawing.Color.White;
            this.textBoxStatusText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxStatusText.Location = new System.Drawing.Point(8, 18);
            this.textBoxStatusText.Multiline = true;
            this.textBoxStatusText.Name = "textBoxStatusText";
            this.textBoxStatusText.ReadOnly = true;
            this.textBoxStatusText.Size = new System.Drawing.Size(353, 20);
            this.textBoxStatusText.TabIndex = 15;
            this.textBoxStatusText.TabStop = false;
            this.textBoxStatusText.Text = "Bitte warten...";
            this.textBoxStatusText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxStatusText.UseWaitCursor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCancel.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.buttonCancel.Location = new System.Drawing.Point(143, 125);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 12;
            this.buttonCancel.Text = "Abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
            // 
            // WaitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(221, 232, 176);
            this.ClientSize = new System.Drawing.Size(376, 158);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Fortschritt";
            this.Load += new System.EventHandler(this.SimpleWaitFormLoad);
            this.Shown += new System.EventHandler(this.SimpleWaitFormShown);
            this.tableLayoutPanel.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.panelProgressBarSub.ResumeLayout(false);
            this.panelProgressBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWaitSymbol)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.TextBox textBoxSubStatusText;
        private System.Windows.Forms.TextBox textBoxStatusText;
        private System.Windows.Forms.PictureBox pictureBoxWaitSymbol;
        private System.Windows.Forms.Panel panelProgressBar;
        private System.Windows.Forms.Panel panelProgressBarSub;
        private System.Windows.Forms.ProgressBar progressBarSub;
    }
}
