/*
 * Holds one position as Latitude and Longitude doubles. Program fills it with decimal degrees from
 * GPSParser.Souradnice, and isOutOfRange compares it against the allowed area.
 */
namespace NetduinoApplication1
{
    class PointModel
    {
        double latitude;
        double longitude;

        public double Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        public double Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        public PointModel(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
