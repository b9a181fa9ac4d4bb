/*
 * Describes one amenity as a position in a show's bit-packed settings: settingIndex picks the
 * integer and bitIndex the bit inside it. isMatch compares that pair with raw indices or with an
 * AmenityInfo that uses the same two indices.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class Amenity
{
    [JsonPropertyName("text")]
    public string? text { get; set; }

    [JsonPropertyName("desc")]
    public string desc { get; set; }

    [JsonPropertyName("sortNumber")]
    public int sortNumber { get; set; }

    [JsonPropertyName("settingIndex")]
    public int settingIndex { get; set; }

    [JsonPropertyName("bitIndex")]
    public int bitIndex { get; set; }

    public Amenity(string text, string desc, int sortNumber, int settingIndex, int bitIndex)
    {
        this.text = text;
        this.desc = desc;
        this.sortNumber = sortNumber;
        this.settingIndex = settingIndex;
        this.bitIndex = bitIndex;
    }

    public bool isMatch(int setting, int bit)
    {
        return setting == settingIndex && bit == bitIndex;
    }

    public bool isMatch(AmenityInfo info)
    {
        return isMatch(info.settingIndex, info.bitIndex);
    }

    /// <summary>
    /// Identity is the settingIndex and bitIndex pair alone, and text, desc and sortNumber are
    /// ignored. The runtime types must be exactly the same, so a subclass instance never equals a
    /// base one.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null || !this.GetType().Equals(obj.GetType()))
        {
            return false;
        }
        else
        {
            Amenity a = (Amenity)obj;

            return this.bitIndex == a.bitIndex && settingIndex == a.settingIndex;
        }
    }

    /// <summary>
    /// Sums the two indices, which agrees with Equals. Different pairs can still collide: setting 1
    /// with bit 2 and setting 2 with bit 1 both give 3.
    /// </summary>
    public override int GetHashCode()
    {
        return bitIndex.GetHashCode() + settingIndex.GetHashCode();
    }
}
