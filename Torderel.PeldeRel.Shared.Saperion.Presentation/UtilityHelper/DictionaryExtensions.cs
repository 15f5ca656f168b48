/*
 * Adds the pair only when the key is neither its type's default, such as null or 0, nor already
 * present; otherwise nothing happens and the existing value stays.
 */
using System.Collections.Generic;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation.UtilityHelper
{
    public static class DictionaryExtensions
    {
        public static void SafeAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (Equals(key, default(TKey)))
            {
                return;
            }

            if (dictionary.ContainsKey(key))
            {
                return;
            }

            dictionary.Add(key, value);
        }
    }
}
