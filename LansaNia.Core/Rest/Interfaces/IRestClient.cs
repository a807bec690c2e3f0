/*
 * Declares the single HTTP call that returns its result wrapped in RestResponse. commonResponse
 * chooses whether the body is read as an envelope or as the bare result.
 */
using System.Net.Http;
using System.Threading.Tasks;
using LansaNia.Core.Models.Base;

namespace LansaNia.Core.Rest.Interfaces
{
    public interface IRestClient
    {
        Task<RestResponse<TResult>> MakeApiCall<TResult>(string url, HttpMethod method, object data = null, bool commonResponse = true) where TResult : class;
    }
}
