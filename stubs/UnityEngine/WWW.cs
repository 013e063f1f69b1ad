// Stand-in for the Unity engine: WWW, a real HTTP request (GET, or POST with a WWWForm) run on a
// background task while the player loop keeps stepping; a coroutine may yield it. The setting
// WWW_HOST (e.g. http://127.0.0.1:8080), when set, replaces the scheme, host and port of every
// request, keeping its path and query.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // Requests started and not yet finished; the player loop may wait for them so that virtual
        // time does not run ahead of real I/O.
        static int inFlight;
        public static bool anyInFlight => Volatile.Read(ref inFlight) > 0;

        volatile bool done;
        byte[] data;
        string err;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            if (!string.IsNullOrEmpty(host))
                url = host.TrimEnd('/') + new Uri(url).PathAndQuery;
            Interlocked.Increment(ref inFlight);
            Task.Run(() => Send(url, form));
        }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage r = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                data = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                err = e.GetBaseException().Message;
            }
            done = true;
            Interlocked.Decrement(ref inFlight);
        }

        public bool isDone => done;
        public string error => done ? err : null;
        public string text => done && data != null ? Encoding.UTF8.GetString(data) : "";
        public override bool keepWaiting => !done;
    }
}
