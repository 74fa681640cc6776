// Stand-in for the product registration server, a licence server: a small HTTP server on 127.0.0.1 that answers
// /ProductRegistration/Register.asp and /ProductRegistration/Validate.asp with a page whose hidden INPUT
// ResponseMessage refuses. It never sends a success message, whatever it is asked. It prints one line per request.
// Usage: RegistrationServer.exe [PORT]   (the requests reach it as a proxy: http_proxy=http://127.0.0.1:PORT)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace RegistrationServer
{
    class Program
    {
        const string RefusalPage = "<html><body><form>"
            + "<input type=\"hidden\" id=\"ResponseMessage\" name=\"ResponseMessage\" value=\"Client ID not found\">"
            + "</form></body></html>";

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Registration server stand-in on 127.0.0.1:" + port + ", refusing every request");
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    if (request.Length < 2)
                    {
                        continue;
                    }
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    // A proxied request names the whole URL; a direct one the path alone.
                    Uri url = new Uri(new Uri("http://localhost/"), request[1]);
                    Console.WriteLine(request[0] + " " + url.AbsolutePath + " " + Uri.UnescapeDataString(url.Query));
                    bool known = url.AbsolutePath == "/ProductRegistration/Register.asp" || url.AbsolutePath == "/ProductRegistration/Validate.asp";
                    byte[] body = Encoding.UTF8.GetBytes(known ? RefusalPage : "Not found");
                    byte[] head = Encoding.ASCII.GetBytes((known ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
                        + "\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }
    }
}
