/*
 * Pairs a place name with its local numeric ID.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class Place
{
    [JsonPropertyName("name")]
    public string? name { get; set; }

    [JsonPropertyName("localPlaceID")]
    public int localPlaceID { get; set; }

    public Place(string name, int localPlaceID)
    {
        this.name = name;
        this.localPlaceID = localPlaceID;
    }
}
