// Stand-in for the maker's application framework: extended Windows Forms controls (Torderel.Framework.Windows.Controls)
// and the font scaling (Torderel.Framework.ObjectAdministration).
using System.Drawing;
using System.Windows.Forms;
using Torderel.Framework.WorkItemModel;

namespace Torderel.Framework.Windows.Controls
{
    public enum AlphaNumericComparisonMode
    {
        Auto
    }

    public enum CalcFrequency
    {
        None
    }

    /// <summary>A read-only grid that selects whole rows; the settings of the original grid are kept as plain
    /// properties.</summary>
    public class ExtendedGrid : DataGridView
    {
        private int _updateDepth;

        public ExtendedGrid()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            MultiSelect = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        public object ActiveCell { get; set; }
        public object ActiveRow { get; set; }
        public AlphaNumericComparisonMode AlphaNumericComparisonMode { get; set; }
        public string BodyContextMenuKey { get; set; }
        public CalcFrequency CalcFrequency { get; set; }
        public object CommandBarHost { get; set; }
        public object DefaultSettings { get; set; }
        public string DefaultSettingsContextKey { get; set; }
        public bool DeferredCalculationsEnabled { get; set; }
        public object GotoSearchStrategy { get; set; }
        public bool GridSettingsChanged { get; set; }
        public string GroupByRowContextMenuKey { get; set; }
        public string HeaderContextMenuKey { get; set; }
        public string InputDataPrompt { get; set; }
        public string Key { get; set; }
        public string NoDataPrompt { get; set; }
        public WorkItem OwnerWorkItem { get; set; }
        public bool PrintTorderelIcon { get; set; }
        public bool PrintFooter { get; set; }
        public bool PrintHeader { get; set; }
        public bool PrintOrientationLandscape { get; set; }
        public bool ResetColumnCaption { get; set; }
        public object SelectedValue { get; set; }
        public object SimpleSearchProvider { get; set; }
        public object UniversalLayoutGridSettings { get; set; }
        public object UniversalLayoutGridSettingsContext { get; set; }
        public bool UseCalcManager { get; set; }
        public bool UseDefaultColors { get; set; }
        public string ValueMember { get; set; }

        /// <summary>Assigning a data source, even the same one again, shows its current rows.</summary>
        public new object DataSource
        {
            get { return base.DataSource; }
            set
            {
                (value as BindingSource)?.ResetBindings(false);
                if (base.DataSource != value)
                {
                    base.DataSource = value;
                }
            }
        }

        public GridSelection Selection => new GridSelection(SelectedRows);

        public bool IsUpdating => _updateDepth > 0;

        public void BeginUpdate()
        {
            _updateDepth++;
            SuspendLayout();
        }

        public void EndUpdate()
        {
            _updateDepth--;
            ResumeLayout();
        }
    }

    /// <summary>The selected rows of a grid.</summary>
    public class GridSelection
    {
        public GridSelection(DataGridViewSelectedRowCollection rows)
        {
            Rows = rows;
        }

        public DataGridViewSelectedRowCollection Rows { get; }
    }

    public class ExtendedCheckBox : CheckBox
    {
    }

    public class ExtendedLabel : Label
    {
    }
}

namespace Torderel.Framework.ObjectAdministration
{
    public static class FontScaling
    {
        public static Font DefaultFont => SystemFonts.MessageBoxFont ?? Control.DefaultFont;
    }
}
