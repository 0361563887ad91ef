/*
 * Dictionary helpers: a lookup that returns default for a null or absent key, and an add that
 * overwrites an existing key instead of throwing.
 */
using System.Collections.Generic;

namespace Protect.Infrastructure.Extensions
{
    public static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            // Returning early keeps null from reaching TryGetValue, which Dictionary rejects with
            // ArgumentNullException.
            if(key == null)
            {
                return default;
            }
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }

        /// <summary>
        /// Replaces the value for an existing key; otherwise adds it, so a repeated key never
        /// throws a duplicate error.
        /// </summary>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = value;
                return;
            }
            dictionary.Add(key, value);
        }
    }
}
