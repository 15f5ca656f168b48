namespace DMSStammdatenNorvoVio.Interface
{
    using System;

    /// <summary>
    /// Provides access to the namespace.
    /// </summary>
    sealed class Namespace
    {
        /// <summary>
        /// Is <see cref="Namespace"/> Tracing category, defines as root namespace.
        /// </summary>
        public static String TraceCategory = typeof(Namespace).Namespace;
    }
}
