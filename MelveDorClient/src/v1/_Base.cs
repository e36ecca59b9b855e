using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using MelveDor.Api.Constants;

namespace MelveDor.Client.v1
{
    /// <summary>
    /// Base of every endpoint class: builds the request from a route with {name} placeholders,
    /// sends the partner key always and the account key once one is set, reads and writes JSON
    /// through Newtonsoft, and turns a failed call into an ApiException.
    /// </summary>
    public abstract class _Base
    {
        private const string PARTNER_KEY_HEADER = "x-melvedor-partnerkey";
        private const string ACCOUNT_KEY_HEADER = "x-melvedor-apikey";
        private const string FEATURE_FLAGS_HEADER = "x-melvedor-featureflags";
        private const int TIMEOUT_SECONDS = 30;

        private readonly string _baseUrl;
        private readonly string _partnerKey;
        private string _apiKey;

        protected _Base(string baseUrl, string partnerKey)
        {
            if (string.IsNullOrEmpty(partnerKey))
                throw new PartnerApiKeyNotSetException();

            _baseUrl = baseUrl;
            _partnerKey = partnerKey;
        }

        /// <summary>
        /// The feature flags the server sent with the last response; empty when it sent none.
        /// </summary>
        public string[] FeatureFlags { get; private set; } = new string[] { };

        /// <summary>
        /// Every later call is made for this account; null or empty makes them anonymous again.
        /// </summary>
        public void SetAccount(string apiKey)
        {
            _apiKey = apiKey;
        }

        protected async Task<T> GetOneAsync<T>(string route, IDictionary<string, string> segments = null, IDictionary<string, object> parameters = null)
        {
            return await SendAsync(route, segments, parameters, r => r.GetAsync(), r => r.GetJsonAsync<T>());
        }

        protected async Task<ListResults<T>> GetListAsync<T>(string route, IDictionary<string, string> segments = null, IDictionary<string, object> parameters = null)
        {
            return await GetOneAsync<ListResults<T>>(route, segments, parameters);
        }

        /// <summary>
        /// For routes that answer a plain JSON array rather than a page of results.
        /// </summary>
        protected async Task<IList<T>> GetAsync<T>(string route, IDictionary<string, string> segments = null, IDictionary<string, object> parameters = null)
        {
            return await GetOneAsync<List<T>>(route, segments, parameters);
        }

        protected async Task<T> PostAsync<T>(string route, object body, IDictionary<string, string> segments = null, IDictionary<string, object> parameters = null)
        {
            return await SendAsync(route, segments, parameters, r => r.PostJsonAsync(body), r => r.GetJsonAsync<T>());
        }

        protected async Task PostAsync(string route, object body, IDictionary<string, string> segments = null)
        {
            await SendAsync(route, segments, null, r => r.PostJsonAsync(body), r => Task.FromResult(true));
        }

        protected async Task<T> PutAsync<T>(string route, object body, IDictionary<string, string> segments = null)
        {
            return await SendAsync(route, segments, null, r => r.PutJsonAsync(body), r => r.GetJsonAsync<T>());
        }

        protected async Task PutAsync(string route, object body, IDictionary<string, string> segments = null)
        {
            await SendAsync(route, segments, null, r => r.PutJsonAsync(body), r => Task.FromResult(true));
        }

        protected async Task DeleteAsync(string route, IDictionary<string, string> segments = null)
        {
            await SendAsync(route, segments, null, r => r.DeleteAsync(), r => Task.FromResult(true));
        }

        /// <summary>
        /// Sends the stream as a multipart form with one part named "file".
        /// </summary>
        protected async Task PostFileAsync(string route, Stream stream, string filename, string mimeType, IDictionary<string, string> segments = null)
        {
            await SendAsync(route, segments, null, r => r.PostMultipartAsync(mp => mp.AddFile("file", stream, filename, mimeType)), r => Task.FromResult(true));
        }

        protected async Task<byte[]> DownloadFileAsync(string route, IDictionary<string, string> segments = null, IDictionary<string, object> parameters = null)
        {
            return await SendAsync(route, segments, parameters, r => r.GetAsync(), r => r.GetBytesAsync());
        }

        /// <summary>
        /// Adds the value only when it is not null.
        /// </summary>
        protected void AddOptional(IDictionary<string, object> parameters, string key, object value)
        {
            if (value != null)
                parameters[key] = value;
        }

        protected void AddPaging(IDictionary<string, object> parameters, int page, int perPage)
        {
            parameters["page"] = page;
            parameters["per_page"] = perPage;
        }

        protected void AddSorting(IDictionary<string, object> parameters, string sort)
        {
            AddOptional(parameters, "sort", sort);
        }

        private async Task<T> SendAsync<T>(string route, IDictionary<string, string> segments, IDictionary<string, object> parameters,
            Func<IFlurlRequest, Task<IFlurlResponse>> send, Func<IFlurlResponse, Task<T>> read)
        {
            // Placeholders are filled before the route is joined to the base URL, because Flurl
            // encodes braces; a route that was already joined carries them as %7B and %7D.
            if (segments != null)
            {
                foreach (var segment in segments)
                {
                    var value = Uri.EscapeDataString(segment.Value ?? "");
                    route = route.Replace("{" + segment.Key + "}", value).Replace("%7B" + segment.Key + "%7D", value);
                }
            }

            var url = _baseUrl.AppendPathSegment(route);
            if (parameters != null)
                url.SetQueryParams(parameters);

            var request = url.WithTimeout(TIMEOUT_SECONDS).WithHeader(PARTNER_KEY_HEADER, _partnerKey);
            if (!string.IsNullOrEmpty(_apiKey))
                request = request.WithHeader(ACCOUNT_KEY_HEADER, _apiKey);

            try
            {
                var response = await send(request);
                FeatureFlags = response.Headers.TryGetFirst(FEATURE_FLAGS_HEADER, out var flags)
                    ? flags.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim()).ToArray()
                    : new string[] { };
                return await read(response);
            }
            catch (FlurlHttpException ex)
            {
                var error = await ReadErrorAsync(ex);
                throw new ApiException(error.Message) { Error = error, ApiUri = url.ToString() };
            }
        }

        private static async Task<ApiError> ReadErrorAsync(FlurlHttpException ex)
        {
            if (ex is FlurlHttpTimeoutException)
                return new ApiError { ErrorNumber = ErrorCodes.General.APIERROR_TIMEOUT, Message = ex.Message };
            if (ex.StatusCode == null)
                return new ApiError { ErrorNumber = ErrorCodes.General.APIERROR_UNKNOWN, Message = ex.Message };

            ApiError error = null;
            try
            {
                error = await ex.GetResponseJsonAsync<ApiError>();
            }
            catch (Exception)
            {
                // A body that is not an error document leaves the defaults below.
            }
            error = error ?? new ApiError();
            error.HttpStatus = (HttpStatusCode)ex.StatusCode.Value;
            error.Errors = error.Errors ?? new List<FieldError>();
            if (error.ErrorNumber == 0)
            {
                error.ErrorNumber = error.HttpStatus == HttpStatusCode.Unauthorized ? ErrorCodes.General.UNAUTHORIZED
                    : error.HttpStatus == HttpStatusCode.NotFound ? ErrorCodes.General.NOTFOUND
                    : ErrorCodes.General.APIERROR_UNKNOWN;
            }
            error.Message = error.Message ?? ex.Message;
            return error;
        }
    }
}
