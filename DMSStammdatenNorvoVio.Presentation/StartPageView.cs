/*
 * Start page control that fills itself with one docked deck workspace and hands that workspace to
 * its controller when it loads, so the wizard opens inside it.
 */
using Torderel.Framework.ObjectBuilder;
using Torderel.Framework.Windows.Forms;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace DMSStammdatenNorvoVio.Presentation
{
    [Torderel.Framework.PresentationModel.SmartParts.SmartPart("DMSStammdatenNorvoVio.StartPageView")]
    public class StartPageView : UserControl
    {
        #region - Felder - 

        private DeckWorkspace deckWorkspace;

        #endregion - Felder - 

        #region - Eigenschaften - 

        /// <summary>
        /// The object builder creates this through CreateNew, so it must already be set before
        /// OnLoad runs.
        /// </summary>
        [CreateNew]
        public StartPageController Controller { get; set; }

        #endregion - Eigenschaften - 

        #region - Konstruktoren - 

        [InjectionConstructor]
        public StartPageView()
        {
            InitializeComponent();
        }

        #endregion - Konstruktoren - 

        #region - Methoden - 

        private void InitializeComponent()
        {
            this.deckWorkspace = new DeckWorkspace();
            this.SuspendLayout();
            // 
            // deckWorkspace
            // 
            this.deckWorkspace.Dock = DockStyle.Fill;
            this.deckWorkspace.Location = new Point(0, 0);
            this.deckWorkspace.Name = "deckWorkspace";
            this.deckWorkspace.Size = new Size(572, 386);
            this.deckWorkspace.TabIndex = 0;
            this.deckWorkspace.TabStop = false;
            this.deckWorkspace.Text = "deckWorkspace1";
            this.deckWorkspace.WorkItem = null;
            this.deckWorkspace.WorkspaceManager = null;
            // 
            // StartPageView
            // 
            this.Controls.Add(this.deckWorkspace);
            this.Name = "StartPageView";
            this.Size = new Size(572, 386);
            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
          
            // Runs after base.OnLoad so the Load handlers have fired first; a missing Controller
            // throws NullReferenceException here.
            Controller.StartUi(deckWorkspace);
        }
        #endregion - Methoden - 
    }
}
