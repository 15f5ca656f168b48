/*
 * A contract that hands out new ISddObjectCollection instances.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// Manager for the BusinessObjects
    /// </summary>
    public interface ISddBusinessObjectManager
    {
        ISddObjectCollection NewSddObjectCollection();
    }
}
