/*
 * The point balances of a gift card, ladder and spendable, fixed at construction and named for
 * System.Text.Json.
 */
using System.Text.Json.Serialization;



namespace LanlaNex.API2.Gift;

public class Points
{
	[JsonPropertyName("ladderPoints")]
	public int ladderPoints { get; }
	[JsonPropertyName("spendablePoints")]
	public int spendablePoints { get; }

	public Points(int ladderPoints, int spendablePoints) {
		this.ladderPoints = ladderPoints;
		this.spendablePoints = spendablePoints;
	}
}
