// Part of the stand-in for the tracker's GPS receiver on COM2: every 2 seconds, while the port is
// open, one fix ($GPGGA and $GPRMC) at the next point of the track.
using System;
using System.Threading;

class Gps
{
    public static void Run(Pty line, double[][] track)
    {
        int next = 0;
        while (true)
        {
            Thread.Sleep(2000);
            if (!line.SlaveOpen) continue;

            double[] point = track[next];
            next = (next + 1) % track.Length;
            DateTime now = DateTime.UtcNow;
            string time = now.ToString("HHmmss.00"), lat = Nmea(point[0], "00"), lon = Nmea(point[1], "000");
            line.Write(Sentence("GPGGA," + time + "," + lat + ",N," + lon + ",E,1,08,0.9,230.0,M,45.0,M,,")
                + Sentence("GPRMC," + time + ",A," + lat + ",N," + lon + ",E,0.0,0.0," + now.ToString("ddMMyy") + ",,,A"));
        }
    }

    // Degrees as NMEA's ddmm.mmmm (dddmm.mmmm for the longitude).
    static string Nmea(double degrees, string degreeFormat)
    {
        int whole = (int)degrees;
        return whole.ToString(degreeFormat) + ((degrees - whole) * 60).ToString("00.0000");
    }

    static string Sentence(string body)
    {
        int sum = 0;
        foreach (char c in body) sum ^= c;
        return "$" + body + "*" + sum.ToString("X2") + "\r\n";
    }
}
