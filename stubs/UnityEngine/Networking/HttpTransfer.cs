// Stand-in for the Unity engine: the transport under WWW (Unity has no such type).
// Each request is real HTTP through one shared HttpClient, started as a task; at the end of the frame
// in which it was sent the frame loop waits for it and completes it, so that callbacks run on the
// frame loop and runs repeat the same way.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpTransfer
    {
        const int DefaultTimeoutSeconds = 30;
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<HttpTransfer> pending = new List<HttpTransfer>();
        static bool hooked;

        internal string url;
        internal string method = "GET";
        internal byte[] body;
        internal readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        internal bool done;
        internal bool networkError;
        internal long responseCode;
        internal string reason;
        internal string error;
        internal byte[] data = new byte[0];

        Task<HttpResponseMessage> task;
        CancellationTokenSource cancel;
        Action finished;

        internal void Start(Action onFinished)
        {
            finished = onFinished;
            if (!hooked) { hooked = true; EngineHost.FrameEnded += CompletePending; }
            // Requests give up after this many seconds, whereas Unity's WWW has no timeout.
            cancel = new CancellationTokenSource(TimeSpan.FromSeconds(DefaultTimeoutSeconds));
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), Settings.MapUrl(url));
                if (body != null) request.Content = new ByteArrayContent(body);
                foreach (KeyValuePair<string, string> h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                task = Send(request, cancel.Token);
            }
            catch (Exception e) { task = Task.FromException<HttpResponseMessage>(e); }
            pending.Add(this);
        }

        static async Task<HttpResponseMessage> Send(HttpRequestMessage request, CancellationToken token)
        {
            HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait(false);
            await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            return response;
        }

        internal void Abort()
        {
            if (done) return;
            cancel?.Cancel();
            pending.Remove(this);
            done = true;
            networkError = true;
            error = "Request aborted";
        }

        static void CompletePending()
        {
            foreach (HttpTransfer t in pending.ToArray())
            {
                pending.Remove(t);
                t.Finish();
            }
        }

        void Finish()
        {
            try
            {
                HttpResponseMessage response = task.GetAwaiter().GetResult();
                responseCode = (long)response.StatusCode;
                reason = response.ReasonPhrase;
                data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (responseCode >= 400) error = responseCode + " " + reason;
                response.Dispose();
            }
            catch (OperationCanceledException) { networkError = true; error = "Request timeout"; }
            catch (Exception e)
            {
                networkError = true;
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                error = inner.Message;
            }
            cancel.Dispose();
            done = true;
            try { finished?.Invoke(); }
            catch (Exception e) { EngineHost.Report(e); }
        }
    }
}
