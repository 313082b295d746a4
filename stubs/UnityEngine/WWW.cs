// Stand-in for Unity's engine: WWW downloads (real HTTP on a background task) and their forms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;

        public string text { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }
        public bool isDone => task.IsCompleted;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form) => task = Task.Run(() => Load(url, form));

        async Task Load(string url, WWWForm form)
        {
            try
            {
                using (HttpResponseMessage r = form == null ? await http.GetAsync(url, cancel.Token)
                    : await http.PostAsync(url, new FormUrlEncodedContent(form.fields), cancel.Token))
                {
                    text = Encoding.UTF8.GetString(await r.Content.ReadAsByteArrayAsync()).TrimStart('\uFEFF');
                    // Holds only the HTTP headers; Unity's WWW also gives the status line under
                    // the STATUS key.
                    responseHeaders = r.Headers.Concat(r.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
                    error = r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                text = "";
            }
        }

        public void Dispose() => cancel.Cancel();
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));

        public void AddField(string name, int value) => AddField(name, value.ToString());
    }
}
