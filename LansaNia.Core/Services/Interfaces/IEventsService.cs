/*
 * Declares the asynchronous queries for events, single event details, combos, leagues, league
 * events, prediction analytics and paged news. Each one answers with a RestResponse whose Result
 * is a list, a single model or a page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LansaNia.Core.Models.Base;
using LansaNia.Core.Models.Combos;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Models.Leagues;
using LansaNia.Core.Models.News;

namespace LansaNia.Core.Services.Interfaces
{
    public interface IEventsService
    {
        Task<RestResponse<List<EventList>>> GetEventsAsync(int sportId, DateTime date);
        Task<RestResponse<EventItemModel>> GetEventByIdAsync(int eventId);
        /// <summary>
        /// The date may be null, and the ComboType value is either Sure or Risk.
        /// </summary>
        Task<RestResponse<List<ComboList>>> GetCombosAsync(DateTime? date, ComboType comboType);

        Task<RestResponse<List<LeagueList>>> GetLeagueAsync();

        Task<RestResponse<List<LeagueEvents>>> GetLeagueEventsAsync(int competitionId);

        Task<RestResponse<List<EventAnalytic>>> GetEventAnalyticAsync();

        /// <summary>
        /// Takes a page number and returns one PagedResult of news items with its paging counts.
        /// </summary>
        Task<RestResponse<PagedResult<NewsListResponse>>> GetNewsAsync(int pageNumber);
    }
}
