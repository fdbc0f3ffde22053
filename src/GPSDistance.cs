/*
 * Converts angles between radians and degrees, for example π radians to 180 degrees and back.
 */
using System;

namespace NetduinoApplication1
{
    class GPSDistance
    {
        public static double rad2deg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }

        public static double deg2rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }
    }
}
