namespace Torderel.PeldeRel.DQTool.PlugIn.Status.Business
{
    /// <summary>
    /// IssueType Enum
    /// </summary>
    public enum IssueType
    {
        /// <summary>
        /// No issue
        /// </summary>
        None = 0,

        /// <summary>
        /// The state does not exist
        /// </summary>
        NotExistingState = 1,

        /// <summary>
        /// The state is inactive
        /// </summary>
        InactiveState = 2
    }
}
