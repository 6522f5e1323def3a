/*
 * Static helpers for talking to Tieba over HTTP. upload_pic posts a local image as multipart form
 * data, using a BDUSS cookie taken from a cookie string. It re-encodes the image through
 * BitmapToBytes and turns the reply into a "#(pic,id,width,height)" tag by substring search with
 * GetBetween. HTTP_GO is a general GET/POST call that returns either the response body or the
 * exception message. GetSign and the encode/decode helpers prepare request parameters in UTF-8 or
 * GBK.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Drawing;

namespace BoxAddons
{
    public class Tieba
    {
        
        public static string upload_pic(string path,string BDUSS)
        {
            CookieContainer cookieContainer = new CookieContainer();
            // The BDUSS argument is a cookie string; the value must sit between "BDUSS=" and a
            // following ";". Without the trailing semicolon, GetBetween returns "" and the cookie
            // is sent empty.
            cookieContainer.Add(new Uri("http://tieba.baidu.com"), 
                new System.Net.Cookie("BDUSS", GetBetween(BDUSS,"BDUSS=",";"), "",  "tieba.baidu.com"));

            System.Net.HttpWebRequest request = System.Net.WebRequest.Create("http://upload.tieba.baidu.com/upload/pic") as System.Net.HttpWebRequest;
            request.AllowAutoRedirect = true;
            request.CookieContainer = cookieContainer;
	        request.Method = "POST";
            string boundary = "----------ei4cH2KM7gL6cH2ae0Ij5cH2cH2gL6";
            request.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;
            // These fixed opening parts carry the Filename, tbs and file fields. The end bytes add
            // an Upload field and close the form with the delimiter ending in "--".
            byte[] itemBoundaryBytes = System.Text.Encoding.UTF8.GetBytes("------------ei4cH2KM7gL6cH2ae0Ij5cH2cH2gL6\nContent-Disposition: form-data; name=\"Filename\"\n\nthumb.jpg\n------------ei4cH2KM7gL6cH2ae0Ij5cH2cH2gL6\nContent-Disposition: form-data; name=\"tbs\"\n\nb57058e3783cc5b6013144080350125500_1\n------------ei4cH2KM7gL6cH2ae0Ij5cH2cH2gL6\nContent-Disposition: form-data; name=\"file\"; filename=\"thumb.jpg\"\nContent-Type: application/octet-stream");
            byte[] endBoundaryBytes = System.Text.Encoding.UTF8.GetBytes("\n------------ei4cH2KM7gL6cH2ae0Ij5cH2cH2gL6\nContent-Disposition: form-data; name=\"Upload\"\n\nSubmit Query\n------------ei4cH2KM7gL6cH2ae0Ij5cH2cH2gL6--");

		    // This header goes after the opening parts and directly before the raw image bytes.
		    string header = "Content-Disposition:form-data;name=\"file\";filename=\"tbmover.png\"\r\nContent-Type:application/octet-stream\r\n\r\n";
            byte[] postHeaderBytes = System.Text.Encoding.UTF8.GetBytes(header);
            byte[] fileContents;
            // The image is loaded and saved again in its own format, so the path must be a file
            // Bitmap can open. The using block releases the file before the upload.
            using (Bitmap bitmap = new Bitmap(path)) fileContents = BitmapToBytes(bitmap);
            // The write order is opening parts, file header, image, closing part. The stream must
            // be closed before GetResponse sends the request.
            Stream stream = request.GetRequestStream();
            stream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);//提交body
            stream.Write(postHeaderBytes, 0, postHeaderBytes.Length);//提交数据名称
            stream.Write(fileContents, 0, fileContents.Length);//提交文件
            stream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);//提交尾部
            stream.Close();//关闭流

		    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
		    string result = new StreamReader(response.GetResponseStream(),System.Text.Encoding.UTF8).ReadToEnd();
		    response.Close();//释放连接,否则同一主机最多两次上传
            // Takes the first match of each key. Example: a reply containing
            // "pic_id":"abc","pic_width":640,"pic_height":480, gives "#(pic,abc,640,480)". Missing
            // keys leave empty fields, as in "#(pic,,,)".
            return "#(pic,"+GetBetween(result,"ic_id\":\"","\",")+","+GetBetween(result,"_width\":",",")+","+GetBetween(result,"_height\":",",")+")";
        }

        public static byte[] BitmapToBytes(Bitmap Bitmap)
        {
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                // RawFormat keeps the format the bitmap was loaded from, so a PNG file stays PNG
                // bytes.
                Bitmap.Save(ms, Bitmap.RawFormat);
                return ms.ToArray();
            }
            catch (ArgumentNullException ex)
            {
                throw ex;
            }
            finally
            {
                ms.Close();
            }
        }

        /// <summary>
        /// Mode 1 sends a form-urlencoded POST, and any other value sends a GET. Failures are not
        /// thrown; the exception message is returned in place of a body, so callers can't tell the
        /// two apart by type.
        /// </summary>
        public static string HTTP_GO(string url,int mode = 0,string data = "", string cookies = "", string proxy="")
        {
            //mode:0为GET,1为POST
            string result = "";
            try
            {
                System.Net.WebClient client = new System.Net.WebClient();
                if (proxy != "")
                {
                    WebProxy proxyobject;
                    proxyobject = new WebProxy(proxy, true);
                    // This also replaces the process-wide default proxy, so later WebRequest calls
                    // elsewhere use it. An empty proxy argument clears that default. The true
                    // argument bypasses the proxy for local addresses.
                    System.Net.WebRequest.DefaultWebProxy = proxyobject;
                    client.Proxy = proxyobject;
                }
                else
                {
                    System.Net.WebRequest.DefaultWebProxy = null;
                    client.Proxy = null;
                }

                client.Headers.Add("user-agent", "Mozilla/5.0 (Windows NT 10.0) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/42.0.2311.152 Safari/537.36");
                // The Cookie header is added even when cookies is empty.
                client.Headers.Add("Cookie", cookies);
                if (mode == 1)
                {
                    client.Headers.Add("Content-Type",
                                  "application/x-www-form-urlencoded");
                    // The data is sent as-is in the system default encoding, so it should already
                    // be URL-encoded, for example with encodeutf8 or encodegbk. The reply is
                    // decoded with the same default encoding.
                    byte[] byteResult = client.UploadData(url, "POST",
                                          System.Text.Encoding.Default.GetBytes(data));
                    result = System.Text.Encoding.Default.GetString(byteResult);
                }
                else
                {
                    Stream objStream;
                    StreamReader objReader;

                    objStream = client.OpenRead(url);
                    objReader = new StreamReader(objStream);
                    try
                    {
                        result = objReader.ReadToEnd();
                    }
                    finally
                    {
                        // These run in the finally block so the stream and client close even when
                        // reading fails.
                        objStream.Close();
                        objReader.Close();
                        client.Dispose();
                    }
                }
                return result;
            }
            catch (System.Exception exp)
            {
                return exp.Message;
            }
        }
        public static string GetBetween(string str, string leftstr, string rightstr)
        {
            try
            {
                // Example: GetBetween("a=1;b","a=",";") gives BPos 2, EPos 3, result "1". A missing
                // leftstr returns "".
                int BPos = str.IndexOf(leftstr);
                if (BPos < 0) return "";
                BPos += leftstr.Length;
                // rightstr is searched only after the end of leftstr. If it is absent, EPos is -1
                // and Substring throws, which the catch turns into "". Example:
                // GetBetween("a=1","a=",";") gives "". A null str also gives "".
                int EPos = str.IndexOf(rightstr, BPos);
                return str.Substring(BPos, EPos - BPos);
            }
            catch
            {
                return "";
            }
        }
        public static string GetSign(string data)
        {
            // Example: "a=1&b=2" is decoded as UTF-8, becomes "a=1b=2tiebaclient!!!", and is
            // hashed to uppercase MD5 hex. Only "&" is removed; "=" stays in the hashed text.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(HttpUtility.UrlDecode(data, System.Text.Encoding.UTF8).Replace("&", "") + "tiebaclient!!!", "MD5").ToUpper();
        }
        public static string encodeutf8(string value)
        {
            // Encodes the UTF-8 bytes with lowercase hex escapes and turns spaces into "+".
            return HttpUtility.UrlEncode(System.Text.Encoding.UTF8.GetBytes(value));
        }
        public static string decodeutf8(string value)
        {
            return HttpUtility.UrlDecode(value, System.Text.Encoding.UTF8);
        }
        public static string encodegbk(string value)
        {
            // The same text encoded with GBK bytes gives two-byte escapes for Chinese characters
            // instead of UTF-8's three.
            return HttpUtility.UrlEncode(value, System.Text.Encoding.GetEncoding("GBK"));
        }
        public static string decodegbk(string value)
        {
            return HttpUtility.UrlDecode(value, System.Text.Encoding.GetEncoding("GBK"));
        }
    }
}
