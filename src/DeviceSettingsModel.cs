/*
 * Holds a device's settings: an ID, the number that SMS commands are accepted from and replies are
 * sent to, a Frequence that Program reads as seconds between location posts, and a LimitationModel
 * for the allowed area.
 */
namespace NetduinoApplication1
{
    class DeviceSettingsModel
    {
        string id;
        string numberToConfigure;
        int frequence;
        LimitationModel limitation;

        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        public string NumberToConfigure
        {
            get { return numberToConfigure; }
            set { numberToConfigure = value; }
        }
        public int Frequence
        {
            get { return frequence; }
            set { frequence = value; }
        }
        public LimitationModel Limitations
        {
            get { return limitation; }
            set { limitation = value; }
        }

        /// <summary>
        /// Creates an empty LimitationModel so that Limitations is not null on a
        /// default-constructed instance.
        /// </summary>
        public DeviceSettingsModel()
        {
            Limitations = new LimitationModel();
        }

        public DeviceSettingsModel(string ID, string numberToConfigure, int frequence, LimitationModel limitations)
        {
            this.ID = ID;
            NumberToConfigure = numberToConfigure;
            Frequence = frequence;
            Limitations = limitations;
        }
    }
}
