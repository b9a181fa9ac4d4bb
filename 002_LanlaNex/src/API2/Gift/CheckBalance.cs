/*
 * The request body for a gift card balance lookup. It holds the card number, the PIN and an
 * EventPacket from the Recaptcha namespace, all fixed at construction and named for
 * System.Text.Json.
 */
using System.Text.Json.Serialization;
using LanlaNex.Recaptcha;



namespace LanlaNex.API2.Gift;

public class CheckBalance
{
	[JsonPropertyName("cardNumber")]
	public string cardNumber { get; }

	[JsonPropertyName("pin")]
	public string pin { get; }

	[JsonPropertyName("eventPacket")]
	public EventPacket eventPacket { get; }

	public CheckBalance(
		string cardNumber,
		string pin,
		EventPacket eventPacket)
	{
		this.cardNumber = cardNumber;
		this.eventPacket = eventPacket;
		this.pin = pin;
	}
}
