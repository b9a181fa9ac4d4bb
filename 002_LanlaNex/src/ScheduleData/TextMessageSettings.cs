/*
 * Two public flags for text notifications. The constructor takes textOnOrderReady before
 * textOnPurchase, and both default to false.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class TextMessageSettings
{
	[JsonPropertyName("textOnPurchase")]
	public bool TextOnPurchase;
	[JsonPropertyName("textOnOrderReady")]
	public bool TextOnOrderReady;

	public TextMessageSettings(bool textOnOrderReady = false, bool textOnPurchase = false)
	{
		this.TextOnPurchase = textOnPurchase;
		this.TextOnOrderReady = textOnOrderReady;
	}
}
