// Stands in for the tracking server: its scripts settings.php (a device's settings document),
// changetimeout.php (stores a device's frequence) and locationsave.php (appends to locations.txt
// in the working folder). Settings start from settings/<devID>.json beside the program.
// Option: --port N (default 8080); it listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

class Program
{
    static void Main(string[] args)
    {
        string port = args.Length == 2 && args[0] == "--port" ? args[1] : "8080";
        var settings = new Dictionary<string, JsonNode>();
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "settings"), "*.json"))
            settings[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file));

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/gpstrack/scripts/");
        listener.Start();
        Console.WriteLine("tracking server on http://127.0.0.1:" + port + "/gpstrack/scripts/");

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            string device = form["devID"] ?? "", answer = "OK";
            int status = 200;
            switch (Path.GetFileName(context.Request.Url.AbsolutePath))
            {
                case "settings.php" when settings.ContainsKey(device):
                    answer = settings[device].ToJsonString();
                    break;
                case "changetimeout.php" when settings.ContainsKey(device):
                    settings[device]["settings"]["frequence"] = form["timeout"];
                    Console.WriteLine("device " + device + " frequence " + form["timeout"]);
                    break;
                case "locationsave.php":
                    string location = device + " " + form["lat"] + " " + form["lon"] + " " + form["date"];
                    File.AppendAllText("locations.txt", location + "\n");
                    Console.WriteLine("location " + location);
                    break;
                default:
                    status = 404;
                    answer = "not found";
                    break;
            }
            Console.WriteLine(context.Request.Url.AbsolutePath + " " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
