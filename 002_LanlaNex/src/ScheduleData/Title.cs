/*
 * Holds one film in the schedule with its shows and dates, and works out its display and sales
 * state. id prefers storyCode over title. isComingSoon and AreSalesBlocked compare a stored date
 * with UtcNow shifted by parent.extraInfo.timeZoneOffsetMinutes, and return false when either the
 * date or the offset is missing. ComingSoonDate compares instead against the machine's
 * DateTime.Today. Each Show links back through its own parent to reach this object's parent.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class Title
{
	[JsonPropertyName("parent")]
	public ScheduleLocation? parent { get; set; }

	[JsonPropertyName("title")]
	public string? title { get; set; }

	[JsonPropertyName("rating")]
	public string? rating { get; set; }

	[JsonPropertyName("lengthsecs")]
	public int lengthsecs { get; set; }

	[JsonPropertyName("storyCode")]
	public string? storyCode { get; set; }

	[JsonPropertyName("synopsis")]
	public string? synopsis { get; set; }

	[JsonPropertyName("youTubeId")]
	public string? youTubeId { get; set; }

	[JsonPropertyName("webSite")]
	public string? webSite { get; set; }

	[JsonPropertyName("Graphics")]
	public List<int>? graphics { get; set; }

	[JsonPropertyName("Info")]
	public List<int>? info { get; set; }

	[JsonPropertyName("Shows")]
	public List<Show>? shows { get; set; }

	[JsonPropertyName("ReleaseUS")]
	public DateTime? releaseUS { get; set; }

	[JsonPropertyName("startDateLocation")]
	public DateTime? startDateLocation { get; set; }

	[JsonPropertyName("blockSalesBefore")]
	public DateTime? blockSalesBefore { get; set; }

	[JsonIgnore]
	public string? id
	{
		get
		{
			if (!string.IsNullOrWhiteSpace(storyCode))
			{
				return storyCode;
			}
			return title;
		}
	}

	[JsonIgnore]
	public bool isComingSoon
	{
		get
		{
			if ((startDateLocation ?? releaseUS) is DateTime release && parent?.extraInfo?.timeZoneOffsetMinutes is double zoneOffset)
			{
				// Adding the offset to UtcNow gives the location's clock. With an offset of -300
				// and UtcNow at 12:00 the clock reads 07:00, so a release at 08:00 that day counts
				// as coming soon.
				return (release) > DateTime.UtcNow.AddMinutes(zoneOffset);
			}
			return false;
		}
	}

	[JsonIgnore]
	public DateTime? ComingSoonDate
	{
		get
		{
			// Returns startDateLocation when it is set, otherwise releaseUS, and null once that
			// date is not after today.
			if ((startDateLocation ?? releaseUS) is DateTime release && release > DateTime.Today)
				return startDateLocation ?? releaseUS;

			return null;
		}
	}

	public bool AreSalesBlocked
	{
		get
		{
			if (blockSalesBefore is DateTime saleBlock && parent?.extraInfo?.timeZoneOffsetMinutes is double zoneOffset)
			{
				return saleBlock > DateTime.UtcNow.AddMinutes(zoneOffset);
			}
			return false;

		}
	}

	/// <summary>
	/// releaseUS is non-nullable here, so a Title built through this constructor always has a
	/// fallback release date.
	/// </summary>
	public Title(string title, string rating, int lengthsecs, string storyCode, string synopsis, string youTubeId, string webSite, List<int> graphics, List<int> info, List<Show> shows, DateTime releaseUS, DateTime? startDateLocation, DateTime? blockSalesBefore)
	{
		this.title = title;
		this.rating = rating;
		this.lengthsecs = lengthsecs;
		this.storyCode = storyCode;
		this.synopsis = synopsis;
		this.youTubeId = youTubeId;
		this.webSite = webSite;
		this.graphics = graphics;
		this.info = info;
		this.shows = shows;
		this.releaseUS = releaseUS;
		this.startDateLocation = startDateLocation;
		this.blockSalesBefore = blockSalesBefore;
	}
}
