/*
 * Identifies one image of a title by type, hash and id. The constructor casts the int type
 * straight to GraphicType, so 0 gives Unknown and unlisted numbers stay as undefined enum values.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class Graphic
{
    /// <summary>
    /// Implicit numbering runs from Poster as 1 to Title as 4.
    /// </summary>
    public enum GraphicType
    {
        Unknown = 0,
        Poster,
        LongTitle,
        MovieButton,
        Title
    }

	[JsonPropertyName("type")]
	public GraphicType type { get; set; }

	[JsonPropertyName("hash")]
	public string? hash { get; set; }

    [JsonPropertyName("id")]
    public int id { get; set; }

    public Graphic(int type, string hash, int id)
    {
        this.type = (GraphicType)type;
        this.hash = hash;
        this.id = id;
    }
}
