/*
 * Holds a gift card's registration details. They are read with System.Text.Json and written out
 * for a register request with Newtonsoft's JsonTextWriter. Three constructors build it: an empty
 * one, one seeded with an email, and the JSON constructor, which replaces null lists with empty
 * ones. ToJSON_Register writes the person fields, then each address through
 * GiftAddress.ToJSON_Register, then the phones under "updatePhoneNumbers". RegisterResponse wraps
 * the outcome of that request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using LanlaNex.Extensions;
using Newtonsoft.Json.Linq;
using LanlaNex;

namespace LanlaNex.API2.Gift;

public class CardRegistration
{
	[JsonPropertyName("exists")]
	public bool exists { get; }

	[JsonPropertyName("addresses")]
	public List<GiftAddress>  addresses { get; set; }

	[JsonPropertyName("phones")]
	public List<string> phones { get; set; }

	[JsonPropertyName("firstName")]
	public string firstName { get; set; }

	[JsonPropertyName("middleName")]
	public string middleName { get; set; }

	[JsonPropertyName("lastName")]
	public string lastName { get; set; }

	[JsonPropertyName("dob")]
	public DateTime? dob { get; set; }

	[JsonPropertyName("doNotEmail")]
	public Boolean? doNotEmail { get; set; }

	[JsonPropertyName("email")]
	public string email { get; set; }

	[JsonPropertyName("id")]
	public long? id { get; }

	/// <summary>
	/// Builds a blank registration where exists starts true and id stays null, because only the
	/// JSON constructor sets id.
	/// </summary>
	public CardRegistration()
	{
		this.addresses = new List<GiftAddress>();
		this.phones = new List<string>();
		this.firstName = null;
		this.middleName = null;
		this.lastName = null;
		this.dob = null;
		this.doNotEmail = false;
		this.email = null;
		this.exists = true;
	}

	public CardRegistration(string email) 
	{
		this.addresses = new List<GiftAddress>();
		this.phones = new List<string>();
		this.firstName = null;
		this.middleName = null;
		this.lastName = null;
		this.dob = null;
		this.doNotEmail = false;
		this.email = email;
		this.exists = true;
	}

	/// <summary>
	/// Used by System.Text.Json. A null or absent doNotEmail becomes false.
	/// </summary>
	[System.Text.Json.Serialization.JsonConstructor]
	public CardRegistration(
		bool exists,
		List<GiftAddress>  addresses, 
		List<string> phones, 
		string firstName,
		string middleName,
		string lastName,
		DateTime? dob,
		bool? doNotEmail,
		string email,
		long? id)
	{ 
		// Null lists become empty here, so ToJSON_Register can read Count and loop without a null
		// check.
		this.addresses = addresses == null ? new List<GiftAddress>() : addresses;
		this.phones = phones == null ? new List<string>() : phones;
		this.firstName = firstName;
		this.middleName = middleName;
		this.lastName = lastName;
		this.dob = dob;
		this.doNotEmail = doNotEmail == true;
		this.email = email;
		this.exists = exists;
		this.id = id;
	}

	public class RegisterResponse {

		public bool worked { get; }
		public string message { get; }


		public RegisterResponse(bool worked, string message)
		{
			this.worked = worked;
			this.message = message;
		}

		/// <summary>
		/// Reads each value by key. A missing or null worked falls back to false through ??, while
		/// message may stay null.
		/// </summary>
		public RegisterResponse(JObject jobj)
		{
			worked = DateTimeUtil.ValueFromObject<bool?>(jobj, "worked")??false;
			message = DateTimeUtil.ValueFromObject<string>(jobj, "message");
		}
	}

	public string ToJSON_Register(string cardNumber)
	{
		// The JsonTextWriter is flushed before the buffer is read, so text still held by the
		// writers reaches the MemoryStream before ToArray copies it.
		using (MemoryStream ms = new MemoryStream())
		using (StreamWriter sw = new StreamWriter(ms))
		using (JsonTextWriter jw = new JsonTextWriter(sw))
		{
			jw.WriteStartObject();
			jw.Write("cardNumber", cardNumber);
			jw.Write("firstName", firstName);
			jw.Write("lastName", lastName);
			jw.Write("email", email);
			// The birth date goes out under the key "DOB", while it is read under "dob".
			jw.Write("DOB", dob);
			jw.Write("doNotEmail", doNotEmail);
			jw.WritePropertyName("addresses");
			jw.WriteStartArray();
			// The array brackets are written regardless of the list, so no addresses gives
			// "addresses": [].
			if (addresses.Count > 0)
			{
				foreach (var address in addresses) { 
					address.ToJSON_Register(jw);
				}
			}
			jw.WriteEndArray();
			jw.WritePropertyName("updatePhoneNumbers");
			// Phones are written as plain string values, e.g. two phones give a two-element array
			// and none gives an empty one.
			jw.WriteStartArray();
			if (phones.Count > 0)
			{
				foreach (var phone in phones)
				{
					jw.WriteValue(phone);
				}
			}
			jw.WriteEndArray();
			jw.WriteEndObject();
			jw.Flush();

			// A StreamWriter created this way encodes as UTF-8 without a byte order mark, so
			// decoding the bytes as UTF-8 yields exactly the written JSON.
			return System.Text.Encoding.UTF8.GetString(ms.ToArray());
		}
	}
}
