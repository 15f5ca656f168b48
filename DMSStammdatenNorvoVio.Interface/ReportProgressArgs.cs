/*
 * A plain carrier for one progress update: main and sub status texts with their current step
 * numbers, without any validation.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public sealed class ReportProgressArgs
    {
        public string StatusText { get; set; }
        public int CurrentStep { get; set; }
        public string SubStatusText { get; set; }
        public int SubCurrentStep { get; set; }
    }
}
