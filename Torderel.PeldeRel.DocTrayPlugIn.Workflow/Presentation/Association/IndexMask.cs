/*
 * View of the association index mask: one input per value of the AssociationMaskPresentation, which the provider
 * publishes in its work item state. Text inputs are bound to the presentation; choices, dates, the template check
 * and the users to notice are kept in step with it through its change notifications. Labels come from the
 * plug-in's default resource set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Torderel.Framework.Interface;
using Torderel.Framework.PresentationModel.SmartParts;
using Torderel.Framework.StateModel;
using Torderel.PeldeRel.DocTrayPlugIn.Business;
using Torderel.PeldeRel.DocTrayPlugIn.Business.Resources;
using Torderel.PeldeRel.DocTrayPlugIn.Data;
using Torderel.PeldeRel.DocTrayPlugIn.Interface;
using Torderel.PeldeRel.DocTrayPlugIn.Workflow.Association;

namespace Torderel.PeldeRel.DocTrayPlugIn.Presentation.Association
{
  /// <summary>
  /// The host creates the view under this smart part name and hands it the presentation through the
  /// State property below.
  /// </summary>
  [SmartPart(SmartPartNames.AssociationIndexMask)]
  public class IndexMask : UserControl
  {
    /// <summary>
    /// Dates are parsed with German rules, so typed text is read day first, then month.
    /// </summary>
    private static readonly CultureInfo DateCulture = CultureInfo.GetCultureInfo("de-DE");

    /// <summary>
    /// Refreshes the input of a presentation value after the value changed
    /// </summary>
    private readonly Dictionary<string, Action> _refreshers = new Dictionary<string, Action>();

    /// <summary>
    /// Each Add call puts a label and then an input into the next cells, so with four columns a row
    /// holds two label/input pairs.
    /// </summary>
    private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, AutoScroll = true };
    private AssociationMaskPresentation _presentation;
    /// <summary>
    /// True while a refresher writes presentation values into inputs; the change events that this
    /// raises must not be written back.
    /// </summary>
    private bool _refreshing;

    public IndexMask()
    {
      Size = new System.Drawing.Size(760, 420);
      Controls.Add(_table);
    }

    [State("PeldeRel.Dokumentekorb.Presentation.StateKey.AssociationMaskPresentation")]
    public AssociationMaskPresentation Presentation
    {
      get { return _presentation; }
      set
      {
        // Null or the same instance is ignored, so inputs are built once per presentation.
        if (value == null || value == _presentation)
        {
          return;
        }
        _presentation = value;
        // The inputs and their refreshers must exist before change notifications start arriving.
        BuildInputs();
        _presentation.PropertyChanged += OnPresentationChanged;
      }
    }

    private void BuildInputs()
    {
      // The order of these calls is the order of the labels and inputs in the table.
      AddChoice("Mandant", "SelectedClientId", _presentation.Clients, "Description", item => item.ID);
      AddChoice("DokuStatus", "SelectedDocumentStatus", _presentation.DocumentStatus, "Description", item => item.ID);
      AddChoice("Bereich", "SelectedBereich", _presentation.Bereich, "Description_Dms", item => item.ID);
      AddChoice("Ordner", "SelectedOrdner", _presentation.Ordner, "Description", item => item.ID);
      AddChoice("Register", "SelectedRegister", _presentation.Register, "Description", item => item.ID);
      AddChoice("Person", "SelectedPerson", _presentation.Persons, "Description", item => item.ID);
      AddText("Betreff", "Topic", false);
      AddChoice("BetreffKnigge", "SelectedTopicRule", _presentation.TopicRules, "Description", item => item.ID);
      AddText("BetreffZusatz", "TopicExtension", false);
      // Reference numbers have no ID, so the item itself is the value; the refresher then finds
      // the selected entry by Equals on the object.
      AddChoice("Aktenzeichen", "SelectedReferenceNumberObject", _presentation.ReferenceNumbers, "ReferenceNumber", item => item);
      AddChoice("Ereignis", "SelectedOccasion", _presentation.Occasions, "Description", item => item.ID);
      AddChoice("Lehrgang", "SelectedCourseOfLecture", _presentation.CoursesOfLectures, "Description", item => item.ID);
      // DmsAuthors returns the same list as DmsUsers, so author and completing user are both
      // chosen from the DMS users.
      AddChoice("Autor", "SelectedDmsAuthor", _presentation.DmsAuthors, "Longname", item => item.ID);
      AddChoice("Erledigung", "SelectedDmsUser", _presentation.DmsUsers, "Longname", item => item.ID);
      AddChoice("Prioritaet", "SelectedPriority", _presentation.Priorities, "Description", item => item.ID);
      AddChoice("Fundstelle", "SelectedPlaceOfFinding", _presentation.PlacesOfFindings, "Description", item => item.ID);
      AddDate("DokuDatum", "DocumentDate");
      AddDate("Wiedervorlage", "ReminderDate");
      AddDate("Loeschdatum", "DocumentDeleteDate");
      AddDate("Posteingang", "DateOfInboundCommunication");
      AddDate("Postausgang", "DateOfOutboundCommunication");
      CheckBox template = new CheckBox();
      // Setting Checked from the refresher also raises CheckedChanged; Update drops that write
      // while refreshing.
      template.CheckedChanged += (sender, e) => Update("TemplateCheck", template.Checked);
      Add("Vorlage", template, "TemplateCheck", () => template.Checked = _presentation.TemplateCheck);
      AddText("Bemerkung", "Note", true);
      CheckedListBox noticeUsers = new CheckedListBox { DisplayMember = "Longname", CheckOnClick = true, Height = 60 };
      noticeUsers.Items.AddRange(_presentation.DmsUsers.ToArray());
      // ItemCheck fires before the item's state changes, so the toggled item uses e.NewValue and
      // the others their current state. With A checked, checking C gives the IDs of A and C.
      noticeUsers.ItemCheck += (sender, e) => Update("SelectedNoticeUsers", noticeUsers.Items.Cast<AssociationListItem>()
        .Where((item, i) => i == e.Index ? e.NewValue == CheckState.Checked : noticeUsers.GetItemChecked(i)).Select(item => item.ID).ToList());
      Add("Kenntnis", noticeUsers, "SelectedNoticeUsers", () =>
      {
        // SetItemChecked raises ItemCheck for each item, which Update ignores during the refresh.
        for (int i = 0; i < noticeUsers.Items.Count; i++)
        {
          noticeUsers.SetItemChecked(i, _presentation.SelectedNoticeUsers.Contains(((AssociationListItem)noticeUsers.Items[i]).ID));
        }
      });
    }

    private void AddChoice(string label, string propertyName, IList<AssociationListItem> items, string displayMember, Func<AssociationListItem, object> value)
    {
      // DropDownList allows only entries from the list to be chosen.
      ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = displayMember };
      combo.Items.AddRange(items.ToArray());
      // No selection (index -1) writes null to the presentation.
      combo.SelectedIndexChanged += (sender, e) => Update(propertyName, combo.SelectedIndex < 0 ? null : value((AssociationListItem)combo.SelectedItem));
      Add(label, combo, propertyName, () =>
      {
        object current = Read(propertyName);
        // FindIndex returns -1 when no item's value equals the current one, for instance after
        // ClearFields sets null, and that clears the selection.
        combo.SelectedIndex = items.ToList().FindIndex(item => Equals(value(item), current));
      });
    }

    private void AddText(string label, string propertyName, bool multiline)
    {
      TextBox textBox = new TextBox { Multiline = multiline, Height = multiline ? 60 : 20 };
      // The binding writes on every keystroke and shows null as an empty string. It follows
      // PropertyChanged by itself, so text inputs get no refresher.
      textBox.DataBindings.Add("Text", _presentation, propertyName, false, DataSourceUpdateMode.OnPropertyChanged, string.Empty);
      Add(label, textBox, null, null);
    }

    /// <summary>
    /// A date typed as dd.MM.yyyy; an empty or unreadable text is no date
    /// </summary>
    private void AddDate(string label, string propertyName)
    {
      TextBox textBox = new TextBox();
      // Each keystroke is parsed; text that is not yet a complete date writes null.
      textBox.TextChanged += (sender, e) => Update(propertyName, ParseDate(textBox.Text));
      Add(label, textBox, propertyName, () =>
      {
        DateTime? current = (DateTime?)Read(propertyName);
        // The text is only rewritten when it means a different date, so the echo of the user's own
        // typing, or of a half-typed null, leaves the text as typed.
        if (ParseDate(textBox.Text) != current)
        {
          textBox.Text = DateTimeHelper.ToDmsDateString(current);
        }
      });
    }

    private static DateTime? ParseDate(string text)
    {
      DateTime date;
      // The time part is dropped, so only the calendar date is kept.
      return DateTime.TryParse(text, DateCulture, DateTimeStyles.None, out date) ? date.Date : (DateTime?)null;
    }

    private void Add(string label, Control input, string propertyName, Action refresh)
    {
      // The label text is read from the resource key "Label_" plus the label, for example
      // Label_Mandant.
      _table.Controls.Add(new Label { Text = ResourceDataManager.Get<string>("Label_" + label, ResourceNames.Default), AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top, Margin = new Padding(3, 6, 3, 0) });
      input.Width = 240;
      _table.Controls.Add(input);
      if (propertyName != null)
      {
        // Inputs without a property name get no refresher; a later registration for the same name
        // replaces the earlier one.
        _refreshers[propertyName] = refresh;
      }
    }

    private object Read(string propertyName)
    {
      // The name must match a public property of the presentation, otherwise GetProperty returns
      // null and this throws.
      return typeof(AssociationMaskPresentation).GetProperty(propertyName).GetValue(_presentation);
    }

    private void Update(string propertyName, object value)
    {
      // While refreshing, the value already came from the presentation, so writing it back is
      // skipped.
      if (!_refreshing)
      {
        typeof(AssociationMaskPresentation).GetProperty(propertyName).SetValue(_presentation, value);
      }
    }

    private void OnPresentationChanged(object sender, PropertyChangedEventArgs e)
    {
      Action refresh;
      // Properties without a refresher, such as the bound text values, are not handled here.
      if (_refreshers.TryGetValue(e.PropertyName, out refresh))
      {
        _refreshing = true;
        try
        {
          refresh();
        }
        finally
        {
          // Reset in finally so that a failing refresher does not leave every later input change
          // blocked.
          _refreshing = false;
        }
      }
    }
  }
}
