/*
 * A contract that returns the object collection for a domain id and a client Guid text.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// The SDD-Manager
    /// </summary>
    public interface ISddManager
    {
        ISddObjectCollection GetSddObjectCollection(int domainId, string mandantGuid);
    }
}
