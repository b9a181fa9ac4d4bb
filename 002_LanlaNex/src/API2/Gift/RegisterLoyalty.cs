/*
 * The request body for loyalty registration, pairing an Info block with a card number and the
 * holder's name, address, email, birth date and email preference. All values are fixed by the
 * constructor and named for System.Text.Json. Unlike CardRegistration, DOB is a plain string whose
 * format the caller chooses. The address is flat, with two lines instead of a GiftAddress list.
 */
using Newtonsoft.Json;
using LanlaNex.Extensions;
using Newtonsoft.Json.Linq;
using System.Text.Json.Serialization;



namespace LanlaNex.API2.Gift;

public class RegisterLoyalty
{
	[JsonPropertyName("info")]
	public Info info { get; }

	[JsonPropertyName("cardNumber")]
	public string cardNumber { get; }

	[JsonPropertyName("firstName")]
	public string firstName { get; }

	[JsonPropertyName("lastName")]
	public string lastName { get; }

	[JsonPropertyName("address1")]
	public string address1 { get; }

	[JsonPropertyName("address2")]
	public string address2 { get; }

	[JsonPropertyName("city")]
	public string city { get; }

	[JsonPropertyName("state")]
	public string state { get; }

	[JsonPropertyName("postal")]
	public string postal { get; }

	[JsonPropertyName("registeredId")]
	public string registeredId { get; }

	[JsonPropertyName("email")]
	public string email { get; }

	[JsonPropertyName("DOB")]
	public string DOB { get; }

	[JsonPropertyName("doNotEmail")]
	public bool doNotEmail { get; }

	public RegisterLoyalty(
		Info info,
		string cardNumber,
		string firstName,
		string lastName,
		string address1,
		string address2,
		string city,
		string state,
		string postal,
		string registeredId,
		string email,
		string dOB,
		bool doNotEmail)
	{
		this.info = info;
		this.cardNumber = cardNumber;
		this.firstName = firstName;
		this.lastName = lastName;
		this.address1 = address1;
		this.address2 = address2;
		this.city = city;
		this.state = state;
		this.postal = postal;
		this.registeredId = registeredId;
		this.email = email;
		// The dOB parameter fills the DOB property, which is serialized under the key "DOB".
		DOB = dOB;
		this.doNotEmail = doNotEmail;
	}
}
