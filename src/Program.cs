/*
 * Runs a GPS tracker: a modem on COM1 is driven with AT commands, and a GPS receiver on COM2
 * streams NMEA text. Main powers the modem up and repeats initializationPost until
 * serial_DataReceived has parsed the settings JSON. It then handles any unread SMS command, closes
 * COM1 and hands over to serial2_DataReceived, which records lastLocation and, every
 * settings.Frequence seconds, reopens COM1 to post the position and to send an SMS when the device
 * is outside its area. The main loop toggles the backlight on button presses and periodically
 * calls CheckStatus, which pauses GPS reading to refetch settings and recheck SMS. Commands are
 * timed by fixed sleeps, and replies arrive only through serial_DataReceived, which routes them by
 * isSMS.
 */
using System;
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;
using System.IO.Ports;
using System.Threading;
using System.Text;

namespace NetduinoApplication1
{
    public class Program
    {
        /// <summary>
        /// This is the modem port. It stays closed while GPS data is read and is opened only around
        /// modem work; provedPrikaz, posliSMS and the POST methods do nothing while it is closed.
        /// </summary>
        static SerialPort serial;

        static SerialPort serial2;
        /// <summary>
        /// Sent as devID by initializationPost and passed to JSONParser.parseJson; later requests
        /// use settings.ID instead.
        /// </summary>
        static int ID = 1;
        /// <summary>
        /// Replaced by every chunk that serial_DataReceived reads while isSMS is true, so it holds
        /// the parse of the last such chunk.
        /// </summary>
        static SMSModel model;
        /// <summary>
        /// Stays null until a settings JSON has been parsed, and Main and CheckStatus loop until it
        /// is set. CheckStatus resets it to force a fresh fetch.
        /// </summary>
        static DeviceSettingsModel settings;
        /// <summary>
        /// Selects whether modem replies go to SMSParser.parse or to JSON assembly; only
        /// ReadUnreadSMS sets it.
        /// </summary>
        public static bool isSMS;
        /// <summary>
        /// Holds the start of a JSON reply that began with '{' but had no '}' in the same chunk; an
        /// empty string means nothing is pending.
        /// </summary>
        static string partOfJSON = "";
        /// <summary>
        /// Set on every valid GPS fix, not only on fixes that get posted. It stays null until the
        /// first fix, and in that case the SMS reply is "neznama lokace".
        /// </summary>
        static private PointModel lastLocation;

        /// <summary>
        /// Compared with settings.Frequence seconds to limit how often locations are posted.
        /// </summary>
        static DateTime lastPostTime;
        static object serialLock = new object(); // the modem port (serial) is used by CheckStatus and by the GPS handler, each on its own thread

        public static void Main()
        {
            OutputPort backlight = new OutputPort((Cpu.Pin)55, false);
            InputPort button = new InputPort((Cpu.Pin)29, false, Port.ResistorMode.Disabled);
            OutputPort output2 = new OutputPort(Cpu.Pin.GPIO_Pin4, false);

            OutputPort zapnout = new OutputPort((Cpu.Pin)53, false);

            serial = new SerialPort("COM1", 115200, Parity.None, 8, StopBits.One);
            serial2 = new SerialPort("COM2", 9600, Parity.None, 8, StopBits.One); //GPS serial port runs at 9600 baud

            serial.Open();

            output2.Write(true);
            System.Threading.Thread.Sleep(200);
            output2.Write(false);

            //ovládací pin - zapnout
            zapnout.Write(true);
            System.Threading.Thread.Sleep(1000);
            zapnout.Write(false);

            // This handler must be attached before initializationPost, because settings is
            // assigned only inside it.
            serial.DataReceived += new SerialDataReceivedEventHandler(serial_DataReceived);

            // Each attempt sleeps about 19 s in total, and the number of retries is not limited.
            while (settings == null)
            {
                initializationPost();
            }

            // Starting the clock here makes the first location post wait one full Frequence
            // period.
            lastPostTime = DateTime.Now;

            System.Threading.Thread.Sleep(4000);

            // CheckSMS acts on the model filled while ReadUnreadSMS held isSMS true, so these two
            // calls must run in this order.
            ReadUnreadSMS();
            CheckSMS(new object());
            System.Threading.Thread.Sleep(2000);

            // While COM1 is closed, later modem calls return early until a caller reopens it; the
            // GPS handler and CheckStatus both do so under serialLock.
            serial.Close();
            System.Threading.Thread.Sleep(5000);

            serial2.Open();
            serial2.DataReceived += new SerialDataReceivedEventHandler(serial2_DataReceived);

            System.Threading.Thread.Sleep(5000);


            //ledka
            bool state1 = false;
            bool backlightOn = false;
            DateTime start = DateTime.Now;
            while (true)
            {
                TimeSpan check = DateTime.Now - start;
                if (check.Seconds > 30)
                {
                    // CheckStatus runs on this thread and sleeps for at least 55 s, so button
                    // presses are not seen while it runs.
                    CheckStatus(new object());
                    start = DateTime.Now;
                }

                state1 = button.Read();      //zacitat cyklus

                // The input reads false while the button is pressed. Each press toggles the
                // backlight once, and the inner loop busy-waits for release so that a held button
                // does not keep toggling.
                if (!state1)          //pokud je zmacknuto - swichpuje true/false (toggle) 
                {
                    backlightOn = !backlightOn;
                    backlight.Write(backlightOn);         //zapsani hodnoty do LEDky

                    do
                    {
                        state1 = button.Read();       //button released - cekacku pokud uvolnit!
                    }
                        while (state1 == false);    //until je released
                }
            }
        }

        #region HTTP POSTS

        /// <summary>
        /// Connection established,gprs activity, http post for initialize settings
        /// </summary>
        private static void initializationPost()
        {
            // Does nothing when COM1 is closed. Otherwise it sets up the connection, POSTs devID
            // and waits for the reply that serial_DataReceived turns into settings.
            if (!serial.IsOpen) return;

            string postData = "devID=" + ID;

            string url = "http://tracker.example/gpstrack/scripts/settings.php";
            
            //Connect GPRS
            provedPrikaz("AT+QIFGCNT=0",1000);
            // Together with the command above, these four steps set up and activate the
            // packet-data connection. Each POST or GET method here repeats them and ends with
            // AT+QIDEACT.
            provedPrikaz("AT+QICSGP=1,\"internet.t-mobile.cz\"",1000);
            provedPrikaz("AT+QIREGAPP",1000);
            provedPrikaz("AT+QIACT",1000);

            // The declared length is url.Length characters, which equals the number of bytes sent
            // because the URL is ASCII. The raw URL bytes follow, then a 0x1A byte, as in
            // posliSMS.
            provedPrikaz("AT+QHTTPURL=" + url.Length + ",30",1000);
            byte[] bytesUrl = Encoding.UTF8.GetBytes(url);
            serial.Write(bytesUrl, 0, bytesUrl.Length);

            System.Threading.Thread.Sleep(1000);
            byte[] atprikaz2 = new byte[1];
            atprikaz2[0] = 0x1A;
            serial.Write(atprikaz2, 0, atprikaz2.Length);

            // The body length is declared first and the body bytes are written after it. The 10 s
            // sleep comes before AT+QHTTPREAD, and serial_DataReceived expects the JSON after that
            // command.
            provedPrikaz("AT+QHTTPPOST=" + postData.Length + ",50,60");
            bytesUrl = Encoding.UTF8.GetBytes(postData);
            serial.Write(bytesUrl, 0, bytesUrl.Length);

            System.Threading.Thread.Sleep(10000);

            provedPrikaz("AT+QHTTPREAD=60", 1000);

            provedPrikaz("AT+QIDEACT", 1000);
        }

        /// <summary>
        /// Needs settings to be set, because devID comes from it. time is the timestamp from
        /// GPSParser.parseTimeToDB, and souradnice holds the four-decimal degrees from Souradnice.
        /// </summary>
        private static void httpPostLocation(string[] souradnice, string time)
        {
            if (!serial.IsOpen) return;

            string postData = "lat=" + souradnice[0] + "&lon=" + souradnice[1] + "&date=" + time + "&devID=" + settings.ID;

            string url = "http://tracker.example/gpstrack/scripts/locationsave.php";

            provedPrikaz("AT+QIFGCNT=0");
            provedPrikaz("AT+QICSGP=1,\"internet.t-mobile.cz\"");
            provedPrikaz("AT+QIREGAPP");
            provedPrikaz("AT+QIACT");


            provedPrikaz("AT+QHTTPURL=" + url.Length + ",30");
            System.Threading.Thread.Sleep(5000);
            byte[] bytesUrl = Encoding.UTF8.GetBytes(url);
            serial.Write(bytesUrl, 0, bytesUrl.Length);
            System.Threading.Thread.Sleep(1000);

            byte[] atprikaz2 = new byte[1];
            atprikaz2[0] = 0x1A;
            serial.Write(atprikaz2, 0, atprikaz2.Length);

            // The declared length must match the body written next; every part is ASCII, so the
            // character and byte counts agree.
            provedPrikaz("AT+QHTTPPOST=" + postData.Length + ",50,20");
            System.Threading.Thread.Sleep(500);
            bytesUrl = Encoding.UTF8.GetBytes(postData);
            serial.Write(bytesUrl, 0, bytesUrl.Length);

            System.Threading.Thread.Sleep(5000);
            provedPrikaz("AT+QHTTPREAD=15");

            provedPrikaz("AT+QIDEACT");
        }

        /// <summary>
        /// Sends the current settings.Frequence to the server after an SMS has changed it.
        /// </summary>
        private static void httpPostTimeout()
        {
            if (!serial.IsOpen) return;

            string postData = "devID=" + settings.ID + "&timeout=" + settings.Frequence;
            string url = "http://tracker.example/gpstrack/scripts/changetimeout.php";

            provedPrikaz("AT+QIFGCNT=0", 1000);
            provedPrikaz("AT+QICSGP=1,\"internet.t-mobile.cz\"", 1000);
            provedPrikaz("AT+QIREGAPP", 1000);
            provedPrikaz("AT+QIACT", 1000);


            provedPrikaz("AT+QHTTPURL=" + url.Length + ",30", 1000);
            System.Threading.Thread.Sleep(5000);
            byte[] bytesUrl = Encoding.UTF8.GetBytes(url);
            serial.Write(bytesUrl, 0, bytesUrl.Length);
            System.Threading.Thread.Sleep(1000);

            byte[] atprikaz2 = new byte[1];
            atprikaz2[0] = 0x1A;
            serial.Write(atprikaz2, 0, atprikaz2.Length);

            provedPrikaz("AT+QHTTPPOST=" + postData.Length + ",50,20");
            System.Threading.Thread.Sleep(1500);
            bytesUrl = Encoding.UTF8.GetBytes(postData);
            serial.Write(bytesUrl, 0, bytesUrl.Length);

            System.Threading.Thread.Sleep(1000);
            provedPrikaz("AT+QHTTPREAD=15", 1000);

            provedPrikaz("AT+QIDEACT", 1000);
        }
        #endregion

        #region GPS READ
        //Checking for unread SMS
        private static void ReadUnreadSMS()
        {
            // While isSMS is true, every modem chunk is parsed as an SMS and replaces model. The
            // sleeps keep the flag set long enough for the AT+CMGL reply to arrive.
            isSMS = true;
            provedPrikaz("AT+CMGF=1", 1000);
            System.Threading.Thread.Sleep(1000);
            provedPrikaz("AT+CMGL=\"REC UNREAD\"", 1000);
            System.Threading.Thread.Sleep(3000);
            isSMS = false;

            // Deletes only the message at storage index 1.
            provedPrikaz("AT+CMGD=1", 1000);
        }

        /// <summary>
        /// Sends the position as a GET query with date fixed to 0 and devID fixed to 1, using the
        /// same connection steps as the POST methods.
        /// </summary>
        private static void HTTPGetLocation(string[] souradnice)
        {
            string url = "http://tracker.example/gpstrack/scripts/getmethod.php?lat=" +
                        souradnice[0] + "&lon=" + souradnice[1] + "&date=0&devID=1";

            provedPrikaz("AT+QIFGCNT=0");
            provedPrikaz("AT+QICSGP=1,\"internet.t-mobile.cz\"");
            provedPrikaz("AT+QIREGAPP");
            provedPrikaz("AT+QIACT");

            provedPrikaz("AT+QHTTPURL=" + url.Length + ",30");

            System.Threading.Thread.Sleep(5000);
            byte[] bytesUrl = Encoding.UTF8.GetBytes(url);
            serial.Write(bytesUrl, 0, bytesUrl.Length);

            System.Threading.Thread.Sleep(1000);
            byte[] atprikaz2 = new byte[1];
            atprikaz2[0] = 0x1A;
            serial.Write(atprikaz2, 0, atprikaz2.Length);

            System.Threading.Thread.Sleep(1000);
            provedPrikaz("AT+QHTTPGET=30");

            System.Threading.Thread.Sleep(1000);
            provedPrikaz("AT+QHTTPREAD=15");

            System.Threading.Thread.Sleep(1000);
            provedPrikaz("AT+QIDEACT");
        }
        #endregion
        #region CHECK METHODS
        public static void CheckStatus(object state)
        {
            // Removing the handler stops new GPS events. A handler that is already running ends
            // its loop once the port is closed, because the loop checks serial2.IsOpen.
            serial2.DataReceived -= new SerialDataReceivedEventHandler(serial2_DataReceived);
            System.Threading.Thread.Sleep(10000);
            serial2.Close();
            System.Threading.Thread.Sleep(10000);
            
            // The lock is held for all COM1 work, so this cannot overlap with a position post from
            // serial2_DataReceived, which takes the same lock.
            lock (serialLock)
            {
                if (!serial.IsOpen) serial.Open();
                System.Threading.Thread.Sleep(1000);
            
                System.Threading.Thread.Sleep(5000);

                // Clearing settings makes the loop wait for a fresh JSON reply before SMS handling
                // continues.
                settings = null;
                while (settings == null)
                {
                    initializationPost();
                }

                System.Threading.Thread.Sleep(1000);

                ReadUnreadSMS();

                System.Threading.Thread.Sleep(1000);

                // Handles SMS the same way as CheckSMS, except that a frequency change is not
                // confirmed by SMS.
                if (SMSParser.lastLocation(settings, model))
                {
                    if (lastLocation != null)
                    {
                        posliSMS(settings.NumberToConfigure, "posledni poloha: " + lastLocation.Latitude + " " + lastLocation.Longitude);
                    }

                    if (lastLocation == null)
                        posliSMS(settings.NumberToConfigure, "neznama lokace");
                }

                if (SMSParser.configureFrequence(settings, model))
                {
                    // The value is taken as seconds: "frekvence 60" sets Frequence to 60, so
                    // positions are posted at most once a minute.
                    settings.Frequence = Int32.Parse(SMSParser.parseValue(model.Text));
                    System.Threading.Thread.Sleep(200);
                    httpPostTimeout();
                }

                serial.Close();
            }
            System.Threading.Thread.Sleep(1000);

            serial2.Open();
            serial2.DataReceived += new SerialDataReceivedEventHandler(serial2_DataReceived);
        }

        public static void CheckSMS(object state)
        {
            System.Threading.Thread.Sleep(1000);

            // Text is null when the parsed reply had fewer than 13 tokens, so there is no command
            // to act on.
            if (model.Text == null)
            {
                return;
            }

            // Replies go to settings.NumberToConfigure, which lastLocation and configureFrequence
            // have already required to equal the sender.
            if (SMSParser.lastLocation(settings, model))
            {
                if (lastLocation != null)
                {
                    posliSMS(settings.NumberToConfigure, "posledni poloha: " + lastLocation.Latitude + " " + lastLocation.Longitude);
                }

                if (lastLocation == null)
                    posliSMS(settings.NumberToConfigure, "neznama lokace");
            }

            if (SMSParser.configureFrequence(settings, model))
            {
                settings.Frequence = Int32.Parse(SMSParser.parseValue(model.Text));
                System.Threading.Thread.Sleep(200);
                posliSMS(settings.NumberToConfigure, "probehla zmena nastaveni frekvence");
                System.Threading.Thread.Sleep(1000);
                httpPostTimeout();
            }
        }

        /// <summary>
        /// Sends a GET to a fixed URL through the same connection steps; its reply reaches
        /// serial_DataReceived like any other reply.
        /// </summary>
        private static void HTTPGet()
        {
            provedPrikaz("AT+QIFGCNT=0");
            provedPrikaz("AT+QICSGP=1,\"INTERNET.T-MOBILE.CZ\"");
            provedPrikaz("AT+QIREGAPP");
            provedPrikaz("AT+QIACT");

            string url = "http://tracker.example/gpstrack/scripts/getmethod.php?lat10=&lon=15&date=0&devID=1";

            provedPrikaz("AT+QHTTPURL=" + url.Length + ",30");

            System.Threading.Thread.Sleep(5000);
            byte[] bytesUrl = Encoding.UTF8.GetBytes(url);
            serial.Write(bytesUrl, 0, bytesUrl.Length);

            System.Threading.Thread.Sleep(1000);
            byte[] atprikaz2 = new byte[1];
            atprikaz2[0] = 0x1A;
            serial.Write(atprikaz2, 0, atprikaz2.Length);

            System.Threading.Thread.Sleep(1000);
            provedPrikaz("AT+QHTTPGET=30");

            System.Threading.Thread.Sleep(1000);
            provedPrikaz("AT+QHTTPREAD=15");

            System.Threading.Thread.Sleep(1000);
            provedPrikaz("AT+QIDEACT");
        }

        /// <summary>
        /// Activates the connection, sends a ping command to a fixed address and deactivates again;
        /// the results are only seen through the receive handler's Debug.Print.
        /// </summary>
        private static void Ping()
        {
            provedPrikaz("AT+QIFGCNT=0");
            provedPrikaz("AT+QICSGP=1,\"INTERNET.T-MOBILE.CZ\"");
            provedPrikaz("AT+QIREGAPP");

            provedPrikaz("AT+QIACT");
            provedPrikaz("AT+QPING=\"8.8.8.8\"");
            provedPrikaz("AT+QIDEACT");
        }
        #endregion
        #region SERIAL_RECEIVED

        /// <summary>
        /// Reads all bytes waiting on COM1 as one chunk. A chunk whose first byte is 0 is ignored;
        /// otherwise it is decoded as UTF-8 and then either parsed as an SMS or fed to JSON
        /// assembly. Every chunk is printed.
        /// </summary>
        private static void serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (serial.IsOpen)
            {
                while (serial.BytesToRead > 0)
                {
                    byte[] buff = new byte[serial.BytesToRead];

                    serial.Read(buff, 0, buff.Length);
                    string input;

                    if (buff[0] == 0x00)
                    {
                        input = "";
                    }
                    else
                    {
                        char[] x = System.Text.Encoding.UTF8.GetChars(buff);

                        input = new string(x);

                        if (isSMS)
                        {
                            Thread.Sleep(200);
                            model = SMSParser.parse(input);
                        }
                        else
                        {
                            Thread.Sleep(200);

                            try
                            {
                                int index = input.IndexOf('{');

                                if (index != -1) //The input contains {
                                {
                                    int index2 = input.LastIndexOf('}');

                                    // The whole object arrived in one chunk. The text from the
                                    // first '{' up to, but not including, the last '}' goes to
                                    // parseJson, so "x{a}y" becomes "{a".
                                    if (index2 != -1) //The input contains { and }
                                    {
                                        input = input.Substring(input.IndexOf('{'));
                                        input = input.Substring(0, input.LastIndexOf('}'));
                                        settings = JSONParser.parseJson(input, ID);
                                    }
                                    else //The input is a part of JSON (or is the rest of the JSON)
                                    {
                                        // Only the start of an object arrived; it replaces any
                                        // earlier unfinished fragment.
                                        input = input.Substring(input.IndexOf('{'));
                                        partOfJSON = input;
                                    }
                                }
                                else //The input may not contain {
                                {
                                    if (partOfJSON != "")
                                    {
                                        int index2 = input.LastIndexOf('}');

                                        if (index2 != -1) //the input cointains } => so the rest of the JSON
                                        {
                                            // The closing chunk is cut before its last '}' and
                                            // appended, so parseJson gets the same shape as in the
                                            // one-chunk case: "{a" followed by "b}y" becomes
                                            // "{ab".
                                            input = input.Substring(0, input.LastIndexOf('}'));
                                            partOfJSON = partOfJSON + input;
                                            settings = JSONParser.parseJson(partOfJSON, ID);
                                            partOfJSON = ""; //reseting for next use
                                        }
                                    }
                                }
                            }
                            catch (Exception) { Thread.Sleep(1000); }
                        }
                    }
                    Debug.Print(input);
                }
            }

        }

        /// <summary>
        /// Parses each chunk from COM2. Position and time must both come from the same chunk,
        /// because GPGGA and GPRMC are searched for in the same input. The post path opens COM1
        /// under serialLock, sends an SMS if isOutOfRange is true, posts the location and closes
        /// COM1 again.
        /// </summary>
        private static void serial2_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (serial2.IsOpen)
            {
                while (serial2.IsOpen && serial2.BytesToRead > 0)
                {
                    // Any exception in parsing or posting, such as a non-numeric field reaching
                    // Double.Parse, is caught with a 1 s pause, and the loop goes on with the next
                    // bytes.
                    try
                    {
                        byte[] buff = new byte[serial2.BytesToRead];

                        serial2.Read(buff, 0, buff.Length);

                        Thread.Sleep(200);

                        char[] x = System.Text.Encoding.UTF8.GetChars(buff);
                        string input = new string(x);

                        TimeSpan sinceLastPost = DateTime.Now - lastPostTime;

                        string[] time = new string[2];
                        string[] position = new string[2];

                        string[] rawPosition = GPSParser.GPSParse(input);
                        string timeDB = "";

                        // A fix needs a chunk longer than 50 characters and a latitude field
                        // longer than 3 characters; other chunks are only printed.
                        if (input.Length > 50 && rawPosition[0].Length > 3)
                        {
                            time = GPSParser.GPSParseTime(input);
                            // Both the date and the time must be longer than 5 characters, for
                            // example "150320" and "123519.00".
                            if (time[0].Length > 5 && time[1].Length > 5)
                            {
                                time[1] = GPSParser.parseTime(time[1]);

                                position = GPSParser.Souradnice(rawPosition); // vyparsovavam souradnice


                                if (time[0].Length > 3)
                                {
                                    timeDB = GPSParser.parseTimeToDB(time);

                                    // Built from the four-decimal strings, so it carries the
                                    // rounding applied by Souradnice.
                                    lastLocation = new PointModel(Double.Parse(position[0]), Double.Parse(position[1]));

                                    // Frequence is in seconds. With a value of 60 and the last
                                    // post 45 s ago, nothing is sent; with Frequence 0, every
                                    // valid chunk is posted.
                                    TimeSpan frequence = new TimeSpan(0, 0, settings.Frequence);
                                    if (sinceLastPost >= frequence)
                                    {
                                        lock (serialLock)
                                        {
                                            // The warning SMS goes out first and the post follows,
                                            // both in the same COM1 session.
                                            if (GPSParser.isOutOfRange(settings, lastLocation))
                                            {
                                                if (!serial.IsOpen) serial.Open();
                                                System.Threading.Thread.Sleep(1000);
                                                posliSMS(settings.NumberToConfigure, "zarizeni mimo vytceny prostor");
                                            }

                                            if (!serial.IsOpen) serial.Open();
                                            System.Threading.Thread.Sleep(1000);
                                        
                                            httpPostLocation(position, timeDB);

                                            lastPostTime = DateTime.Now;
                                            System.Threading.Thread.Sleep(1000);
                                            serial.Close();
                                        }
                                    }

                                }
                            }
                        }
                        System.Threading.Thread.Sleep(1000);
                        Debug.Print(position[0] + "N");
                        Debug.Print(position[1] + "S");
                        Debug.Print(timeDB);
                        Debug.Print("-------------------------------------------------------------------------------");
                        Debug.Print(input);
                    }
                    catch(Exception) { Thread.Sleep(1000); }
                }
            }
        }
        #endregion

        #region SMS METHODS
        /// <summary>
        /// Sets text mode and requests the message at storage index cislo. The reply reaches
        /// serial_DataReceived, which treats it as an SMS only while isSMS is set.
        /// </summary>
        private static void ReadSMS(string cislo)
        {
            byte[] atprikaz1 = Encoding.UTF8.GetBytes("AT+CMGF=1\r\n");
            serial.Write(atprikaz1, 0, atprikaz1.Length);
            System.Threading.Thread.Sleep(1000);

            //AT+CMGR=2
            atprikaz1 = Encoding.UTF8.GetBytes("AT+CMGR=" + cislo + "\r\n");
            serial.Write(atprikaz1, 0, atprikaz1.Length);
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// Sends a text-mode SMS: AT+CMGS with the number, 1 s for the modem's prompt, the text,
        /// then 0x1A to end the message. It does nothing while COM1 is closed, so callers on the
        /// GPS path open the port first.
        /// </summary>
        private static void posliSMS(string cislo, string text)
        {
            if (!serial.IsOpen) return;

            byte[] atprikaz1 = Encoding.UTF8.GetBytes("AT+CMGF=1\r\n");
            serial.Write(atprikaz1, 0, atprikaz1.Length);
            System.Threading.Thread.Sleep(1000);

            atprikaz1 = Encoding.UTF8.GetBytes("AT+CMGS=\"" + cislo + "\"\r\n");
            serial.Write(atprikaz1, 0, atprikaz1.Length);
            System.Threading.Thread.Sleep(1000);

            atprikaz1 = Encoding.UTF8.GetBytes(text);
            serial.Write(atprikaz1, 0, atprikaz1.Length);
            System.Threading.Thread.Sleep(200);

            byte[] atprikaz2 = new byte[1];
            atprikaz2[0] = 0x1A;
            serial.Write(atprikaz2, 0, atprikaz2.Length);
            System.Threading.Thread.Sleep(1000);
        }
        #endregion

        #region SIGNAL STRENGTH

        /// <summary>
        /// Queries signal quality; the reply appears only in serial_DataReceived.
        /// </summary>
        private static void signal()
        {
            byte[] atprikaz1 = Encoding.UTF8.GetBytes("AT+CSQ\r\n");
            serial.Write(atprikaz1, 0, atprikaz1.Length);
            System.Threading.Thread.Sleep(1000);
        }

        private static void getPripojeno()
        {
            // Queries the packet-service attach state.
            byte[] atprikaz1 = Encoding.UTF8.GetBytes("AT+CGATT?\r\n");
            serial.Write(atprikaz1, 0, atprikaz1.Length);
            System.Threading.Thread.Sleep(1000);
        }

        private static void gprsPokus()
        {
            // Requests a packet-service attach.
            byte[] atprikaz1 = Encoding.UTF8.GetBytes("AT+CGATT=1\r\n");
            serial.Write(atprikaz1, 0, atprikaz1.Length);
            System.Threading.Thread.Sleep(1000);
        }
        #endregion

        /// <summary>
        /// Appends CR LF, writes the command and sleeps. Nothing is read here, so the sleep is the
        /// only wait for the modem, and replies are handled separately by serial_DataReceived.
        /// </summary>
        private static void provedPrikaz(string atPrikaz, int sleep = 1000)
        {
            if (!serial.IsOpen) return;

            byte[] atprikaz = Encoding.UTF8.GetBytes(atPrikaz + "\r\n");
            serial.Write(atprikaz, 0, atprikaz.Length);
            System.Threading.Thread.Sleep(sleep);
        }
    }
}
