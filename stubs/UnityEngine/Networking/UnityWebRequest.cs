// Stand-in for the Unity engine (UnityEngine.Networking): web requests that read local file:// paths
// (there is no network: other addresses fail with a network error). SendWebRequest's operation is done
// at the start of the next frame. An audio request gives a clip named after the file, with its length
// read from a WAV or Ogg Vorbis header when it can be, else 0.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public bool isDone { get; internal set; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        internal AudioClip m_Clip;
        /// <summary>
        /// Both arguments are ignored: unlike Unity, which decodes the download as the given audio
        /// type, this stub never decodes samples and only reads a length from the file header in
        /// ReadLength.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        public static AudioClip GetContent(UnityWebRequest www)
        {
            var h = www?.downloadHandler as DownloadHandlerAudioClip;
            return h?.m_Clip;
        }

        internal void Build(string path)
        {
            var clip = new AudioClip { name = Path.GetFileNameWithoutExtension(path ?? "") };
            try { if (m_Data != null) ReadLength(clip, m_Data); } catch { }
            m_Clip = clip;
        }

        /// <summary>
        /// For WAV the length is frames over sample rate: a 176400-byte data chunk of 16-bit stereo
        /// at 44100 Hz gives 176400 / (2 * 16 / 8) = 44100 frames, so 1 second.
        /// </summary>
        static void ReadLength(AudioClip clip, byte[] d)
        {
            if (d.Length >= 12 && Ascii(d, 0, 4) == "RIFF" && Ascii(d, 8, 4) == "WAVE")
            {
                int pos = 12, channels = 0, rate = 0, bits = 0;
                while (pos + 8 <= d.Length)
                {
                    string id = Ascii(d, pos, 4);
                    int size = BitConverter.ToInt32(d, pos + 4);
                    if (id == "fmt ")
                    {
                        channels = BitConverter.ToInt16(d, pos + 10);
                        rate = BitConverter.ToInt32(d, pos + 12);
                        bits = BitConverter.ToInt16(d, pos + 22);
                    }
                    else if (id == "data" && channels > 0 && rate > 0 && bits > 0)
                    {
                        int bytes = Math.Min(size, d.Length - pos - 8);
                        int frames = bytes / (channels * bits / 8);
                        clip.m_Length = (float)frames / rate;
                        return;
                    }
                    pos += 8 + size + (size & 1);
                }
            }
            else if (d.Length > 40 && Ascii(d, 0, 4) == "OggS")
            {
                int v = IndexOf(d, "\u0001vorbis", 0);
                if (v < 0) return;
                int channels = d[v + 11];
                int rate = BitConverter.ToInt32(d, v + 12);
                long granule = -1;
                // Scanning back from the end finds the last page marker and takes the 64-bit
                // granule position after it, which divided by the sample rate gives the Ogg
                // length.
                for (int p = d.Length - 14; p >= 0; p--)
                    if (d[p] == 'O' && d[p + 1] == 'g' && d[p + 2] == 'g' && d[p + 3] == 'S') { granule = BitConverter.ToInt64(d, p + 6); break; }
                if (rate > 0 && granule > 0)
                {
                    clip.m_Length = (float)((double)granule / rate);
                }
            }
        }
        static string Ascii(byte[] d, int at, int n) => at + n <= d.Length ? System.Text.Encoding.ASCII.GetString(d, at, n) : "";
        static int IndexOf(byte[] d, string s, int from)
        {
            for (int i = from; i + s.Length <= d.Length; i++)
            {
                int k = 0;
                while (k < s.Length && d[i + k] == s[k]) k++;
                if (k == s.Length) return i;
            }
            return -1;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3 }
        public const string kHttpVerbGET = "GET";

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public Result result { get; private set; } = Result.InProgress;

        public UnityWebRequest() { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Engine.AtNextFrame(() => { Perform(); op.Complete(); });
            return op;
        }

        void Perform()
        {
            string path = null;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(url.Substring(7));
            else if (url != null && (url.StartsWith("/") || (url.Length > 2 && url[1] == ':'))) path = url;
            byte[] bytes = null;
            if (path == null)
            {
                result = Result.ConnectionError;
                error = "Cannot resolve destination host";
            }
            else
            {
                try { bytes = File.ReadAllBytes(path); result = Result.Success; responseCode = 200; }
                catch (Exception e) { result = Result.ConnectionError; error = "Cannot connect to destination host (" + e.Message + ")"; }
            }
            if (downloadHandler != null)
            {
                downloadHandler.m_Data = bytes;
                downloadHandler.isDone = true;
                if (downloadHandler is DownloadHandlerAudioClip ac) ac.Build(path ?? url);
            }
            isDone = true;
        }

        public void Dispose() { if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose(); }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
            => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
    }
}
