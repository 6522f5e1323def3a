// Stand-in for the picture-upload server that Tieba.upload_pic posts to, which can't be reached
// here. Started as "UploadServer.exe PORT"; the code's fixed URL reaches it through the proxy
// setting (http_proxy=http://127.0.0.1:PORT).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace UploadServer
{
    public class Program
    {
        static Dictionary<string, byte[]> pictures = new Dictionary<string, byte[]>();

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + args[0] + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                // A request the listener has already answered itself (such as 411) is passed over.
                try
                {
                    string reply = "";
                    if (context.Request.Url.AbsolutePath == "/upload/pic" && context.Request.HttpMethod == "POST") reply = Upload(context.Request);
                    else context.Response.StatusCode = 404;
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        static string Upload(HttpListenerRequest request)
        {
            Cookie bduss = request.Cookies["BDUSS"];
            if (bduss == null || bduss.Value == "") return "{\"error_code\":1,\"err_msg\":\"no BDUSS\"}";
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            byte[] bytes = body.ToArray();
            // Latin-1 gives one char a byte, so indexes in text are indexes in bytes.
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
            string boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9);
            int start = text.IndexOf("\r\n\r\n") + 4;
            int end = text.LastIndexOf("\n" + boundary + "\n");
            try
            {
                byte[] picture = new byte[end - start];
                Array.Copy(bytes, start, picture, 0, picture.Length);
                using (Bitmap bitmap = new Bitmap(new MemoryStream(picture)))
                {
                    string id = BitConverter.ToString(MD5.Create().ComputeHash(picture)).Replace("-", "").ToLower();
                    pictures[id] = picture;
                    return "{\"error_code\":0,\"err_msg\":\"\",\"info\":{\"pic_id\":\"" + id + "\",\"full_width\":" + bitmap.Width + ",\"full_height\":" + bitmap.Height + ",\"pic_type\":0}}";
                }
            }
            catch (Exception)
            {
                return "{\"error_code\":2,\"err_msg\":\"not a picture\"}";
            }
        }
    }
}
