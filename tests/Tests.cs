/*
 * Tests start the stub upload server once, on a free loopback port and a background thread, and
 * send requests to it by pointing the process-wide default proxy at that port. Upload tests expect
 * one picture code per file, built from the id, width and height the stub returns. Other tests
 * check the parsing, hashing and encoding helpers and HTTP_GO against a short-lived local
 * listener, and edit the shared static user list after clearing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BoxAddons;
using Xunit;

// HTTP_GO and these tests set the process-wide WebRequest.DefaultWebProxy.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Tests
{
    /// <summary>
    /// A static initializer runs before the class is first used, so the server is up before any
    /// test posts to it.
    /// </summary>
    static readonly int UploadPort = StartUploadServer();

    /// <summary>
    /// Binding to port 0 makes the OS assign an unused port; the listener is stopped again so the
    /// caller can bind that number itself.
    /// </summary>
    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static int StartUploadServer()
    {
        int port = FreePort();
        // The server's Main loops forever, so the thread is a background thread and does not keep
        // the test process alive.
        new Thread(() => UploadServer.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
        // Polls with a TCP connect every 50 ms until the listener accepts, and never gives up, so
        // no upload is sent before the server starts.
        while (true)
        {
            try { new TcpClient("127.0.0.1", port).Close(); return port; }
            catch (SocketException) { Thread.Sleep(50); }
        }
    }

    /// <summary>
    /// Writes a blank PNG of the given size to a unique temp path, so repeated calls never share a
    /// file.
    /// </summary>
    static string Picture(int width, int height)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        using (Bitmap bitmap = new Bitmap(width, height)) bitmap.Save(path, ImageFormat.Png);
        return path;
    }

    [Fact]
    public void LogoIsBuiltIn()
    {
        Assert.Equal(new Size(16, 16), new addonsClass().logo().Size);
    }

    [Fact]
    public void UploadPicGivesCodeWithIdAndSize()
    {
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + UploadPort);
        string path = Picture(40, 30);
        // The stub names a picture by the lowercase dashless MD5 hex of the posted bytes, so the
        // expected id is hashed the same way from BitmapToBytes.
        string id = BitConverter.ToString(MD5.Create().ComputeHash(Tieba.BitmapToBytes(new Bitmap(path)))).Replace("-", "").ToLower();
        Assert.Equal("#(pic," + id + ",40,30)", Tieba.upload_pic(path, "STOKEN=x; BDUSS=abc;"));
        // Without BDUSS in the cookie, the stub answers error_code 1 with no info, so the code has
        // empty id, width and height.
        Assert.Equal("#(pic,,,)", Tieba.upload_pic(path, "STOKEN=abcdef;"));
    }

    [Fact]
    public void Form1ListsOneCodePerPicture()
    {
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + UploadPort);
        using (Form1 form = new Form1("BDUSS=abc;"))
        {
            form.UploadPictures(new[] { Picture(40, 30), Picture(64, 20) });
            // Every code is followed by a newline, which leaves an empty last entry in Lines, so
            // empty lines are dropped before counting.
            string[] lines = form.Controls.OfType<TextBox>().Single().Lines.Where(line => line != "").ToArray();
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(",40,30)", lines[0]);
            Assert.EndsWith(",64,20)", lines[1]);
        }
    }

    [Fact]
    public void GetBetweenCutsOrGivesEmpty()
    {
        Assert.Equal("1", Tieba.GetBetween("x=0;a=1;b", "a=", ";"));
        // A missing start marker gives an empty string.
        Assert.Equal("", Tieba.GetBetween("STOKEN=abcdef;", "BDUSS=", ";"));
        // A start marker with no end marker after it also gives an empty string.
        Assert.Equal("", Tieba.GetBetween("a=1", "a=", ";"));
    }

    [Fact]
    public void GetSignHashesDecodedDataWithoutAmpersands()
    {
        // printf 'a=1b=2tiebaclient!!!' | md5sum
        Assert.Equal("42961B9881C2D7CB297E9498F9767789", Tieba.GetSign("a=%31&b=2"));
    }

    [Fact]
    public void Utf8AndGbkEncodingsDifferAndDecodeBack()
    {
        // UTF-8 spends three lowercase %xx escapes on each of these characters and GBK spends two,
        // so the same text gives different strings.
        Assert.Equal("%e4%b8%ad%e6%96%87", Tieba.encodeutf8("中文"));
        Assert.Equal("%d6%d0%ce%c4", Tieba.encodegbk("中文"));
        Assert.Equal("中文", Tieba.decodeutf8(Tieba.encodeutf8("中文")));
        Assert.Equal("中文", Tieba.decodegbk(Tieba.encodegbk("中文")));
    }

    [Fact]
    public void HttpGoSendsCookieAndFormAndReturnsReply()
    {
        string url = "http://127.0.0.1:" + FreePort() + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        List<string> seen = new List<string>();
        // Answers exactly two requests, recording method, Cookie header and body, and replies
        // "reply0" then "reply1".
        Task.Run(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                HttpListenerContext context = listener.GetContext();
                seen.Add(context.Request.HttpMethod + " " + context.Request.Headers["Cookie"] + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
                byte[] reply = Encoding.UTF8.GetBytes("reply" + i);
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        });
        Assert.Equal("reply0", Tieba.HTTP_GO(url, 0, "", "BDUSS=abc;"));
        Assert.Equal("reply1", Tieba.HTTP_GO(url, 1, "kw=1&fid=2", "BDUSS=abc;"));
        // The GET has an empty body, which leaves the trailing space after the cookie.
        Assert.Equal(new[] { "GET BDUSS=abc; ", "POST BDUSS=abc; kw=1&fid=2" }, seen);
        listener.Stop();
    }

    [Fact]
    public void HttpGoReturnsTheErrorMessage()
    {
        string url = "http://127.0.0.1:" + FreePort() + "/";
        // Proxy null makes the client connect directly to the closed port, so its WebException
        // message is the one HTTP_GO is expected to return instead of throwing.
        WebException refused = Assert.Throws<WebException>(() => new WebClient { Proxy = null }.DownloadString(url));
        Assert.Equal(refused.Message, Tieba.HTTP_GO(url));
    }

    [Fact]
    public void UserListGetSetDelete()
    {
        // The list is static and shared, so it is cleared first.
        BDUserData.__BDUserArray.Clear();
        BDUser placeholder = BDUserData.Get(0);
        Assert.Equal("null null null", placeholder.Name + " " + placeholder.PassWord + " " + placeholder.BDUSS);
        Assert.Equal("", placeholder.BDUMsg.User_Detail.Age);
        Assert.Equal("null", BDUserData.Get(-1).Name);
        // Worked trace: [a], then [a,b,c]; Set(null) changes nothing; index 1 becomes B; indexes 3
        // and -1 are out of range and change nothing; Delete(0) leaves [B,c].
        BDUserData.Set(new BDUser { Name = "a" });
        BDUserData.Set(new List<BDUser> { new BDUser { Name = "b" }, new BDUser { Name = "c" } });
        BDUserData.Set(null);
        BDUserData.Set(new BDUser { Name = "B" }, 1);
        BDUserData.Set(new BDUser { Name = "x" }, 3);
        BDUserData.Set(new BDUser { Name = "x" }, -1);
        BDUserData.Delete(0);
        Assert.Equal(new[] { "B", "c" }, BDUserData.__BDUserArray.Select(user => user.Name));
    }
}
