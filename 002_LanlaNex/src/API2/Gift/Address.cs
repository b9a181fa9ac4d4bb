/*
 * Holds a postal name-and-address record whose seven string properties map to camel-case JSON keys
 * through System.Text.Json attributes, and which the constructor fills in one call.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Newtonsoft.Json.Linq;
using LanlaNex.ScheduleData;

namespace LanlaNex.API2.Gift;

public class Address
{
    [JsonPropertyName("firstName")]
    public string firstName { get; set; }

    [JsonPropertyName("lastName")]
    public string lastName { get; set; }

    [JsonPropertyName("address1")]
    public string address1 { get; set; }

    [JsonPropertyName("address2")]
    public string address2 { get; set; }

    [JsonPropertyName("city")]
    public string city { get; set; }

    [JsonPropertyName("state")]
    public string state { get; set; }

    [JsonPropertyName("postal")]
    public string postal { get; set; }

    /// <summary>
    /// Every parameter defaults to null, so a caller can pass any subset by name, and `new
    /// Address()` leaves all seven properties null.
    /// </summary>
    public Address(string firstName = null, string lastName = null, string address1 = null, string address2 = null, string city = null, string state = null, string postal = null)
    {
        this.firstName = firstName;
        this.lastName = lastName;
        this.address1 = address1;
        this.address2 = address2;
        this.city = city;
        this.state = state;
        this.postal = postal;
    }
}
