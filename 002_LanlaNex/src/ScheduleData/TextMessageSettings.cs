using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

/// <summary>
/// The JSON names are swapped relative to the fields: "textOnOrderReady" binds TextOnPurchase and
/// "textOnPurchase" binds TextOnOrderReady.
/// </summary>
public class TextMessageSettings
{
	[JsonPropertyName("textOnOrderReady")]
	public bool TextOnPurchase;
	[JsonPropertyName("textOnPurchase")]
	public bool TextOnOrderReady;

	/// <summary>
	/// Both flags default to false when they are not supplied.
	/// </summary>
	public TextMessageSettings(bool textOnOrderReady = false, bool textOnPurchase = false)
	{
		this.TextOnPurchase = textOnPurchase;
		this.TextOnOrderReady = textOnOrderReady;
	}
}
