// Stand-in for the shared domain model (Torderel.PeldeRel.Shared.Interfaces.DomainModel): the master-data entries
// the DocTray association mask offers for selection.
namespace Torderel.PeldeRel.Shared.Interfaces.DomainModel
{
    public interface IMandant
    {
        string ID { get; }
        string Number { get; }
        string Description { get; }
    }

    public interface IBereich
    {
        string ID { get; }
        string Description_Dms { get; }
    }

    public interface IOrdner
    {
        string ID { get; }
        string Description { get; }
    }

    public interface IPerson
    {
        string ID { get; }
        string ShortID { get; }
        string Description { get; }
    }

    public interface ILehrgang
    {
        string ID { get; }
        string ShortID { get; }
        string Year { get; }
        string Description { get; }
    }

    public interface IPrioritaet
    {
        string ID { get; }
        string Description { get; }
    }

    public interface IFundstelle
    {
        string ID { get; }
        string Description { get; }
    }

    public interface IAktenzeichen
    {
        string ReferenceNumber { get; }
        string Description { get; }
        string AreaNumber { get; }
        string Area { get; }
        string AdditionalInformation { get; }
        string Year { get; }
    }

    public interface IEreignis
    {
        string ID { get; }
        string Shortname { get; }
        string Description { get; }
        string Year { get; }
        string Committee { get; }
        string Type { get; }
    }

    public interface IBenutzer
    {
        string ID { get; }
        string Longname { get; }
    }

    public interface IDocumentStatus
    {
        string ID { get; }
        string Description { get; }
    }

    public interface IBetreffKnigge
    {
        string ID { get; }
        string Description { get; }
    }
}
