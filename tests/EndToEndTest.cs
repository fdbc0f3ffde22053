using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class EndToEndTest
{
    /// <summary>
    /// Set once when the class is first used, so every wait in the test shares this single
    /// eight-minute budget rather than each getting its own.
    /// </summary>
    static readonly DateTime Deadline = DateTime.Now.AddMinutes(8);

    static string Read(string file)
    {
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    static void WaitFor(Func<bool> condition, Process tracker, StringBuilder output)
    {
        while (!condition())
        {
            // Ends the wait once the process has exited, checked each second, with everything it
            // printed so far as the message; the lock is needed because the output handlers append
            // on other threads.
            if (tracker.HasExited || DateTime.Now > Deadline) lock (output) throw new TimeoutException(output.ToString());
            Thread.Sleep(1000);
        }
    }

    // The program with the modem, GPS and server stand-ins, as stubs/start.sh runs them.
    [Fact]
    public async Task AnswersSmsPostsLocationsAndAlerts()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "stubs", "start.sh"))) root = Path.GetDirectoryName(root);
        string run = Directory.CreateTempSubdirectory("tracker").FullName;
        string inbox = Path.Combine(run, "inbox.txt"), sent = Path.Combine(run, "peripherals.log");
        File.WriteAllText(inbox, "+420777123456 posledni poloha\n");

        var output = new StringBuilder();
        var start = new ProcessStartInfo("bash", new[] { Path.Combine(root, "stubs", "start.sh"), run })
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        using var tracker = new Process { StartInfo = start };
        DataReceivedEventHandler keep = (sender, e) => { lock (output) output.AppendLine(e.Data); };
        tracker.OutputDataReceived += keep;
        tracker.ErrorDataReceived += keep;
        tracker.Start();
        tracker.BeginOutputReadLine();
        tracker.BeginErrorReadLine();
        try
        {
            tracker.StandardInput.WriteLine(); // one press of the button

            WaitFor(() => Read(Path.Combine(run, "locations.txt")) != "", tracker, output);
            Assert.Matches(@"^1 50\.0800 14\.4200 \d{4}-\d\d-\d\d \d\d:\d\d:\d\d\n", Read(Path.Combine(run, "locations.txt")));
            Assert.Contains("SMS to 00420777123456: neznama lokace", Read(sent));

            File.AppendAllText(inbox, "+420777123456 frekvence 2\n");
            WaitFor(() => Read(sent).Contains("SMS to 00420777123456: zarizeni mimo vytceny prostor"), tracker, output);

            // Posts every 2 s overlap the next status check; the tracker must go on posting after it.
            string serverLog = Path.Combine(run, "server.log");
            // Only log text after this point counts: a settings.php request must appear after it,
            // and a locationsave.php request must appear after that request.
            int seen = Read(serverLog).Length;
            WaitFor(() =>
            {
                string log = Read(serverLog);
                int check = log.IndexOf("settings.php", seen);
                return check > 0 && log.IndexOf("locationsave.php", check) > 0;
            }, tracker, output);

            var form = new StringContent("devID=1", Encoding.UTF8, "application/x-www-form-urlencoded");
            var answer = await new HttpClient().PostAsync("http://127.0.0.1:8080/gpstrack/scripts/settings.php", form);
            string settings = await answer.Content.ReadAsStringAsync();
            Assert.Contains("\"frequence\":\"2\"", settings);
            lock (output) Assert.Contains("pin 55: True", output.ToString());
        }
        finally
        {
            // Kill(true) ends the whole process tree, so everything start.sh launched stops before
            // the run folder is deleted.
            tracker.Kill(true);
            tracker.WaitForExit();
            Directory.Delete(run, true);
        }
    }
}
