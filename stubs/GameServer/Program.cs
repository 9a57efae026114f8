// Stand-in for the game's own server: entry point. Listens on 127.0.0.1 at the port given by
// "--port N" or GameServer.settings.json and answers the game's server calls from the state GameState keeps.
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var settingsPath = Path.Combine(AppContext.BaseDirectory, "GameServer.settings.json");
            var settings = JsonConvert.DeserializeObject<Settings>(File.ReadAllText(settingsPath));
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") settings.port = int.Parse(args[i + 1]);
            }

            var staticData = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameStaticModel.json")));
            var state = new GameState(settings, staticData);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + settings.port + "/");
            listener.Start();
            Console.WriteLine("GameServer listening on 127.0.0.1:" + settings.port);

            while (listener.IsListening)
            {
                var context = listener.GetContext();
                JObject parameters;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    var body = reader.ReadToEnd();
                    parameters = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
                }
                var reply = state.Handle(context.Request.Url.AbsolutePath, parameters);
                var bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
