/*
 * Models a purchased item as a tree: each ItemPurchase has its own price and a list of sub-items,
 * and both the total and the JSON output recurse through that list. ToJson writes only the item
 * id, amount, price, instructions and sub-items, so the linked flag, the modification id and the
 * concession item never reach the output.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using LanlaNex.API2.Concession;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase;

public class ItemPurchase
{
    [JsonIgnore]
    public bool isLinkedItem;

    [JsonIgnore]
    public long modificationId;

    public ItemPurchase(long itemId, long modificationId, int amountx100, int pricex100, string? instructions = null,
        List<ItemPurchase>? subItem = null, bool isLinkedItem = false)
    {
        this.itemId = itemId;
        this.modificationId = modificationId;
        this.amountx100 = amountx100;
        this.pricex100 = pricex100;
        this.instructions = instructions;
        // A null list becomes empty, so totaPriceX100 and ToJson can iterate without null checks.
        subItems = subItem ?? new List<ItemPurchase>();
        this.isLinkedItem = isLinkedItem;
    }

    [JsonProperty("itemId")] public long itemId { get; }

    [JsonProperty("amountx100")] public int amountx100 { get; }

    [JsonProperty("pricex100")] public int pricex100 { get; set; }

    [JsonProperty("instructions")] public string? instructions { get; }

    [JsonProperty("subItem")] public List<ItemPurchase> subItems { get; }

    [JsonIgnore] public ConcessionItem? concessionItem { get; set; }

    [JsonIgnore]
    public int totaPriceX100
    {
        // Adds this item's price to each sub-item's full total, recursively. For example, 500 with
        // sub-items of 100 and 150, where the 150 has its own 50 sub-item, gives 500 + 100 + (150
        // + 50) = 800.
        get
        {
            var result = 0;
            result += pricex100;
            foreach (var subItem in subItems) result += subItem.totaPriceX100;
            return result;
        }
    }

    public void ToJson(JsonTextWriter jw)
    {
        jw.WriteStartObject();
        jw.WritePropertyNameAndValue("itemId", itemId);
        jw.WritePropertyNameAndValue("amountx100", amountx100);
        jw.WritePropertyNameAndValue("pricex100", pricex100);
        jw.WritePropertyNameAndValue("instructions", instructions);
        jw.WritePropertyName("subItem");
        jw.WriteStartArray();
        subItems.ForEach(x => { x.ToJson(jw); });
        jw.WriteEndArray();
        jw.WriteEndObject();
    }

    public static ItemPurchase fromConcessionItem(ConcessionItem item)
    {
        // The concession item's id fills both itemId and modificationId, with amountx100 fixed at
        // 100 and the item kept for later lookups.
        return new ItemPurchase(item.id, item.id, 100, item.pricex100){concessionItem = item};
    }
}
