/*
 * One master-data entry the association mask offers for selection, read from the DMS database; each list uses
 * the members its domain interface names.
 */
using Torderel.PeldeRel.Shared.Interfaces.DomainModel;

namespace Torderel.PeldeRel.DocTrayPlugIn.Data
{
  public class AssociationListItem : IMandant, IBereich, IOrdner, IRegister, IPerson, ILehrgang, IPrioritaet, IFundstelle,
    IAktenzeichen, IEreignis, IBenutzer, IDocumentStatus, IBetreffKnigge
  {
    public string ID { get; set; }
    public string ShortID { get; set; }
    public string Number { get; set; }
    public string Description { get; set; }
    public string Description_Dms { get; set; }
    public string Year { get; set; }
    public string Shortname { get; set; }
    public string Longname { get; set; }
    public string Committee { get; set; }
    public string Type { get; set; }
    public string ReferenceNumber { get; set; }
    public string AreaNumber { get; set; }
    public string Area { get; set; }
    public string AdditionalInformation { get; set; }
  }
}
