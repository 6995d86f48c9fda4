// Stand-in for Twilio's REST API: an HTTPS proxy on 127.0.0.1 that answers for api.twilio.com itself,
// printing each message and answering with a new SID. Arguments: a port, and the file for its PEM certificate.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

var certificate = new CertificateRequest("CN=api.twilio.com", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
    .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
File.WriteAllText(args[1], certificate.ExportCertificatePem());
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() => Serve(client, certificate));
}

static void Serve(TcpClient client, X509Certificate2 certificate)
{
    using var network = client.GetStream();
    ReadHead(network);
    network.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\n\r\n"));
    using var secure = new SslStream(network);
    secure.AuthenticateAsServer(certificate);
    for (string head; (head = ReadHead(secure)) != null;)
    {
        var contentLength = Regex.Match(head, @"Content-Length: *(\d+)", RegexOptions.IgnoreCase).Groups[1].Value;
        var body = new byte[int.Parse(contentLength)];
        secure.ReadExactly(body);
        var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
        string sid = "SM" + Guid.NewGuid().ToString("N");
        Console.WriteLine($"{sid} From {form["From"]} To {form["To"]} Body {form["Body"]}");
        string json = $"{{\"sid\": \"{sid}\"}}";
        secure.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 201 Created\r\nContent-Length: {json.Length}\r\n\r\n{json}"));
    }
}

// The request's head up to its blank line, or null once the stream closes.
static string ReadHead(Stream stream)
{
    string head = "";
    while (!head.EndsWith("\r\n\r\n"))
    {
        int next = stream.ReadByte();
        if (next < 0) return null;
        head += (char)next;
    }
    return head;
}
