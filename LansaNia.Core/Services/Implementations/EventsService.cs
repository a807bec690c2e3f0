/*
 * Builds request URLs on RestConstants.BASE_URL_ENVIRONMENT and uses HTTP GET through the injected
 * IRestClient to fetch events, combos, competitions, analytics, a single event and paged news.
 * Each method awaits MakeApiCall for its own path and returns that RestResponse. Any exception
 * thrown along the way is caught and turned into a RestResponse with Success false, the
 * REQUEST_FAILURE message and a null result. The view models below therefore check Success instead
 * of catching, and copy Result into observable collections only when it is true.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using LansaNia.Core.Constants;
using LansaNia.Core.Models.Base;
using LansaNia.Core.Models.Combos;
using LansaNia.Core.Models.Events;
using LansaNia.Core.Models.Leagues;
using LansaNia.Core.Models.News;
using LansaNia.Core.Rest.Interfaces;
using LansaNia.Core.Services.Interfaces;

namespace LansaNia.Core.Services.Implementations
{
    public class EventsService : IEventsService
    {
        private readonly IRestClient _restClient;

        public EventsService(IRestClient restClient)
        {
            _restClient = restClient;
        }

        public async Task<RestResponse<List<EventList>>> GetEventsAsync(int sportId, DateTime date)
        {
            try
            {
                // The date is written as yyyy-MM-dd and its time part is dropped, so any time on
                // the same calendar day gives the same query. sportId is written as a plain
                // integer, for example sportId=1.
                var endPoint = $"{RestConstants.BASE_URL_ENVIRONMENT}/v2/event?sportId={sportId}&date={date.ToString("yyyy-MM-dd")}";
                var response = await _restClient.MakeApiCall<List<EventList>>(endPoint, HttpMethod.Get);
                // Each returned list is stamped with the date passed in, overwriting whatever Date
                // the deserialised object held. If Result is null the foreach throws
                // NullReferenceException, and the catch below turns that into a failure response.
                foreach (var eventList in response.Result)
                {
                    eventList.Date = date;
                }
                return response;
            }
            catch (Exception ex)
            {
                return new RestResponse<List<EventList>>(false, RestConstants.REQUEST_FAILURE, null);
            }
        }

        public async Task<RestResponse<List<ComboList>>> GetCombosAsync(DateTime? date, ComboType comboType)
        {
            try
            {
                // A null date makes the conditional operator yield null, which interpolates as
                // nothing, so the query becomes date=&comboType=Sure for ComboType.Sure. A
                // non-null date is first converted to local time, which can move it to a different
                // calendar day before formatting. comboType is written by its enum member name.
                var endPoint =
                    $"{RestConstants.BASE_URL_ENVIRONMENT}/combo?date={date?.ToLocalTime().ToString("yyyy-MM-dd")}&comboType={comboType}";
                return await _restClient.MakeApiCall<List<ComboList>>(endPoint, HttpMethod.Get);
            }
            catch (Exception ex)
            {
                return new RestResponse<List<ComboList>>(false, RestConstants.REQUEST_FAILURE, null);
            }
        }

        public async Task<RestResponse<List<LeagueList>>> GetLeagueAsync()
        {
            try
            {
                var endPoint = $"{RestConstants.BASE_URL_ENVIRONMENT}/competition";
                return await _restClient.MakeApiCall<List<LeagueList>>(endPoint, HttpMethod.Get);
            }
            catch (Exception exc)
            {
                return new RestResponse<List<LeagueList>>(false, RestConstants.REQUEST_FAILURE, null);
            }
        }

        public async Task<RestResponse<List<EventAnalytic>>> GetEventAnalyticAsync()
        {
            try
            {
                var endPoint = $"{RestConstants.BASE_URL_ENVIRONMENT}/v2/event/analytic";
                return await _restClient.MakeApiCall<List<EventAnalytic>>(endPoint, HttpMethod.Get);
            }
            catch (Exception exc)
            {
                return new RestResponse<List<EventAnalytic>>(false, RestConstants.REQUEST_FAILURE, null);
            }
        }

        public async Task<RestResponse<List<LeagueEvents>>> GetLeagueEventsAsync(int competitionId)
        {
            try
            {
                // competitionId goes into the path rather than the query string, so 42 gives
                // /v2/event/get/42.
                var endPoint = $"{RestConstants.BASE_URL_ENVIRONMENT}/v2/event/get/{competitionId}";
                return await _restClient.MakeApiCall<List<LeagueEvents>>(endPoint, HttpMethod.Get);
            }
            catch (Exception ex)
            {
                return new RestResponse<List<LeagueEvents>>(false, RestConstants.REQUEST_FAILURE, null);
            }
        }

        public async Task<RestResponse<EventItemModel>> GetEventByIdAsync(int eventId)
        {
            try
            {
                var endPoint = $"{RestConstants.BASE_URL_ENVIRONMENT}/v2/event/{eventId}";
                return await _restClient.MakeApiCall<EventItemModel>(endPoint, HttpMethod.Get);
            }
            catch (Exception exc)
            {
                return new RestResponse<EventItemModel>(false, RestConstants.REQUEST_FAILURE, null);
            }
        }

        public async Task<RestResponse<PagedResult<NewsListResponse>>> GetNewsAsync(int pageNumber)
        {
            try
            {
                // pageNumber is passed through unchecked, and the PagedResult is whatever comes
                // back for that page.
                var endPoint = $"{RestConstants.BASE_URL_ENVIRONMENT}/news?page={pageNumber}";
                return await _restClient.MakeApiCall<PagedResult<NewsListResponse>>(endPoint, HttpMethod.Get);
            }
            catch (Exception exc)
            {
                return new RestResponse<PagedResult<NewsListResponse>>(false, RestConstants.REQUEST_FAILURE, null);
            }
        }
    }
}
