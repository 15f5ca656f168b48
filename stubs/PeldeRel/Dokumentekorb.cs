// Stand-in for the DocTray host (PeldeRel.Dokumentekorb.*): the tray documents, the index-mask provider contract,
// the behaviour data and message listener the host hands a provider, and the host's wait cursor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PeldeRel.Dokumentekorb.Common;
using Torderel.Framework.PresentationModel.Workspaces;

namespace PeldeRel.Dokumentekorb.Public
{
    /// <summary>A document lying in the tray: its files and the unique id it keeps in the DMS.</summary>
    public interface ITrayDocument
    {
        Guid? Guid { get; }
        string Name { get; }
        IList<string> Files { get; }
    }

    /// <summary>A tray document made from files on disk.</summary>
    public class TrayDocument : ITrayDocument
    {
        public TrayDocument(params string[] files)
        {
            Files = new List<string>(files);
            Name = files.Length > 0 ? Path.GetFileNameWithoutExtension(files[0]) : string.Empty;
        }

        public Guid? Guid { get; set; }
        public string Name { get; set; }
        public IList<string> Files { get; }
    }

    /// <summary>How the index mask behaves after an archive.</summary>
    public class IndexMaskBehaviorData
    {
        public bool ShowDokuNr { get; set; }
    }

    /// <summary>The index mask of a document kind, as the tray drives it.</summary>
    public interface IIndexMaskProvider
    {
        ITrayDocument SelectedDocument { get; set; }
        void ShowIndexMask(IWorkspace workspace, IListMessageListener dataQualityMessageListener, IndexMaskBehaviorData initialIndexMaskBehaviorData);
        IList<ITrayDocument> Archive(IList<ITrayDocument> selectedDocuments);
        void ClearFields();
    }

    /// <summary>An index mask that archives one document at a time.</summary>
    public interface ISingleSelectIndexMaskProvider : IIndexMaskProvider
    {
    }
}

namespace PeldeRel.Dokumentekorb.Common
{
    /// <summary>The tray's list of data-quality messages.</summary>
    public interface IListMessageListener
    {
        void AddMessage(string message);
        void Clear();
    }

    /// <summary>Keeps the messages in a list that the tray shows.</summary>
    public class ListMessageListener : IListMessageListener
    {
        public List<string> Messages { get; } = new List<string>();

        public void AddMessage(string message)
        {
            Messages.Add(message);
        }

        public void Clear()
        {
            Messages.Clear();
        }
    }

    /// <summary>The tray's wait cursor.</summary>
    public static class HourGlassWaitCursor
    {
        public static bool Enabled
        {
            get { return Application.UseWaitCursor; }
            set
            {
                Application.UseWaitCursor = value;
                Cursor.Current = value ? Cursors.WaitCursor : Cursors.Default;
            }
        }
    }
}
