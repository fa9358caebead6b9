// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest, UnityWebRequestAsyncOperation,
// DownloadHandler and DownloadHandlerBuffer. Real HTTP; the operation completes at the end of the frame
// in which it was sent.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly HttpTransfer transfer = new HttpTransfer();
        bool sent;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
            r.transfer.body = formData.data;
            foreach (var h in formData.headers) r.transfer.headers[h.Key] = h.Value;
            return r;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get { return transfer.done; } }
        public long responseCode { get { return transfer.responseCode; } }
        public string error { get { return transfer.error; } }
        public bool isNetworkError { get { return transfer.done && transfer.networkError; } }
        public bool isHttpError { get { return transfer.done && !transfer.networkError && transfer.responseCode >= 400; } }

        public Result result
        {
            get
            {
                if (!transfer.done) return Result.InProgress;
                if (transfer.networkError) return Result.ConnectionError;
                return transfer.responseCode >= 400 ? Result.ProtocolError : Result.Success;
            }
        }

        public void SetRequestHeader(string name, string value) { transfer.headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            sent = true;
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation(this);
            transfer.url = url;
            transfer.method = method;
            transfer.timeoutSeconds = timeout;
            transfer.Start(() =>
            {
                downloadHandler?.Receive(transfer.data);
                op.Complete();
            });
            return op;
        }

        public void Dispose() { transfer.Abort(); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] received = new byte[0];
        internal void Receive(byte[] data) { received = data ?? new byte[0]; }
        public byte[] data { get { return received; } }
        public string text { get { return Encoding.UTF8.GetString(received); } }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
