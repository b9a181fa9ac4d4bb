/*
 * Describes how one amenity bit is presented: the setting and bit pair it occupies, a caption, and
 * a disclaimer with an enabled flag and a location. isMatch compares that pair with raw indices or
 * with an Amenity, which carries the same two indices.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class AmenityInfo
{
    [JsonPropertyName("bitIndex")]
    public int bitIndex { get; set; }

    [JsonPropertyName("settingIndex")]
    public int settingIndex { get; set; }

    [JsonPropertyName("caption")]
    public string caption { get; set; }

    [JsonPropertyName("disclaimer")]
    public string disclaimer { get; set; }
	
	[JsonPropertyName("disclaimerEnabled")]
	public bool disclaimerEnabled { get; set; }

	[JsonPropertyName("disclaimerLocation")]
	public disclaimerWarningLocation disclaimerLocation { get; set; }
	/// <summary>
	/// With no explicit values, Showtime is 0 and Checkout is 1.
	/// </summary>
	public enum disclaimerWarningLocation
	{
		 Showtime,
		 Checkout
	}

    public AmenityInfo(int bitIndex, int settingIndex, string caption, string disclaimer, bool disclaimerEnabled, disclaimerWarningLocation disclaimerLocation)
    {
        this.bitIndex = bitIndex;
        this.settingIndex = settingIndex;
        this.caption = caption;
        this.disclaimer = disclaimer;
        this.disclaimerEnabled = disclaimerEnabled;
		this.disclaimerLocation = disclaimerLocation;
    }

    /// <summary>
    /// Both indices must match. AmenityInfo has no Equals override, so collections compare
    /// instances by reference, and this method is how to test for the same amenity.
    /// </summary>
    public bool isMatch(int setting, int bit)
    {
        return setting == settingIndex && bit == bitIndex;
    }

    public bool isMatch(Amenity amenity)
    {
        return isMatch(amenity.settingIndex, amenity.bitIndex);
    }

    /// <summary>
    /// All four static instances share setting 3 and bit 5, so isMatch treats them as one amenity;
    /// they differ only in disclaimer text and location.
    /// </summary>
    public static AmenityInfo TestData = new AmenityInfo(5, 3, "Adults Only", "tewst1", true, disclaimerWarningLocation.Showtime);
    public static AmenityInfo TestData2 = new AmenityInfo(5, 3, "Adults Only", "tewst2", true, disclaimerWarningLocation.Showtime);
    public static AmenityInfo TestData3 = new AmenityInfo(5, 3, "Adults Only", "blah3", true, disclaimerWarningLocation.Checkout);
    public static AmenityInfo TestData4 = new AmenityInfo(5, 3, "Adults Only", "blah4", true, disclaimerWarningLocation.Checkout);
}
