/*
 * Turns raw NMEA text from the GPS port into strings that Program can use. GPSParse and
 * GPSParseTime each split a chunk on '$' and read fields from the first GPGGA or GPRMC sentence.
 * Souradnice converts the position fields to decimal degrees, and parseTime with parseTimeToDB
 * turns time and date into a timestamp one hour later. isOutOfRange tests a converted point
 * against the device's allowed area.
 */
using System;


namespace NetduinoApplication1
{
    class GPSParser
    {
        /// <summary>
        /// Returns { date, time } from the first GPRMC sentence, where field 9 is ddmmyy and field
        /// 1 is hhmmss with an optional fraction. Both entries stay null when there is no GPRMC
        /// sentence or it has fewer than ten fields.
        /// </summary>
        public static string[] GPSParseTime(string GPSOutput)
        {
            string GPSRecord = "";
            string[] time = new string[2];
            GPSOutput = GPSOutput.Trim();
            string[] lines = GPSOutput.Split('$');
            for (int i = 0; i < lines.Length; i++)
            {
                string RecordType = null;
                // Fragments of five characters or fewer cannot hold a five-letter sentence type,
                // so they are skipped; this includes the empty text before the first '$'.
                if (lines[i].Length > 5)
                    RecordType = lines[i].Substring(0, 5);
                else
                    continue;

                if (RecordType == "GPRMC")
                {
                    GPSRecord = lines[i];
                    GPSRecord = GPSRecord.Trim();
                    string[] values = GPSRecord.Split(',');
                    if (values.Length < 10)
                    {
                        Microsoft.SPOT.Debug.Print("GPSParser:Informace o case nebyla uplna");
                        break;  //Not all the information is available
                    }

                    time[0] = values[9];
                    time[1] = values[1];
                    break;
                }
            }
            return time;
        }

        /// <summary>
        /// Returns { latitude, longitude } as raw ddmm.mmmm and dddmm.mmmm strings from fields 2
        /// and 4 of the first GPGGA sentence. Both entries stay null when there is no GPGGA
        /// sentence, and they become empty strings when it has fewer than five fields.
        /// </summary>
        public static string[] GPSParse(string GPSOutput)
        {
            string GPSRecord = "";
            string[] position = new string[2];
            GPSOutput = GPSOutput.Trim();
            string[] lines = GPSOutput.Split('$');
            for (int i = 0; i < lines.Length; i++)
            {
                string RecordType = null;
                if (lines[i].Length > 5)
                    RecordType = lines[i].Substring(0, 5);
                else
                    continue;

                if (RecordType == "GPGGA") //GPGGA
                {
                    GPSRecord = lines[i];
                    GPSRecord = GPSRecord.Trim();
                    string[] values = GPSRecord.Split(',');
                    if (values.Length < 5)
                    {
                        Microsoft.SPOT.Debug.Print("GPSParser:Informace o pozicinebyla uplna");

                        position[0] = "";
                        position[1] = "";
                        break;  //Not all the information is available
                    }

                    position[0] = values[2];
                    position[1] = values[4];
                    Microsoft.SPOT.Debug.Print(position[0] + "N, " + position[1] + "E");
                    break;
                }
            }
            return position;
        }

        /// <summary>
        /// Converts both raw fields and formats them with four decimals, so "4916.45" becomes
        /// "49.2742" and "01507.1234" becomes "15.1187". It throws if either field is not a number.
        /// </summary>
        public static string[] Souradnice(string[] input)
        {
            string[] sour = new string[2];
            sour[0] = GpsEncodingToDegrees(input[0]).ToString("f4");
            sour[1] = GpsEncodingToDegrees(input[1]).ToString("f4");
            return sour;
        }
        static double GpsEncodingToDegrees(string gpsencoding)
        {
            double coordinate = Double.Parse(gpsencoding);
            // The cast is applied before the division, so this is integer division of the whole
            // part: 4916.45 gives 49 degrees and leaves 16.45 minutes, which are then divided by
            // 60.
            int degrees = (int)coordinate / 100;
            coordinate -= degrees * 100;
            return degrees + coordinate / 60;
        }
        /// <summary>
        /// Adds 10000 to the hhmmss number, which moves the hour forward by one, so "123519.00"
        /// becomes "133519". An hour of 23 gives 24xxxx, which parseTimeToDB rolls into the next
        /// day. Leading zeros are lost, so "085000" becomes "95000".
        /// </summary>
        public static string parseTime(string time)
        {
            string newTime = "";
            double t = Double.Parse(time);
            t += 10000;
            newTime = t.ToString();
            return newTime;
        }
        
        public static string parseTimeToDB(string[] timeAndDate)
        {
            string toReturn = "";
            if (Double.Parse(timeAndDate[1]) >= 240000) // parseTime dal hodinu 24 => 00 dalsiho dne
            {
                // When the time is 240000 or more, the date moves forward one day and 240000 is
                // subtracted, so { "150320", "244510" } becomes { "160320", "004510" }, padded to
                // six integer digits.
                DateTime den = new DateTime(2000 + Int32.Parse(timeAndDate[0].Substring(4, 2)), Int32.Parse(timeAndDate[0].Substring(2, 2)), Int32.Parse(timeAndDate[0].Substring(0, 2))).AddDays(1);
                timeAndDate = new string[] { den.ToString("ddMMyy"), (Double.Parse(timeAndDate[1]) - 240000).ToString("000000.###") };
            }
            // Times below 100000 have only five digits after parseTime, so the else branch adds
            // the missing leading hour zero: "95000" on date "150320" gives "2020-03-15 09:50:00".
            if (timeAndDate[1].Length > 5)
            {
                toReturn = "20" + timeAndDate[0][4] + timeAndDate[0][5] + "-" + timeAndDate[0][2] + timeAndDate[0][3] + "-"
                        + timeAndDate[0][0] + timeAndDate[0][1] + " " + timeAndDate[1][0] + timeAndDate[1][1] + ":" +
                        timeAndDate[1][2] + timeAndDate[1][3] + ":" + timeAndDate[1][4] + timeAndDate[1][5];
            }
            else
            {
                toReturn = "20" + timeAndDate[0][4] + timeAndDate[0][5] + "-" + timeAndDate[0][2] + timeAndDate[0][3] + "-"
                        + timeAndDate[0][0] + timeAndDate[0][1] + " 0" + timeAndDate[1][0] + ":" +
                        timeAndDate[1][1] + timeAndDate[1][2] + ":" + timeAndDate[1][3] + timeAndDate[1][4];
            }

            return toReturn;
        }

        /// <summary>
        /// Returns true when the point lies outside the allowed area. A circle compares squared
        /// offsets in the same units as the coordinates, and any other area uses the bounding box
        /// of Points.
        /// </summary>
        public static bool isOutOfRange(DeviceSettingsModel settings, PointModel location)
        {
            if (settings.Limitations.IsCircle)
            {
                double a = location.Latitude - settings.Limitations.Center.Latitude;
                double b = location.Longitude - settings.Limitations.Center.Longitude;
                double r = settings.Limitations.Distance;

                // A point exactly on the circle counts as outside. With center (50, 15), radius
                // 0.1 and location (50.05, 15.05), the sum is 0.005, which is below 0.01, so the
                // result is false.
                return ((a * a + b * b) >= (r * r));
            }
            else 
            {
                // These start values let the first point set every bound. With an empty Points
                // array they never change, the test below fails, and the point is reported as
                // outside.
                double leftMin = double.MaxValue, rightMax = double.MinValue, bottomMin = double.MaxValue, topMax = double.MinValue;

                PointModel[] points = settings.Limitations.Points;

                for (int i = 0; i < points.Length; i++)
                {
                    if (points[i].Latitude < leftMin)
                        leftMin = points[i].Latitude;

                    if (points[i].Latitude > rightMax)
                        rightMax = points[i].Latitude;

                    if (points[i].Longitude < bottomMin)
                        bottomMin = points[i].Longitude;

                    if (points[i].Longitude > topMax)
                        topMax = points[i].Longitude;
                }

                // The bounds are strict, so a point lying on the edge of the box is reported as
                // outside.
                if (location.Latitude < rightMax && location.Latitude > leftMin && location.Longitude > bottomMin && location.Longitude < topMax)
                    return false;
                else
                    return true;
            }
        }
    }
}
