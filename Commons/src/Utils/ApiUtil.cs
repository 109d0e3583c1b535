/*
 * Sends HTTP requests through clients created by an IHttpClientFactory and returns the response
 * body decoded as UTF-8 text. KNDApi picks GET, POST, PUT or DELETE from an HttpMethod, defaulting
 * to GET when none is given. It hands each response to ReadHttpResponseMessageAsync, which decides
 * whether a failed status still yields a body or an exception. Get and Post are separate GET and
 * POST paths that can use a named client, wait 15 seconds instead of 10, and throw on any
 * non-success status. Each call creates, configures and disposes its own client, so no headers
 * carry over between calls.
 */
using g;
using System.Net.Http.Headers;
using System.Text;

namespace Commons.Utils
{
    public class ApiUtil
    {

        public static async Task<string> KNDApi(IHttpClientFactory httpClientFactory, string url, string content = "", HttpMethod httpMethod = null, string accept = "application/json;charset=UTF-8", string contentType = "application/json")
        {
            // A null httpMethod falls back to GET. The content string is only sent on POST and
            // PUT; GET and DELETE send no body even when content is given.
            string method = (httpMethod ?? HttpMethod.Get).Method, jsonContent = content;
            var result = "";
            using (var client = httpClientFactory.CreateClient())
            {
                // The timeout is set before any request. If it elapses, the awaited call throws
                // and nothing in this method catches it, so the exception reaches the caller.
                client.Timeout = TimeSpan.FromSeconds(10);
                client.DefaultRequestHeaders.Add(ce.agf(), accept);
                // The request body is encoded with the encoding named by ce.agm(), while
                // ReadHttpResponseMessageAsync always decodes responses as UTF-8.
                using (StringContent contentHttp = new StringContent(jsonContent, Encoding.GetEncoding(ce.agm()), contentType))
                {
                    // The method name is compared after ToUpper, so "get" and "Get" both match.
                    if (ce.agn().Equals(method.ToUpper()))
                    {
                        using (var response = await client.GetAsync(url))
                        {
                            result = await ReadHttpResponseMessageAsync(response, url);
                        }
                    }
                    else if (ce.ago().Equals(method.ToUpper()))
                    {
                        // Only POST and PUT add this Accept-Encoding value; GET and DELETE are
                        // sent without it.
                        client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue(ce.agp()));

                        using (var response = await client.PostAsync(url, contentHttp))
                        {
                            result = await ReadHttpResponseMessageAsync(response, url);
                        }
                    }
                    else if (ce.agq().Equals(method.ToUpper()))
                    {
                        client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue(ce.agp()));
                        using (var response = await client.PutAsync(url, contentHttp))
                        {
                            result = await ReadHttpResponseMessageAsync(response, url);
                        }
                    }
                    else if (ce.agr().Equals(method.ToUpper()))
                    {
                        using (var response = await client.DeleteAsync(url))
                        {
                            result = await ReadHttpResponseMessageAsync(response, url);
                        }
                    }
                    else
                    {
                        // Any other method, such as PATCH, ends here, and the message includes the
                        // rejected method name.
                        throw new Exception("API访问请求类型错误" + method + "API类型必须是(GET/PUT/POST/DELETE)");
                    }
                    return result;
                }
            }
        }
        /// <summary>
        /// Returns the decoded body for a success status. For a failed status, it returns the body
        /// only when the body contains ce.agi(); otherwise it throws.
        /// </summary>
        private static async Task<string> ReadHttpResponseMessageAsync(HttpResponseMessage response, string url)
        {
            string result = "";
            if (response.IsSuccessStatusCode)
            {
                byte[] buffer = await response.Content.ReadAsByteArrayAsync();
                result = Encoding.UTF8.GetString(buffer);
            }
            else
            {
                try
                {
                    byte[] buffer = await response.Content.ReadAsByteArrayAsync();
                    result = Encoding.UTF8.GetString(buffer);
                    // Example: a 400 response whose body contains ce.agi() is returned to the
                    // caller just like a success, with no exception. Any other failed body is
                    // thrown here and caught just below.
                    if (!result.Contains(ce.agi()))
                    {
                        throw new Exception(result);
                    }
                }
                catch (Exception ex)
                {
                    // The outer exception carries the URL and status code. The inner one carries
                    // the full response text plus the caught message, which is either the error
                    // body thrown above or the error raised while reading the content.
                    throw new Exception($"{ce.agh()}{url}{ce.agj()}{response.StatusCode}", new Exception($"{ce.agh()}{url}{ce.agk()}{response.ToString()}{ce.agl()}{ex.Message}"));
                }
            }

            return result;
        }
        /// <summary>
        /// 调用API-GET请求
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <returns></returns>
        public static async Task<string> Get(IHttpClientFactory httpClientFactory, string url, string clientName = "")
        {
            string result = "";
            // A null or empty clientName uses the factory's default client; any other value
            // selects that named client configuration.
            using (var client = !string.IsNullOrEmpty(clientName) ? httpClientFactory.CreateClient(clientName) : httpClientFactory.CreateClient())
            {
                client.Timeout = TimeSpan.FromSeconds(15);
                // The header value here is fixed by ce.agg(), whereas KNDApi takes it from its
                // accept parameter.
                client.DefaultRequestHeaders.Add(ce.agf(), ce.agg());
                try
                {
                    using (var response = await client.GetAsync(url))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            byte[] buffer = await response.Content.ReadAsByteArrayAsync();
                            result = Encoding.UTF8.GetString(buffer);
                        }
                        else
                        {
                            // Unlike KNDApi, every non-success status throws here without reading
                            // the body, and the message holds only the URL.
                            throw new Exception(ce.agh() + url);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This catch also receives timeouts and network errors, so callers always get
                    // a plain Exception that keeps only the original message.
                    throw new Exception(ex.Message);
                }
                return result;
            }
        }

        /// <summary>
        /// 调用API-POST请求(异步请求)
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <returns></returns>
        public static async Task<string> Post(IHttpClientFactory httpClientFactory, string url, string jsonContent, string clientName = "")
        {
            string result = "";
            using (var client = !string.IsNullOrEmpty(clientName) ? httpClientFactory.CreateClient(clientName) : httpClientFactory.CreateClient())
            {
                client.Timeout = TimeSpan.FromSeconds(15);
                client.DefaultRequestHeaders.Add(ce.agf(), ce.agg());
                client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue(ce.agp()));
                // The body is always sent as UTF-8 with the media type from ce.agu(). Failures
                // below are handled the same way as in Get: a URL-only message, then the same
                // rewrap.
                using (StringContent httpContent = new StringContent(jsonContent, Encoding.UTF8, ce.agu()))
                {
                    try
                    {
                        using (var response = await client.PostAsync(url, httpContent))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                byte[] buffer = await response.Content.ReadAsByteArrayAsync();
                                result = Encoding.UTF8.GetString(buffer);
                            }
                            else
                            {
                                throw new Exception(ce.agh() + url);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                    return result;
                }
            }
        }
    }
}
