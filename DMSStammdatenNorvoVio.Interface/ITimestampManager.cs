/*
 * A contract to store and read a DateTime under a pair of category and key texts.
 */
using System;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface ITimestampManager
    {
        void SaveTimestamp(string kategorie, string key, DateTime timestamp);
        DateTime GetTimestamp(string kategorie, string key);
    }
}
