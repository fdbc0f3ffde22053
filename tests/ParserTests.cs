/*
 * Unit tests of the tracker's parsers, each on input written out in the test. JSONParser.parseJson
 * reads a settings document with a circle or rectangle limitation. SMSParser reads a +CMGL listing
 * and matches commands against the configured number. GPSParser takes coordinates and time from
 * NMEA sentences, turns time into a database string and decides whether a point lies outside the
 * limitation.
 */
using NetduinoApplication1;
using Xunit;

public class JSONParserTests
{
    /// <summary>
    /// The settings document up to its limitation; each test appends a limitation object and the
    /// closing braces.
    /// </summary>
    const string Head = "{\"settings\":{\"devID\":\"1\",\"frequence\":\"20\",\"sms\":{\"number\":\"00420777123456\"},";

    [Fact]
    public void CircleSettings()
    {
        var settings = JSONParser.parseJson(Head + "\"limitation\":{\"type\":\"circle\",\"points\":[[\"50.0800\",\"14.4200\"]],\"distance\":\"0.0100\"}}}", 1);

        Assert.Equal("1", settings.ID);
        Assert.Equal(20, settings.Frequence);
        Assert.Equal("00420777123456", settings.NumberToConfigure);
        Assert.True(settings.Limitations.IsCircle);
        Assert.Equal(50.08, settings.Limitations.Center.Latitude);
        Assert.Equal(14.42, settings.Limitations.Center.Longitude);
        Assert.Equal(0.01, settings.Limitations.Distance);
    }

    [Fact]
    public void RectSettings()
    {
        var settings = JSONParser.parseJson(Head + "\"limitation\":{\"type\":\"rect\",\"points\":[[\"50.0\",\"14.3\"],[\"50.2\",\"14.6\"]]}}}", 1);

        Assert.False(settings.Limitations.IsCircle);
        Assert.Equal(50.0, settings.Limitations.Points[0].Latitude);
        Assert.Equal(14.3, settings.Limitations.Points[0].Longitude);
        Assert.Equal(50.2, settings.Limitations.Points[1].Latitude);
        Assert.Equal(14.6, settings.Limitations.Points[1].Longitude);
    }
}

public class SMSParserTests
{
    /// <summary>
    /// Configured number 00420777123456, frequence 20 and no limitation, shared by all the SMS
    /// tests.
    /// </summary>
    static readonly DeviceSettingsModel Settings = new DeviceSettingsModel("1", "00420777123456", 20, null);

    static SMSModel Sms(string number, string text)
    {
        return new SMSModel("1", "REC UNREAD", number, "", text);
    }

    [Fact]
    public void ParsesListedMessage()
    {
        // The sender +420777123456 must come back as 00420777123456, with the leading plus
        // replaced by 00.
        var sms = SMSParser.parse("\r\n+CMGL: 1,\"REC UNREAD\",\"+420777123456\",\"\",\"14/05/20,10:15:30+08\"\r\nposledni poloha\r\n\r\nOK\r\n");

        Assert.Equal("1", sms.Id);
        Assert.Equal("00420777123456", sms.Number);
        Assert.Equal("posledni poloha", sms.Text);
    }

    [Fact]
    public void LastLocationOnlyFromConfiguredNumber()
    {
        Assert.True(SMSParser.lastLocation(Settings, Sms("00420777123456", "posledni poloha")));
        // The same text sent from another number must not count as a request.
        Assert.False(SMSParser.lastLocation(Settings, Sms("00420606000000", "posledni poloha")));
    }

    [Fact]
    public void FrequenceCommandAndValue()
    {
        var sms = Sms("00420777123456", "frekvence 30");

        Assert.True(SMSParser.configureFrequence(Settings, sms));
        // The value is the text after the command word, kept as a string.
        Assert.Equal("30", SMSParser.parseValue(sms.Text));
    }

    [Fact]
    public void ShortTextIsNoFrequenceCommand()
    {
        Assert.False(SMSParser.configureFrequence(Settings, Sms("00420777123456", "ahoj")));
    }
}

public class GPSParserTests
{
    const string Fix = "$GPGGA,101530.00,5004.8000,N,01425.2000,E,1,08,0.9,230.0,M,45.0,M,,*62\r\n"
        + "$GPRMC,101530.00,A,5004.8000,N,01425.2000,E,0.0,0.0,200514,,,A*53\r\n";

    [Fact]
    public void ParsesPositionAndTime()
    {
        string[] raw = GPSParser.GPSParse(Fix);
        // Worked through: 5004.8000 is 50 degrees and 4.8 minutes, and 4.8/60 = 0.08, giving
        // 50.0800; likewise 01425.2000 gives 14 + 25.2/60 = 14.4200.
        Assert.Equal(new[] { "5004.8000", "01425.2000" }, raw);
        Assert.Equal(new[] { "50.0800", "14.4200" }, GPSParser.Souradnice(raw));
        // The RMC sentence yields its date field first, then its time field.
        Assert.Equal(new[] { "200514", "101530.00" }, GPSParser.GPSParseTime(Fix));
    }

    [Fact]
    public void ShortRmcGivesNoTime()
    {
        // An RMC sentence cut off before those fields gives an array of two nulls.
        Assert.Equal(new string[2], GPSParser.GPSParseTime("$GPRMC,101530.00,A,5004.8000,N*00"));
    }

    [Fact]
    public void TimeToDatabase()
    {
        // Each time comes out one hour later; 231530.00 on the year's last day rolls over into the
        // next day and year.
        Assert.Equal("2014-05-20 11:15:30", GPSParser.parseTimeToDB(new[] { "200514", GPSParser.parseTime("101530.00") }));
        Assert.Equal("2014-05-20 09:15:30", GPSParser.parseTimeToDB(new[] { "200514", GPSParser.parseTime("081530.00") }));
        Assert.Equal("2015-01-01 00:15:30", GPSParser.parseTimeToDB(new[] { "311214", GPSParser.parseTime("231530.00") }));
    }

    [Fact]
    public void OutOfCircle()
    {
        var settings = new DeviceSettingsModel("1", "", 20, new LimitationModel(true, new PointModel(50.08, 14.42), 0.01));

        // A point 0.005 off in both coordinates must count as inside the 0.01 limit, and one 0.01
        // off in both as outside.
        Assert.False(GPSParser.isOutOfRange(settings, new PointModel(50.085, 14.425)));
        Assert.True(GPSParser.isOutOfRange(settings, new PointModel(50.09, 14.43)));
    }

    [Fact]
    public void OutOfRectangle()
    {
        // The corners come north-west first and south-east second; 14.7 lies east of the 14.6
        // edge.
        var settings = new DeviceSettingsModel("1", "", 20, new LimitationModel(false, new[] { new PointModel(50.2, 14.3), new PointModel(50.0, 14.6) }));

        Assert.False(GPSParser.isOutOfRange(settings, new PointModel(50.1, 14.4)));
        Assert.True(GPSParser.isOutOfRange(settings, new PointModel(50.1, 14.7)));
    }
}
