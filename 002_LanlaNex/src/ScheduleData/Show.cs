/*
 * Holds one showtime of a Title and reads its flags from info, a list of bit-packed integers.
 * isAmenityEnabled takes a 1-based setting index, while IsDisplay and IsSell read bits 0 and 1 of
 * info[0] directly. IsPast and ShowUTCTime go through parent and that title's parent to get grace
 * minutes and the time-zone offset. Without that chain they fall back to zero minutes and the raw
 * time. Two shows are equal when Id and place both match.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class Show
{
    [JsonIgnore]
    public Title? parent { get; set; }

    [JsonPropertyName("time")]
    public DateTime time { get; set; }

    [JsonPropertyName("Id")]
    public int Id { get; set; }

    [JsonPropertyName("place")]
    public int place { get; set; }

    [JsonPropertyName("info")]
    public List<int> info { get; set; }

    [JsonPropertyName("so")]
    public bool soldOut { get; set; }
    public bool? _isPast;

    public Show(DateTime time, int id, int place, List<int> info, bool so)
    {
        this.time = time;
        this.Id = id;
        this.place = place;
        this.info = info;
        this.soldOut = so;
    }

    public bool isAmenityEnabled(int setting, int bit)
    {
        // To Make Index From 0
        if (setting > this.info.Count)
        {
            Console.WriteLine($"Amenity not found bi:{bit} si:{setting}");
            return false;
        }
        // For example, setting 2 with bit 3 reads info[1] and tests mask 8. A setting above
        // info.Count logs a message and returns false.
        int info = this.info[setting - 1];
        return (info & (1 << bit)) > 0;
    }

    public bool isAmenityEnabled(Amenity amenity)
    {
        return isAmenityEnabled(amenity.settingIndex, amenity.bitIndex);
    }
    public bool isAmenityEnabled(AmenityInfo amenity)
    {
        return isAmenityEnabled(amenity.settingIndex, amenity.bitIndex);
    }


    public bool IsDisplay
    {
        get { return getAmenity(0, 0); }
    }

    public bool IsSell
    {
        get { return getAmenity(0, 1); }
    }
    public bool IsPast
    {
        get
        {
            //We add a few minutes to showtime to allow for sales to resume.
            if (this._isPast == null)
            {
                // The result is cached in the public _isPast field on the first read and not
                // recomputed afterwards. A Show kept across its showtime therefore keeps its first
                // answer until _isPast is reset to null. Example: with 15 grace minutes, a show at
                // 19:00 UTC counts as past only once UtcNow passes 19:15.
                int available = parent?.parent?.salesAfterShowtimeMinutes ?? 0;
                DateTime currentFudgedTime = DateTime.UtcNow.AddMinutes(-available);

                if (ShowUTCTime is DateTime showTime)
                {
                    this._isPast = showTime < currentFudgedTime;
                }
                else
                {
                    // With no time-zone offset available, the stored time is compared as it is.
                    this._isPast = time < currentFudgedTime;
                }

            }
            return this._isPast.Value;
        }
    }

    public DateTime? ShowUTCTime
    {
        get
        {
            // Subtracting the offset converts the stored time to UTC. An offset of -300 turns
            // 19:00 into 00:00 the next day.
            if (parent?.parent?.extraInfo?.timeZoneOffsetMinutes is double timezoneOffset)
            {
                return time.AddMinutes(-timezoneOffset);
            }

            return null;
        }
    }

    /// <summary>
    /// field is a 0-based index here, unlike the setting argument of isAmenityEnabled.
    /// </summary>
    private bool getAmenity(int field, int index)
    {
        return (info[field] & (1 << index)) > 0;
    }
    public override bool Equals(object? obj)
    {
        Show? s = obj as Show;
        if (s == null)
        {
            return false;
        }
        return this.Id == s.Id && this.place == s.place;
    }

    public override int GetHashCode()
    {
        return this.Id.GetHashCode() + this.place.GetHashCode();
    }
}
