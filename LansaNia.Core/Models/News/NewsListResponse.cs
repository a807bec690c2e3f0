/*
 * Models one news item with its text, links and an optional publish date, which is formatted for
 * display.
 */
using System;

namespace LansaNia.Core.Models.News
{
    public class NewsListResponse
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageLink { get; set; }

        public string Link { get; set; }

        public DateTime? PublishedDate { get; set; }

        public string GUID { get; set; }

        public string PublishedDateStr
        {
            get
            {
                // Formats the date as stored, without converting to local time. A null date gives
                // an empty string.
                return PublishedDate?.ToString("dd MMM yyyy, HH:mm") ?? string.Empty;
            }
        }
    }
}
