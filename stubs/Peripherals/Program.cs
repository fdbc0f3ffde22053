// Stands in for the tracker's GSM/GPRS modem (COM1) and GPS receiver (COM2), each on a
// pseudo-terminal linked in the working folder. Options: --server URL (the tracking server,
// default http://127.0.0.1:8080), --track FILE (lines "latitude longitude", default track.txt).
using System;
using System.IO;
using System.Linq;
using System.Threading;

class Program
{
    static void Main(string[] args)
    {
        string server = "http://127.0.0.1:8080", track = Path.Combine(AppContext.BaseDirectory, "track.txt");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--server") server = args[i + 1];
            if (args[i] == "--track") track = args[i + 1];
        }
        double[][] points = File.ReadAllLines(track).Where(l => l.Trim() != "")
            .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Double.Parse).ToArray()).ToArray();

        var gps = new Pty("COM2");
        new Thread(() => Gps.Run(gps, points)) { IsBackground = true }.Start();
        var modem = new Modem(new Pty("COM1"), server);
        Console.WriteLine("modem on COM1, GPS on COM2, server " + server);
        modem.Run();
    }
}
