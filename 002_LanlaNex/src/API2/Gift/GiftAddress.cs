/*
 * The postal address of a gift card holder, read under System.Text.Json attribute names and
 * written through Newtonsoft's JsonTextWriter for registration.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Gift;

public class GiftAddress
{

	[JsonPropertyName("address1")]
	public string? address1 { get; set; }
	[JsonPropertyName("address2")]
	public string? address2 { get; set; }
	[JsonPropertyName("address3")]
	public string? address3 { get; set; }
	[JsonPropertyName("city")]
	public string? city { get; set; }
	[JsonPropertyName("state")]
	public string? state { get; set; }
	[JsonPropertyName("postal")]
	public string? postal { get; set; }
	[JsonPropertyName("type")]
	public int? type { get; set; }
	[JsonPropertyName("id")]
	public Int64  id { get; set; }

	
	/// <summary>
	/// Every parameter is optional, and a missing id becomes 0, e.g. new GiftAddress(city: c)
	/// yields id 0 with all other fields null.
	/// </summary>
	public GiftAddress(
		string? address1 = null,
		string? address2 = null,
		string? address3 = null,
		string? city = null,
		string? state = null,
		string? postal = null,
		int? type = null,
		Int64? id = null)
	{
		this.address1 = address1;
		this.address2 = address2;
		this.address3 = address3;
		this.city = city;
		this.state = state;
		this.postal = postal;
		this.type = type;
		this.id = id??0;
	}

	/// <summary>
	/// Writes one address object into an array the caller has already opened, using the Write
	/// helper from LanlaNex.Extensions for each pair. The text fields and id are written; type is
	/// not.
	/// </summary>
	public void ToJSON_Register(JsonTextWriter jw)
	{
		jw.WriteStartObject();
		jw.Write("address1", address1);
		jw.Write("address2", address2);
		jw.Write("address3", address3);
		jw.Write("city", city);
		jw.Write("state", state);
		jw.Write("postal", postal);
		jw.Write("id", id);
		jw.WriteEndObject();
	}

}
