/*
 * A contract for one collection entry with three settable text fields.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    /// <summary>
    /// Object of the BusinessObjectCollection
    /// </summary>
    public interface ISddObject
    {
        string Id { get; set; }
        string Name { get; set; }
        string Number { get; set; }
    }
}
