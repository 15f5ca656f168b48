// Stand-in for the accounting system's business-partner model
// (Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface).
namespace Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface
{
    /// <summary>Kind of business partner.</summary>
    public enum GeschaeftspartnerTyp
    {
        Kunde,
        Kreditor
    }

    /// <summary>A business partner with its full data.</summary>
    public class Geschaeftspartner
    {
    }

    /// <summary>A business partner in its compact form.</summary>
    public class GeschaeftspartnerKompakt
    {
    }
}
