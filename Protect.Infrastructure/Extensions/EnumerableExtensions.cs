/*
 * List helper that removes matching items in place and hands back the removed items.
 */
using System;
using System.Collections.Generic;

namespace Protect.Infrastructure.Extensions
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> RemoveWhere<T>(
            this List<T> values, Func<T, bool> predicate)
        {
            var removedValues = new List<T>();
            // Walking from the end lets RemoveAt shift only items already visited. For example,
            // [1,2,3,4] with an even test leaves [1,3] and returns [4,2], in reverse order.
            for (var i = values.Count - 1; i >= 0; i--)
            {
                if (!predicate(values[i]))
                    continue;
                removedValues.Add(values[i]);
                values.RemoveAt(i);
            }
            // The result is built eagerly, so the list is changed even if the return value is
            // never enumerated.
            return removedValues;
        }
    }
}
