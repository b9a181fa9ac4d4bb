/*
 * Describes one concession item, with every value set by the constructor except cooktimeSecs,
 * which stays settable.
 */
using Newtonsoft.Json;

namespace LanlaNex.API2.Concession;

public class ConcessionItem
{
	[JsonProperty("id")]
	public long id { get;  }

	[JsonProperty("pricex100")]
	public int pricex100 { get; }

	[JsonProperty("amountx100")]
	public int amountx100 { get; }

	[JsonProperty("sortIndex")]
	public int sortIndex { get; }

	[JsonProperty("displayName")]
	public string displayName { get; }

	[JsonProperty("desc")]
	public string desc { get; }

	[JsonProperty("graphic")]
	public string graphic { get; }

	[JsonProperty("cooktimeSecs")]
	public int? cooktimeSecs { get; set; }

	/// <summary>
	/// Derives an image address from the graphic hash with a fixed 200/100/85 suffix, or returns
	/// null when there is no graphic. JsonIgnore keeps this derived value out of serialized output.
	/// </summary>
	[JsonIgnore]
	public string getConcImageFromHash
	{
		get
		{
			if (graphic != null)
				return $"https://app.cinema-host.example/schedules/graphics/{graphic}_200_100_85.jpg";

			return null;
		}
	}

	/// <summary>
	/// Makes a new instance from the same values, with strings shared rather than copied. Setting
	/// cooktimeSecs on the clone later leaves the original unchanged.
	/// </summary>
	public static ConcessionItem Clone(ConcessionItem item)
	{
		 return new(item.id,
					item.pricex100,
					item.amountx100,
					item.sortIndex,
					item.displayName,
					item.desc,
					item.graphic,
					item.cooktimeSecs);
	}

	public ConcessionItem(
			long id,
			int pricex100,
			int amountx100,
			int sortIndex,
			string displayName,
			string desc,
			string graphic,
			int? cooktimeSecs)
	{
		this.id = id;
		this.sortIndex = sortIndex;
		this.pricex100 = pricex100;
		this.amountx100 = amountx100;
		this.displayName = displayName;
		this.desc = desc;
		this.graphic = graphic;
		this.cooktimeSecs = cooktimeSecs;
	}

}
