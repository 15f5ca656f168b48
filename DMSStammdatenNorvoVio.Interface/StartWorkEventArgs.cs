/*
 * Event data carrying one untyped argument that is fixed at construction and read-only afterwards.
 * Receivers must cast it themselves.
 */
using System;

namespace DMSStammdatenNorvoVio.Interface
{
    public class StartWorkEventArgs : EventArgs
    {
        private readonly object argument;

        public StartWorkEventArgs(object argument)
        {
            this.argument = argument;
        }

        public object Argument
        {
            get { return this.argument; }
        }
    }
}
