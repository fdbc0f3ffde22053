/*
 * Reads device settings out of a JSON-like text by position rather than by key. It splits the text
 * into runs of letters, digits and dots, and numbers each run from 1. Fixed run numbers are copied
 * into a DeviceSettingsModel: frequency, the number to configure, and the limit type. The limit
 * type selects how later runs become circle or rectangle limits.
 */
using System;

namespace NetduinoApplication1 {
    class JSONParser {
        /// <summary>
        /// Keys and values both count as runs. For example, in {"f":"7"} the run f is 1 and 7 is 2.
        /// The ID argument is stored as text, and is never read from the input.
        /// </summary>
        public static DeviceSettingsModel parseJson(string input, int ID) {
            var settings = new DeviceSettingsModel();

            settings.ID = ID.ToString();

            char[] para = input.ToCharArray();
            // Holds the circle centre in slot 0, or the two rectangle corners in order; a third
            // point would overflow.
            PointModel[] points = new PointModel[2];
            int i = 0;

            int j = 0;

            string limitaX = "";
            string limitType = "";

            int count = 0;

            int m = 0;

            int paraNumber = 0;

            while (count != para.Length) {
                // A run can only start on a letter or digit, but once started it may also take in
                // dots, as in 1.5.
                if ((para[count] >= '0' && para[count] <= '9') || (para[count] >= 'A' && para[count] <= 'Z') || (para[count] >= 'a' && para[count] <= 'z')) {
                    char[] parametrChars = new char[para.Length - count];
                    j = count;

                    while (j < para.Length && ((para[j] >= '0' && para[j] <= '9') || (para[j] >= 'A' && para[j] <= 'Z') || (para[j] >= 'a' && para[j] <= 'z') || para[j] == '.')) {
                        parametrChars[m] = para[j];
                        m++;
                        j++;
                    }
                    // Resetting m makes the next run fill its buffer from index 0.
                    m = 0;
                    paraNumber++;
                    string parametr = new string(parametrChars);
                    parametr = parametr.Trim('\0');

                    if (paraNumber == 5) settings.Frequence = Int32.Parse(parametr);

                    if (paraNumber == 8) settings.NumberToConfigure = parametr;

                    if (paraNumber == 11) limitType = parametr;

                    // limitType is empty until run 11 is read, so circle and rect fields are only
                    // filled from run 11 on.
                    if (limitType.Equals("circle")) {
                        settings.Limitations.IsCircle = true;

                        if (paraNumber == 13) limitaX = parametr;

                        if (paraNumber == 14) {
                            points[i] = new PointModel(Double.Parse(limitaX), Double.Parse(parametr));
                            i++;
                            settings.Limitations.Center = points[i - 1];
                        }
                        if (paraNumber == 16) settings.Limitations.Distance = Double.Parse(parametr);
                    }
                    if (limitType.Equals("rect")) {
                        settings.Limitations.IsCircle = false;

                        // Run 13 only holds the x text until run 14 supplies y for the same point.
                        if (paraNumber == 13) limitaX = parametr;

                        if (paraNumber == 14) {
                            points[i] = new PointModel(Double.Parse(limitaX), Double.Parse(parametr));
                            i++;
                        }
                        if (paraNumber == 15) limitaX = parametr;

                        if (paraNumber == 16) {
                            points[i] = new PointModel(Double.Parse(limitaX), Double.Parse(parametr));
                            i++;
                            settings.Limitations.Points = points;
                        }
                    }
                    // Skips the scan past the run just read; the count++ below then also steps
                    // over the character that ended it.
                    count = j;
                }
                count++;
            }
            return settings;
        }
    }
}
