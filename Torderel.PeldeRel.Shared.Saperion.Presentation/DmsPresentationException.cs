/*
 * Thrown by the Saperion presentation services when a mask, its document, a service or the stored
 * credentials are missing, or when reading the context fails.
 */
using System;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation
{
    public class DmsPresentationException : Exception
    {
        public DmsPresentationException(string message) : base(message)
        {
        }

        public DmsPresentationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
