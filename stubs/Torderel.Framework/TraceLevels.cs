// Stand-in for the maker's application framework: the trace levels as values of the tracer
// (Torderel.Framework.Diagnostics).
namespace Torderel.Framework.Diagnostics
{
    public static partial class Tracer
    {
        public static readonly Level Info = Level.Info;

        public static class Categories
        {
            public static readonly Level Info = Level.Info;
        }
    }
}
