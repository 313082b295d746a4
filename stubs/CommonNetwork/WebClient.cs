// Stand-in for the maker's CommonNetwork library: a blocking HTTP GET with request headers, over .NET's HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;

namespace CommonNetwork.Http
{
    public class WebClient : IDisposable
    {
        public class RequestData
        {
            public Dictionary<string, string> Params = new Dictionary<string, string>();
            public RemoteCertificateValidationCallback OnRemoteCertificateValidation;
        }

        public class ResponseData
        {
            public string Status;
            public Dictionary<string, string> Params = new Dictionary<string, string>();
        }

        readonly Uri uri;
        HttpClient client;
        HttpResponseMessage reply;

        public RequestData Request { get; } = new RequestData();
        public ResponseData Response { get; } = new ResponseData();

        public WebClient(Uri uri)
        {
            this.uri = uri;
        }

        public Stream Connect()
        {
            HttpClientHandler handler = new HttpClientHandler();
            handler.ServerCertificateCustomValidationCallback = (msg, cert, chain, errors) => Request.OnRemoteCertificateValidation(this, cert, chain, errors);
            client = new HttpClient(handler);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
            foreach (KeyValuePair<string, string> kv in Request.Params)
                request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
            reply = client.Send(request, HttpCompletionOption.ResponseHeadersRead);
            Response.Status = "HTTP/" + reply.Version + " " + (int)reply.StatusCode + " " + reply.ReasonPhrase;
            foreach (KeyValuePair<string, IEnumerable<string>> h in reply.Headers.Concat(reply.Content.Headers))
                Response.Params[h.Key] = string.Join(", ", h.Value);
            return reply.Content.ReadAsStream();
        }

        public void Dispose()
        {
            if (reply != null)
                reply.Dispose();
            if (client != null)
                client.Dispose();
        }
    }
}
