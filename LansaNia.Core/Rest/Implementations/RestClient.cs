/*
 * Sends one HTTP request per call and wraps the outcome in a RestResponse. Non-GET requests carry
 * the data serialized as a JSON body. The response body is read either as a bare TResult or as a
 * RestResponse envelope, depending on commonResponse. Success is taken from the HTTP status, not
 * from the body. Exceptions are logged and rethrown, so callers must handle them.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Logging;
using LansaNia.Core.Constants;
using LansaNia.Core.Models.Base;
using LansaNia.Core.Rest.Interfaces;

namespace LansaNia.Core.Rest.Implementations
{
    public class RestClient : IRestClient
    {
        private readonly IMvxJsonConverter _jsonConverter;
        private readonly IMvxLog _mvxLog;

        public RestClient(IMvxJsonConverter jsonConverter, IMvxLog mvxLog)
        {
            _jsonConverter = jsonConverter;
            _mvxLog = mvxLog;
        }

        /// <summary>
        /// commonResponse true expects a RestResponse envelope in the body, and false expects the
        /// bare result. Either way, only status 200 yields Success true.
        /// </summary>
        public async Task<RestResponse<TResult>> MakeApiCall<TResult>(string url, HttpMethod method, object data = null, bool commonResponse = true) where TResult : class
        {
            // A new HttpClient is created for each call and disposed when the call ends.
            using (var httpClient = new HttpClient())
            {
                // Sets the process-wide allowed protocols on every call, which affects all other
                // connections in the process as well.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                using (var request = new HttpRequestMessage())
                {
                    request.RequestUri = new Uri(url);
                    request.Method = method;

                    // Every method other than GET gets a JSON body, even when data is null, in
                    // which case the serializer's output for null is sent.
                    if (method != HttpMethod.Get)
                    {
                        var json = _jsonConverter.SerializeObject(data);
                        request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                    }

                    // This placeholder is replaced by SendAsync's result. It is never read if
                    // sending throws.
                    var response = new HttpResponseMessage();

                    try
                    {
                        response = await httpClient.SendAsync(request).ConfigureAwait(false);
                        var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        if (!commonResponse)
                        {
                            // In bare mode, any status other than 200 skips deserialization and
                            // falls through to the generic failure result below.
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                var successResult = _jsonConverter.DeserializeObject<TResult>(content);
                                return new RestResponse<TResult>(true, RestConstants.REQUEST_SUCCESSFUL, successResult);
                            }
                        }
                        else
                        {
                            // The envelope is deserialized before the status check, so on an error
                            // status the server's message and result still reach the caller. A
                            // body that cannot be deserialized, or a null envelope, throws and is
                            // logged below.
                            var result = _jsonConverter.DeserializeObject<RestResponse<TResult>>(content);

                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                return new RestResponse<TResult>(true, result.Message, result.Result);
                            }

                            // The envelope's own success value is ignored, and any status other
                            // than 200 reports false.
                            return new RestResponse<TResult>(false, result.Message, result.Result);
                        }
                    }
                    catch (Exception e)
                    {
                        // Network, serialization and null-envelope errors alike are logged and
                        // then rethrown unchanged.
                        _mvxLog.ErrorException("Api Call failed:", e);
                        throw;
                    }

                    // Reached only in bare mode with a status other than 200. It carries the fixed
                    // failure message and no result.
                    return new RestResponse<TResult>(false, RestConstants.REQUEST_FAILURE);
                }
            }
        }
    }
}
