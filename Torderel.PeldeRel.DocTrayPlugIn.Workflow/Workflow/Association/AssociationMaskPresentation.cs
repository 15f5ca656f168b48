/*
 * Presentation of the association index mask: the selection lists read from the DMS database when the mask is
 * created, and the values typed in or chosen, which the view binds to and the provider reads when it archives.
 * Selections hold the ID of the chosen entry. ClearFields empties every value for the next document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Torderel.Framework.Extenders;
using Torderel.PeldeRel.DocTrayPlugIn.Data;
using Torderel.PeldeRel.Shared.Interfaces.DomainModel;

namespace Torderel.PeldeRel.DocTrayPlugIn.Workflow.Association
{
  public class AssociationMaskPresentation : INotifyPropertyChanged
  {
    private readonly AssociationMaskProvider _provider;
    private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

    public AssociationMaskPresentation(AssociationMaskProvider provider)
    {
      _provider = provider;
      AssociationDataAccess dataAccess = new AssociationDataAccess();
      Clients = dataAccess.ReadClients();
      Bereich = dataAccess.ReadBereiche();
      Ordner = dataAccess.ReadOrdner();
      Register = dataAccess.ReadRegister();
      DocumentStatus = dataAccess.ReadDocumentStatus();
      Persons = dataAccess.ReadPersons();
      CoursesOfLectures = dataAccess.ReadCoursesOfLectures();
      Priorities = dataAccess.ReadPriorities();
      PlacesOfFindings = dataAccess.ReadPlacesOfFindings();
      Occasions = dataAccess.ReadOccasions();
      ReferenceNumbers = dataAccess.ReadReferenceNumbers();
      DmsUsers = dataAccess.ReadDmsUsers();
      TopicRules = dataAccess.ReadTopicRules();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    #region Lists

    public IList<AssociationListItem> Clients { get; }
    public IList<AssociationListItem> Bereich { get; }
    public IList<AssociationListItem> Ordner { get; }
    public IList<AssociationListItem> Register { get; }
    public IList<AssociationListItem> DocumentStatus { get; }
    public IList<AssociationListItem> Persons { get; }
    public IList<AssociationListItem> CoursesOfLectures { get; }
    public IList<AssociationListItem> Priorities { get; }
    public IList<AssociationListItem> PlacesOfFindings { get; }
    public IList<AssociationListItem> Occasions { get; }
    public IList<AssociationListItem> ReferenceNumbers { get; }
    public IList<AssociationListItem> TopicRules { get; }

    /// <summary>
    /// The DMS users; authors, the user who completes the document and the users to notice are chosen from them
    /// </summary>
    public IList<AssociationListItem> DmsUsers { get; }

    public IList<AssociationListItem> DmsAuthors
    {
      get { return DmsUsers; }
    }

    #endregion

    #region Values

    public string SelectedClientId { get { return Get<string>(); } set { Set(value); } }
    public string SelectedBereich { get { return Get<string>(); } set { Set(value); } }
    public string SelectedOrdner { get { return Get<string>(); } set { Set(value); } }
    public string SelectedRegister { get { return Get<string>(); } set { Set(value); } }
    public string SelectedDocumentStatus { get { return Get<string>(); } set { Set(value); } }
    public string SelectedPerson { get { return Get<string>(); } set { Set(value); } }
    public string SelectedCourseOfLecture { get { return Get<string>(); } set { Set(value); } }
    public string SelectedPriority { get { return Get<string>(); } set { Set(value); } }
    public string SelectedPlaceOfFinding { get { return Get<string>(); } set { Set(value); } }
    public string SelectedOccasion { get { return Get<string>(); } set { Set(value); } }
    public string SelectedTopicRule { get { return Get<string>(); } set { Set(value); } }
    public string SelectedDmsAuthor { get { return Get<string>(); } set { Set(value); } }
    public string SelectedDmsUser { get { return Get<string>(); } set { Set(value); } }
    public IAktenzeichen SelectedReferenceNumberObject { get { return Get<IAktenzeichen>(); } set { Set(value); } }
    public string Topic { get { return Get<string>(); } set { Set(value); } }
    public string TopicExtension { get { return Get<string>(); } set { Set(value); } }
    public string Note { get { return Get<string>(); } set { Set(value); } }
    public bool TemplateCheck { get { return Get<bool>(); } set { Set(value); } }
    public DateTime? DocumentDate { get { return Get<DateTime?>(); } set { Set(value); } }
    public DateTime? ReminderDate { get { return Get<DateTime?>(); } set { Set(value); } }
    public DateTime? DocumentDeleteDate { get { return Get<DateTime?>(); } set { Set(value); } }
    public DateTime? DateOfInboundCommunication { get { return Get<DateTime?>(); } set { Set(value); } }
    public DateTime? DateOfOutboundCommunication { get { return Get<DateTime?>(); } set { Set(value); } }

    /// <summary>
    /// IDs of the users who are to take notice of the document
    /// </summary>
    public IList<string> SelectedNoticeUsers { get { return Get<IList<string>>() ?? new List<string>(); } set { Set(value); } }

    /// <summary>
    /// Long names of the users to notice, separated by semicolons
    /// </summary>
    public string SelectedNoticeUsersAsString
    {
      get { return string.Join(";", DmsUsers.Where(u => SelectedNoticeUsers.Contains(u.ID)).Select(u => u.Longname)); }
    }

    #endregion

    /// <summary>
    /// The active extenders of the given kind registered with the provider
    /// </summary>
    public IEnumerable<T> GetActiveExtenders<T>()
    {
      ExtenderCatalog catalog = _provider.Services.Get<ExtenderCatalog>();
      return catalog != null ? catalog.GetExtenders<T>() : Enumerable.Empty<T>();
    }

    /// <summary>
    /// Empties every value of the mask
    /// </summary>
    public void ClearFields()
    {
      foreach (string name in _values.Keys.ToList())
      {
        _values.Remove(name);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
      }
    }

    private T Get<T>([CallerMemberName] string name = null)
    {
      object value;
      return _values.TryGetValue(name, out value) ? (T)value : default(T);
    }

    private void Set(object value, [CallerMemberName] string name = null)
    {
      _values[name] = value;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}
