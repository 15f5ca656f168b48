// Example: does the DocTray host's part for the association index mask (009) and no more. It loads the plug-in,
// gets its index-mask provider through the framework's work-item manager, shows the mask for one tray document
// (a text file made here) in a window and archives the document when Archive is pressed, once: an archived document is no longer offered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PeldeRel.Dokumentekorb.Common;
using PeldeRel.Dokumentekorb.Public;
using Torderel.Framework.Interface;
using Torderel.Framework.Messages;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.Windows.Forms;
using Torderel.Framework.WorkItemModel;

static class Program
{
    [STAThread]
    static void Main()
    {
        string file = Path.Combine(Path.GetTempPath(), "Sitzungsprotokoll.txt");
        File.WriteAllText(file, "Protokoll der Vorstandssitzung vom " + DateTime.Today.ToString("dd.MM.yyyy") + Environment.NewLine);
        TrayDocument document = new TrayDocument(file) { Guid = Guid.NewGuid() };

        WorkItem tray = new WorkItem();
        tray.Services.Add<IMessageManager>(new MessageManager());
        tray.Services.Add<ISmartPartManager>(new SmartPartManager());
        tray.Services.Add<IRulesEngine>(new RulesEngine());
        new PlugInManager(tray).LoadPlugIn("Torderel.PeldeRel.DocTrayPlugIn.Workflow");
        IIndexMaskProvider provider = new WorkItemManager().GetWorkItem<IIndexMaskProvider>(tray);
        ((WorkItem)provider).Run();

        ListMessageListener messages = new ListMessageListener();
        DeckWorkspace workspace = new DeckWorkspace { Dock = DockStyle.Fill };
        Label status = new Label { Dock = DockStyle.Fill, Text = "Dokument: " + document.Name };
        Button archive = new Button { Text = "Archivieren", Dock = DockStyle.Right, Width = 120 };
        Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 32 };
        bottom.Controls.Add(status);
        bottom.Controls.Add(archive);
        Form window = new Form { Text = "Dokumentenkorb - Berufsorganisationen", Width = 800, Height = 520 };
        window.Controls.Add(workspace);
        window.Controls.Add(bottom);

        provider.SelectedDocument = document;
        provider.ShowIndexMask(workspace, messages, new IndexMaskBehaviorData { ShowDokuNr = true });
        archive.Click += (sender, e) =>
        {
            bool archived = provider.Archive(new List<ITrayDocument> { document }).Count > 0;
            archive.Enabled = !archived;
            status.Text = (archived ? "Archiviert: " : "Nicht archiviert: ") + document.Name + " " + string.Join(" ", messages.Messages);
        };
        window.FormClosed += (sender, e) => ((WorkItem)provider).Terminate();
        Application.Run(window);
    }
}
