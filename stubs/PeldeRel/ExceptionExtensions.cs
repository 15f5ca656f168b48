// Stand-in for the PeldeRel exception helper: tells the exceptions that no component may catch and wrap.
// It sits in the namespace Torderel.PeldeRel, which encloses both its callers (004 and the DocTray plug-in 009).
using System;
using System.Threading;

namespace Torderel.PeldeRel
{
    public static class ExceptionExtensions
    {
        /// <summary>True for the exceptions after which the process can't go on safely.</summary>
        public static bool IsSystemException(this Exception exception)
        {
            return exception is OutOfMemoryException || exception is StackOverflowException || exception is ThreadAbortException
                || exception is AccessViolationException || exception is AppDomainUnloadedException || exception is BadImageFormatException
                || exception is InvalidProgramException;
        }
    }
}
