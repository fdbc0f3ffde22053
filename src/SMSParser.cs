/*
 * Extracts an SMS from modem text and decides which command it carries. parse splits the text into
 * tokens and picks fields by their position. lastLocation and configureFrequence accept a message
 * only when its Number equals settings.NumberToConfigure, and parseValue reads the argument of a
 * frequency command.
 */
using System;

namespace NetduinoApplication1
{
    class SMSParser
    {
        /// <summary>
        /// Counts runs of letters and digits, where a run may continue through '.'. Token 2 becomes
        /// Id, token 5 with "00" in front becomes Number, and tokens 13 and 14 joined by a space
        /// become Text. Because '+' is not part of a token, "+123456" yields "00123456".
        /// </summary>
        public static SMSModel parse(string input)
        {
            SMSModel sms = new SMSModel();
            char[] chars = input.ToCharArray();

            int iterator1 = 0;
            int iterator2 = 0;
            int iterator3 = 0;
            int tokenNumber = 0;

            while (iterator2 != chars.Length)
            {
                if ((chars[iterator2] >= '0' && chars[iterator2] <= '9') ||
                    (chars[iterator2] >= 'A' && chars[iterator2] <= 'Z') ||
                    (chars[iterator2] >= 'a' && chars[iterator2] <= 'z'))

                {
                    char[] tmp = new char[20];

                    do
                    {
                        // Tokens longer than 20 characters are cut to their first 20, and the
                        // unused nul slots are trimmed below.
                        if (iterator3 < tmp.Length)
                            tmp[iterator3] = chars[iterator1];
                        iterator3++;
                        iterator1++;
                        // Leaves iterator2 on the token's last character, so the outer increment
                        // moves past the token.
                        iterator2 = iterator1;
                        iterator2--;
                        if (iterator1 == chars.Length) break;
                    }
                    while ((chars[iterator1] >= '0' && chars[iterator1] <= '9') ||
                            (chars[iterator1] >= 'A' && chars[iterator1] <= 'Z') ||
                            (chars[iterator1] >= 'a' && chars[iterator1] <= 'z') || chars[iterator1] == '.');

                    iterator3 = 0;
                    tokenNumber++;

                    string txt = new string(tmp);
                    txt = txt.Trim('\0');

                    if (tokenNumber == 2)
                        sms.Id = txt;

                    if (tokenNumber == 5)
                        sms.Number = "00" + txt;

                    if (tokenNumber == 13)
                        sms.Text = txt;

                    if (tokenNumber == 14)
                        sms.Text = sms.Text + " " + txt;
                }
                iterator2++;
                iterator1 = iterator2;
            }


            return sms;
        }

        /// <summary>
        /// Returns true only for the exact text "posledni poloha" from the configured number; a
        /// null Text throws inside the try and gives false.
        /// </summary>
        public static bool lastLocation(DeviceSettingsModel settings, SMSModel sms)
        {
            if (settings.NumberToConfigure.Equals(sms.Number))
            {
                try
                {
                    return sms.Text.Equals("posledni poloha");
                }
                catch (Exception) { }
            }
            return false;
        }

        public static bool configureFrequence(DeviceSettingsModel settings, SMSModel sms)
        {
            if (settings.NumberToConfigure.Equals(sms.Number))
            {

                String firstPart = "";
                try
                {
                    // A text shorter than nine characters makes Substring throw, which leaves
                    // firstPart empty, so the result is false.
                    firstPart = sms.Text.Substring(0, 9);
                }
                catch (Exception)
                {
                }

                return firstPart.Equals("frekvence");
            }
            else return false;
        }

        /// <summary>
        /// Returns the second space-separated word, which for a Text built by parse is token 14:
        /// "frekvence 60" gives "60".
        /// </summary>
        public static string parseValue(string sms)
        {
            string[] words = sms.Split(' ');

            return words[1];
        }
    }
}
