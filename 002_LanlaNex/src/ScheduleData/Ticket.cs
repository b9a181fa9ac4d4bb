/*
 * Holds a ticket type with its int prices and taxes under the JSON keys shown, derives totals from
 * them, and supplies a comparer that orders tickets by total price.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData
{
    public class Ticket
    {

        [JsonPropertyName("ID")]
        public int id { get; }
        [JsonPropertyName("Name")]
        public string name { get; }
        [JsonPropertyName("Desc")]
        public string desc { get; }
        [JsonPropertyName("Currency")]
        public string currency { get; }
        [JsonPropertyName("PriceWOTax100")]
        public int priceWithoutTaxx100 { get; }
        [JsonPropertyName("Tax100")]
        public int taxx100 { get; }
        [JsonPropertyName("LinkExtraPrice")]
        public int linkExtraPrice { get; }
        [JsonPropertyName("LinkItemTaxX100")]
        public int LinkItemTaxX100 { get; }
        [JsonPropertyName("LinkId")]
        public int linkId { get; }
        [JsonPropertyName("IsBonus")]
        public bool isBonus { get; }

        /// <summary>
        /// The ignore attribute covers TotalPrice only, so TotalBasePrice and TotalTax are still
        /// serialized. TotalPrice adds the base price, the ticket tax and the linked-item tax, so
        /// 1000 + 80 + 20 gives 1100; linkExtraPrice is not part of it.
        /// </summary>
        [JsonIgnore]
        public int TotalPrice => TotalBasePrice + TotalTax;
        public int TotalBasePrice => priceWithoutTaxx100;
        public int TotalTax => taxx100 + LinkItemTaxX100;

        /// <summary>
        /// A null IsBonus becomes false and a null LinkItemTaxX100 becomes 0; the other ints are
        /// stored as passed.
        /// </summary>
        public Ticket(int iD, string name, string desc,
            string currency, int priceWOTax100,
            int tax100, int linkExtraPrice,
            int LinkId, bool? IsBonus, int? LinkItemTaxX100)
        {
            id = iD;
            this.name = name;
            this.desc = desc;
            this.currency = currency;
            priceWithoutTaxx100 = priceWOTax100;
            taxx100 = tax100;
            this.linkExtraPrice = linkExtraPrice;
            linkId = LinkId;
            isBonus = IsBonus ?? false;
            this.LinkItemTaxX100 = LinkItemTaxX100 ?? 0;
        }

        public class TicketSortByPriceHighLow_Name : IComparer<Ticket>
        {
            /// <summary>
            /// Orders by TotalPrice, highest first, then by name ascending with case ignored; both
            /// arguments must be non-null. Totals of 1100 and 900 put the 1100 ticket first, and
            /// equal totals fall back to names, so "adult" comes before "Child".
            /// </summary>
            public int Compare(Ticket? x, Ticket? y)
            {
                int retval = decimal.Compare(y.TotalPrice, x.TotalPrice);
                if (retval == 0)
                {
                    retval = string.Compare(x.name, y.name, true);
                }
                return retval;
            }
        }
    }
}
