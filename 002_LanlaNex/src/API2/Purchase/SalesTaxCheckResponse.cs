/*
 * Reads a sales tax check result in two ways: Newtonsoft binds the JsonConstructor overloads by
 * parameter name, and the JsonNode overloads read a System.Text.Json node by key. The node path
 * fills missing numbers with 0 and always leaves authenticatedUsers empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JalteNo.DataConversion;
using JalteNo.Extensions;

namespace LanlaNex.API2.Purchase;

public class SalesTaxCheckResponse : DataConverter
{
    [JsonConstructor]
    public SalesTaxCheckResponse(List<AuthenticatedUser> authenticatedUsers, decimal salesTax, SalesTaxDetails details,
        int? percentFeeTotalx100)
    {
        this.authenticatedUsers = authenticatedUsers;
        this.salesTax = salesTax;
        this.details = details;
        this.percentFeeTotalx100 = percentFeeTotalx100;
    }

    public SalesTaxCheckResponse(System.Text.Json.Nodes.JsonNode? node)
    {
        authenticatedUsers = new List<AuthenticatedUser>();
        // Both numeric lookups fall back to 0 when the node or the value is null, so on this path
        // percentFeeTotalx100 is 0 rather than null.
        salesTax = node?.GetValueOrNull<decimal?>("salesTax") ?? 0;
        // Built even when the node or its details key is absent, which gives both taxes 0.
        details = new SalesTaxDetails(node?["details"]);
        percentFeeTotalx100 = node?.GetValueOrNull<int?>("percentFeeTotalx100") ?? 0;
    }

    [JSONKey("authenticatedUsers", true)]
    [JsonProperty("authenticatedUsers")]
    public List<AuthenticatedUser> authenticatedUsers { get; }

    [JSONKey("salesTax", true)]
    [JsonProperty("salesTax")]
    public decimal salesTax { get; }

    [JSONKey("details", true)]
    [JsonProperty("details")]
    public SalesTaxDetails details { get; }

    [JSONKey("percentFeeTotalx100", true)]
    [JsonProperty("percentFeeTotalx100")]
    public int? percentFeeTotalx100 { get; }

    public class SalesTaxDetails : DataConverter
    {
        [JsonConstructor]
        public SalesTaxDetails(int concessionTaxx100, int ticketTaxx100)
        {
            concessionTax = concessionTaxx100;
            ticketTax = ticketTaxx100;
        }

        public SalesTaxDetails(System.Text.Json.Nodes.JsonNode? node)
        {
            concessionTax = node?.GetValueOrNull<int?>("concessionTaxx100") ?? 0;
            ticketTax = node?.GetValueOrNull<int?>("ticketTaxx100") ?? 0;
        }

        [JSONKey("concessionTaxx100", true)]
        [JsonProperty("concessionTaxx100")]
        public int concessionTax { get; }

        [JSONKey("ticketTaxx100", true)]
        [JsonProperty("ticketTaxx100")]
        public int ticketTax { get; }
    }
}
