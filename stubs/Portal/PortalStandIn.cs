// Stand-in for the maker's portal / SIC web API and the PointClickCare API: a small HTTP listener
// on 127.0.0.1 that stores every request and answers from files the test or try gives it.
//
//   mono PortalStandIn.exe <port> <dataFolder>
//
// Each request is appended as one JSON line to <dataFolder>/requests.jsonl
// ({"method","path","headers","body"}; path keeps the query). The answer is the content of
// <dataFolder>/responses/<METHOD>_<path without query, every '/' replaced by '_'>
// (e.g. GET /api/site/info?id=3 -> responses/GET__api_site_info) with status 200, or the status
// written in a sidecar file of the same name plus ".status". Without such a file: POST/PUT -> 200 "{}",
// anything else -> 404. Paths under /signalr/ are the portal's data hub (see HubAnswer). Runs until ended (Ctrl+C or kill).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace PortalStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: PortalStandIn.exe <port> <dataFolder>");
                return 2;
            }
            string dataFolder = args[1];
            Directory.CreateDirectory(dataFolder);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Portal stand-in listening on http://127.0.0.1:{port}/, data in {dataFolder}");
            var gate = new object();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try
                        {
                            Answer(context, dataFolder, gate);
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine(e);
                        }
                    });
                }
            }) { IsBackground = true }.Start();
            // Runs until the process is ended (Ctrl+C, SIGTERM); every request is already on disk.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void Answer(HttpListenerContext context, string dataFolder, object gate)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var record = new Dictionary<string, object>
            {
                ["method"] = request.HttpMethod,
                ["path"] = request.Url.PathAndQuery,
                ["headers"] = request.Headers.AllKeys.ToDictionary(k => k, k => request.Headers[k]),
                ["body"] = body
            };
            lock (gate)
            {
                File.AppendAllText(Path.Combine(dataFolder, "requests.jsonl"), JsonConvert.SerializeObject(record) + "\n");
            }

            string responseFile = Path.Combine(dataFolder, "responses", request.HttpMethod + "_" + request.Url.AbsolutePath.Replace('/', '_'));
            int status;
            byte[] content;
            string hubAnswer = request.Url.AbsolutePath.StartsWith("/signalr/") ? HubAnswer(request, body) : null;
            if (hubAnswer != null)
            {
                content = Encoding.UTF8.GetBytes(hubAnswer);
                status = hubAnswer == "" ? 404 : 200;
            }
            else if (File.Exists(responseFile))
            {
                content = File.ReadAllBytes(responseFile);
                status = File.Exists(responseFile + ".status") ? int.Parse(File.ReadAllText(responseFile + ".status").Trim()) : 200;
            }
            else if (request.HttpMethod == "POST" || request.HttpMethod == "PUT")
            {
                content = Encoding.UTF8.GetBytes("{}");
                status = 200;
            }
            else
            {
                content = new byte[0];
                status = 404;
            }
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
            response.Close();
        }
    
        /// <summary>
        /// The portal's data hub (SignalR 2, hub "EpiDataHub") as far as the agent's client uses it: negotiate, a
        /// long-polling connection (server-sent events are refused, so the client falls back), start, poll, and
        /// send, whose hub calls (TransferTableData, RemoveHubConnection) are kept in requests.jsonl and answered
        /// with an empty result; abort ends it. "" means refused (404).
        /// </summary>
        private static string HubAnswer(HttpListenerRequest request, string body)
        {
            switch (request.Url.AbsolutePath.Substring("/signalr/".Length))
            {
                case "negotiate":
                    return JsonConvert.SerializeObject(new
                    {
                        Url = "/signalr", ConnectionToken = "hub-token", ConnectionId = Guid.NewGuid().ToString(), KeepAliveTimeout = (double?)null,
                        DisconnectTimeout = 30.0, ConnectionTimeout = 110.0, TryWebSockets = false, ProtocolVersion = request.QueryString["clientProtocol"],
                        TransportConnectTimeout = 5.0, LongPollDelay = 0.0
                    });
                case "connect":
                    return request.QueryString["transport"] == "longPolling" ? "{\"C\":\"s-0,0\",\"S\":1,\"M\":[]}" : "";
                case "start":
                    return "{\"Response\":\"started\"}";
                case "poll":
                    Thread.Sleep(2000);
                    return "{\"C\":\"s-0,0\",\"M\":[]}";
                case "send":
                    var call = JsonConvert.DeserializeObject<Dictionary<string, object>>(WebUtility.UrlDecode(body.Substring(body.IndexOf('=') + 1)));
                    return JsonConvert.SerializeObject(new { I = call["I"], R = (object)null });
                default:
                    return "{}";
            }
        }
}
}
