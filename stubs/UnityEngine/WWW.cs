// Stand-in for the Unity engine: WWW (real HTTP GET/POST on a background task; HttpClient honours http_proxy).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly Lazy<HttpClient> client = new Lazy<HttpClient>(() => new HttpClient(new HttpClientHandler()));

        volatile bool done;
        string err;
        byte[] data = new byte[0];

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            Task.Run(() => Fetch(url, postData));
        }

        async Task Fetch(string url, byte[] postData)
        {
            try
            {
                using (HttpResponseMessage r = postData == null
                    ? await client.Value.GetAsync(url)
                    : await client.Value.PostAsync(url, new ByteArrayContent(postData)))
                {
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode)
                    {
                        err = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            done = true;
        }

        public bool isDone { get { return done; } }
        public string error { get { return err; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }

        public Texture2D texture
        {
            get
            {
                // A body without a PNG header leaves this texture 8 by 8, where Unity decodes the
                // image into pixels.
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(data);
                return tex;
            }
        }

        // the response is held in memory only: nothing to release
        public void Dispose()
        {
        }
    }
}
