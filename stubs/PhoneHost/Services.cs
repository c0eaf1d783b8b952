// 替身：网上词典（/ws.php）和网上翻译（/openapi.do）。在 127.0.0.1 上像 HTTP 代理那样应答（请求行带完整网址）。
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

static class Services
{
    // 单词、音标、两个释义（分两行）、例句和它的翻译
    static readonly string[][] Words =
    {
        new[] { "hello", "həˈləʊ", "你好\n喂", "<em>Hello</em>, how are you?", "你好，你好吗？" },
        new[] { "world", "wɜːld", "世界\n地球", "He travelled around the <em>world</em>.", "他周游世界。", "The <em>world</em> is round.", "地球是圆的。" },
        new[] { "good", "ɡʊd", "好的\n善良的", "It is a <em>good</em> book.", "这是一本好书。" },
        new[] { "book", "bʊk", "书\n预订", "I am reading a <em>book</em>.", "我在读一本书。" },
        new[] { "你好", "nǐ hǎo", "hello\nhi", "<em>你好</em>，朋友。", "Hello, friend." },
        new[] { "世界", "shì jiè", "world\nthe earth", "<em>世界</em>很大。", "The world is big." },
    };

    /// <summary>在空闲端口上开始应答，返回端口</summary>
    public static int Start()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() => { while (true) Answer(listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream);
            Uri url = new Uri(reader.ReadLine().Split(' ')[1]);
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string q = url.Query.TrimStart('?').Split('&').Where(p => p.StartsWith("q=")).Select(p => WebUtility.UrlDecode(p.Substring(2))).FirstOrDefault() ?? "";
            byte[] body = Encoding.UTF8.GetBytes((url.AbsolutePath == "/ws.php" ? Lookup(q, url.Host) : Translate(q)).ToString());
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }

    static string[] Find(string word)
    {
        return Words.FirstOrDefault(w => w[0] == word.Trim(',', '.', '!', '?').ToLowerInvariant());
    }

    /// <summary>词典：不在单词表里的词只回它的 key</summary>
    static XElement Lookup(string q, string host)
    {
        string[] w = Find(q);
        XElement xml = new XElement("dict", new XElement("key", w == null ? q : w[0]));
        if (w == null) return xml;
        xml.Add(new XElement("lang", w[0][0] < 128 ? "ec" : "ce"), new XElement("audio", "http://" + host + "/audio/" + WebUtility.UrlEncode(w[0]) + ".mp3"),
            new XElement("pron", w[1]), new XElement("def", w[2]));
        for (int i = 3; i < w.Length; i += 2) xml.Add(new XElement("sent", new XElement("orig", w[i]), new XElement("trans", w[i + 1])));
        return xml;
    }

    /// <summary>翻译：逐词译成第一个释义</summary>
    static XElement Translate(string q)
    {
        string[] parts = q.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string[][] found = parts.Select(Find).ToArray();
        string code = q.Length > 200 ? "20" : found.All(f => f == null) ? "30" : "0";
        XElement xml = new XElement("fanyi", new XElement("errorCode", code), new XElement("query", q));
        if (code == "0") xml.Add(new XElement("translation", new XElement("paragraph", string.Join(" ", parts.Select((p, i) => found[i] == null ? p : found[i][2].Split('\n')[0])))));
        return xml;
    }
}
