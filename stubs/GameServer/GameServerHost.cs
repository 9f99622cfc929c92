// Stand-in for the game's server: an HttpListener on 127.0.0.1 that hands each request to the route table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// Serves the route table on http://127.0.0.1:port/, keeping all state in memory. Requests are
    /// handled one at a time under the state's lock.
    /// </summary>
    public class GameServerHost
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ServerState _state = new ServerState();
        private readonly RouteTable _routes;

        public GameServerHost(int port)
        {
            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _routes = RouteTable.Create(_state);
        }

        public string Url { get; private set; }

        public ServerState State
        {
            get { return _state; }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            ServerReply reply;
            try
            {
                reply = Handle(context.Request);
            }
            catch (Exception e)
            {
                reply = ServerReply.Error(500, e.Message);
            }

            byte[] body = Encoding.UTF8.GetBytes(reply.Body == null ? "{}" : reply.Body.ToJsonString());
            try
            {
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private ServerReply Handle(HttpListenerRequest httpRequest)
        {
            ServerRequest request = new ServerRequest();
            // WWW can only GET and POST, so the client names PUT in this header.
            request.Method = httpRequest.Headers["X-HTTP-Method-Override"] ?? httpRequest.HttpMethod;

            foreach (string key in httpRequest.QueryString.AllKeys)
            {
                if (key != null)
                {
                    request.Query[key] = httpRequest.QueryString[key];
                }
            }

            using (StreamReader reader = new StreamReader(httpRequest.InputStream, Encoding.UTF8))
            {
                string text = reader.ReadToEnd();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    JsonObject body = JsonNode.Parse(text) as JsonObject;
                    if (body == null)
                    {
                        return ServerReply.Error(400, "The body is not a JSON object.");
                    }
                    request.Body = body;
                }
            }

            Func<ServerRequest, ServerReply> handler = _routes.Find(request.Method, httpRequest.Url.AbsolutePath, request.PathValues);
            if (handler == null)
            {
                return ServerReply.Error(404, "No such path: " + request.Method + " " + httpRequest.Url.AbsolutePath);
            }

            lock (_state)
            {
                return handler(request);
            }
        }
    }
}
