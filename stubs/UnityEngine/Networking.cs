// Plain stand-in of Unity (UnityEngine): WWW and WWWForm doing real HTTP requests in the background; Profiler figures from the .NET runtime.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
    }

    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };
        readonly Task<string> request;
        public string url { get; }
        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = Task.Run(async () =>
            {
                HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                string body = await r.Content.ReadAsStringAsync();
                if (!r.IsSuccessStatusCode) throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
                return body;
            });
        }
        public bool isDone => request.IsCompleted;
        public string text => request.IsCompletedSuccessfully ? request.Result : string.Empty;
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Does nothing here, so a request still running is not aborted as it is by Unity's
        /// Dispose.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Only textures get a size, at four bytes per pixel (256 by 128 gives 131072), and other
        /// objects give 0, whereas Unity measures any object.
        /// </summary>
        public static long GetRuntimeMemorySizeLong(Object o) => o is Texture t ? (long)t.width * t.height * 4 : 0L;
        public static long GetTotalAllocatedMemoryLong() => System.GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => System.GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetTotalUnusedReservedMemoryLong() => System.Math.Max(0L, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong());
    }
}

namespace UnityEngine.Networking
{
    // the namespace is imported by the game (DataVersion) though nothing of it is called; a namespace needs a type to exist
    internal static class NetworkingNamespace { }
}
