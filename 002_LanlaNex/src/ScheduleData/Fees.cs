/*
 * Groups two optional lists of fee records for System.Text.Json: Fee, whose getter-only properties
 * are filled through its constructor, and CYVORAFee, whose properties are settable.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData
{
    public class Fees
    {
        [JsonPropertyName("fees")]
        public List<Fee>? fees { get; set; }
        [JsonPropertyName("cyvoraFees")]
        public List<CYVORAFee>? cyvoraFees { get; set; }

        /// <summary>
        /// Either list may be null, as the nullable property types allow; no empty-list default is
        /// substituted.
        /// </summary>
        public Fees(List<Fee>? fees, List<CYVORAFee>? cyvoraFees)
        {
            this.fees = fees;
            this.cyvoraFees = cyvoraFees;
        }
    }

    public class CYVORAFee
    {
        [JsonPropertyName("name")]
        public string name { get; set; }
        [JsonPropertyName("amountx100")]
        public int amountx100 { get; set; }
        [JsonPropertyName("type")]
        public string type { get; set; }

        public CYVORAFee(string name, int amountx100, string type)
        {
            this.name = name;
            this.amountx100 = amountx100;
            this.type = type;
        }
    }

    /// <summary>
    /// Immutable once built: every property is getter-only, so deserialization has to pass each
    /// value through the constructor, whose parameter names match the property names.
    /// </summary>
    public class Fee
    {

        [JsonPropertyName("currency")]
        public string currency { get; }
        [JsonPropertyName("type")]
        public string type { get; }
        /// <summary>
        /// Stored as an int with no scaling or conversion in this class.
        /// </summary>
        [JsonPropertyName("amount")]
        public int amount { get; }
        [JsonPropertyName("desc")]
        public string desc { get; }
        [JsonPropertyName("displayName")]
        public string displayName { get; }
        [JsonPropertyName("groupName")]
        public string groupName { get; }
        [JsonPropertyName("sortIndex")]
        public int sortIndex { get; }

        public Fee(string currency, string type, int amount, string desc, string displayName, string groupName, int sortIndex)
        {
            this.currency = currency;
            this.type = type;
            this.amount = amount;
            this.desc = desc;
            this.displayName = displayName;
            this.groupName = groupName;
            this.sortIndex = sortIndex;
        }
    }
}
