/*
 * Holds one page of reference-type items together with the page number, page size, page count and
 * total item count that describe it.
 */
using System.Collections.Generic;

namespace LansaNia.Core.Models.Base
{
    public class PagedResult<T> where T : class
    {
        public int PageCount { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public int TotalItemCount { get; set; }

        public List<T> Items { get; set; }
    }
}
