// Stand-in for Unity's WWW and WWWForm, and through them for the game's servers: there is no
// network here. A request is answered at once from the folder named by the setting WWW_ROOT,
// where the URL's host and path, query left out, name the file; with no file the answer is empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        public Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }

    public class WWW
    {
        public static List<WWW> requests = new List<WWW>();
        public string url;
        public WWWForm form;
        byte[] bytes = new byte[0];

        public WWW(string url, WWWForm form = null)
        {
            this.url = url;
            this.form = form;
            requests.Add(this);
            Debug.Log(form == null ? "GET " + url : "POST " + url + " " + string.Join("&", form.fields.Select(f => f.Key + "=" + f.Value)));
            Uri uri = new Uri(url);
            string root = Environment.GetEnvironmentVariable("WWW_ROOT");
            string file = Path.Combine(root ?? "", uri.Host + uri.AbsolutePath);
            if (root != null && File.Exists(file))
            {
                bytes = File.ReadAllBytes(file);
            }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return new Texture2D(0, 0, TextureFormat.RGB24, false) { bytes = bytes }; }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
