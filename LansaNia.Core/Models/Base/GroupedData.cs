/*
 * Pairs a key of any type with the sequence of items grouped under that key.
 */
using System.Collections.Generic;

namespace LansaNia.Core.Models.Base
{
    public class GroupedData<TKey, TItem>
    {
        public TKey Id { get; set; }

        public IEnumerable<TItem> Events { get; set; }
    }
}
