/*
 * Posts an object's public properties as JSON to a URL and returns the response body, blocking the
 * caller until the request finishes or the timeout expires.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace dordeDex.Utils
{
    public class HttpHelper
    {
        /// <summary>
        /// 以POST方式将data的公共属性作为JSON发送到url，返回响应内容
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="data">发送的对象</param>
        /// <param name="timeout">超时(毫秒)</param>
        /// <returns></returns>
        public static string GetHttpResponse(string url, object data, int timeout)
        {
            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromMilliseconds(timeout);
                // Serializing with the runtime type writes the properties of the actual object
                // even though the parameter is typed object, and a null data throws at GetType.
                string json = JsonSerializer.Serialize(data, data.GetType());
                StringContent content = new StringContent(json, Encoding.UTF8, "application/json");
                // GetAwaiter().GetResult() rethrows the task's own exception rather than an
                // AggregateException, so a timeout surfaces as TaskCanceledException.
                HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult();
                // Any non-success status throws HttpRequestException here, so the caller never
                // gets an error body back as a normal result.
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
