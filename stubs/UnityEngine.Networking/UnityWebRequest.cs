// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a GET is answered in process by the server stand-in
// (SocketIO.GameServer.AnswerGet) on the next frame; a URL no one answers is a network error.
using SocketIO;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public override bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : System.IDisposable
    {
        public string url { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        // Holds no native buffers here; the real request frees them on Dispose.
        public void Dispose() { }

        // A reply of null is an HTTP 404.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            PluginLoop.After(1, () =>
            {
                try
                {
                    if (!GameServer.TryGet(url, out string body)) { isNetworkError = true; error = "Cannot connect to destination host"; }
                    else if (body == null) { isHttpError = true; responseCode = 404; error = "HTTP/1.1 404 Not Found"; }
                    else { responseCode = 200; downloadHandler.text = body; }
                }
                finally { isDone = true; }
            });
            return new UnityWebRequestAsyncOperation(this);
        }
    }
}
