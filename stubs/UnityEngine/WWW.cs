// Stand-in for the Unity 3.5 engine (UnityEngine): WWW, a real HTTP GET done at construction (through UNITY_WWW_PROXY when set).
using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW
    {
        public string text { get; private set; } = "";
        public string error { get; private set; }

        /// <summary>
        /// In this stub the whole request runs inside the constructor, so text and error are set on
        /// return; Unity's WWW returns at once and downloads in the background.
        /// </summary>
        public WWW(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("UNITY_WWW_PROXY");
            var handler = new HttpClientHandler();
            if (!string.IsNullOrEmpty(proxy)) { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }
            else handler.UseProxy = false;
            try
            {
                using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
                using HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url));
                using (var reader = new StreamReader(response.Content.ReadAsStream()))
                    text = reader.ReadToEnd();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
