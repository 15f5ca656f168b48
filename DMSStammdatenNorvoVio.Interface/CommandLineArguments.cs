/*
 * A process-wide static string array that stays null until some caller assigns it.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public static class CommandLineArguments
    {
        public static string[] Arguments { get; set; }



    }
}
