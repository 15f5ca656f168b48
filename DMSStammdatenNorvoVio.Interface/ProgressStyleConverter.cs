/*
 * Maps a text to the ProgressStyle member whose name matches it exactly and case-sensitively. A
 * null or unknown text gives ProgressStyle.None.
 */
using System;

namespace DMSStammdatenNorvoVio.Interface
{
    public sealed class ProgressStyleConverter
    {
        private ProgressStyleConverter()
        {
        }

        public static ProgressStyle Convert(string progressStyle)
        {
            foreach (object currentObject in Enum.GetValues(typeof(ProgressStyle)))
            {
                if (currentObject.ToString() == progressStyle)
                {
                    return (ProgressStyle)currentObject;
                }
            }
            return ProgressStyle.None;
        }
    }
}
