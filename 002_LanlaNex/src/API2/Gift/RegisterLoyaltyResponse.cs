/*
 * The result of a loyalty registration: a worked flag and a message, both fixed at construction
 * and named for System.Text.Json.
 */
using System.Text.Json.Serialization;



namespace LanlaNex.API2.Gift;

public class RegisterLoyaltyResponse
{

	[JsonPropertyName("worked")]
	public bool worked { get;  }

	[JsonPropertyName("message")]
	public string message { get; }

	public RegisterLoyaltyResponse(bool worked, string message)
	{
		this.worked = worked;
		this.message = message;
	}
}
