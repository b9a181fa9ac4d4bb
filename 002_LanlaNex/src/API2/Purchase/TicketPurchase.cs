/*
 * Describes one ticket line of a purchase by performance, place, ticket, fee and amount;
 * ReservedTicketPurchase adds a seatId. Each writes itself as one JSON object onto a Newtonsoft
 * JsonTextWriter the caller supplies and owns. That lets a caller put several lines in an array it
 * opens itself.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Text.Json.Serialization;
using System.Text.Json;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase;

public class TicketPurchase
{
    [JsonPropertyName("perfId")]
    public long perfId { get; }

    [JsonPropertyName("placeId")]
    public long placeId { get; }

    [JsonPropertyName("ticketId")]
    public long ticketId { get; }

    [JsonPropertyName("feex100")]
    public int feex100 { get; }

    [JsonPropertyName("amount")]
    public int amount { get; }

    public TicketPurchase(long perfId, long placeId, long ticketId, int feex100, int amount)
    {
        this.perfId = perfId;
        this.placeId = placeId;
        this.ticketId = ticketId;
        this.feex100 = feex100;
        this.amount = amount;
    }

    /// <summary>
    /// Virtual, so a list typed as TicketPurchase writes seatId for its reserved entries as well.
    /// </summary>
    public virtual void ToJson( JsonTextWriter jw )
    {
        // Writes a whole object, so the writer must be where a value is allowed, such as inside an
        // array or after a property name.
        jw.WriteStartObject();

        jw.WritePropertyNameAndValue( "perfId", perfId );
        jw.WritePropertyNameAndValue( "placeId", placeId );
        jw.WritePropertyNameAndValue( "ticketId", ticketId );
        jw.WritePropertyNameAndValue( "feex100", feex100 );
        jw.WritePropertyNameAndValue( "amount", amount );

        jw.WriteEndObject();
    }

}

public class ReservedTicketPurchase : TicketPurchase
{
    [JsonPropertyName("seatId")]
    public long seatId { get; }

    public ReservedTicketPurchase(long perfId, long palceId, long ticketId, int feex100, int amount, long seatId) : base(perfId, palceId, ticketId, feex100, amount)
    {
        this.seatId = seatId;
    }

    /// <summary>
    /// Repeats the five base fields instead of calling base.ToJson, because the base closes its
    /// object with WriteEndObject and seatId would then fall outside it.
    /// </summary>
    public override void ToJson( JsonTextWriter jw )
    {
        jw.WriteStartObject();

        jw.WritePropertyNameAndValue( "perfId", perfId );
        jw.WritePropertyNameAndValue( "placeId", placeId );
        jw.WritePropertyNameAndValue( "ticketId", ticketId );
        jw.WritePropertyNameAndValue( "feex100", feex100 );
        jw.WritePropertyNameAndValue( "amount", amount );
        jw.WritePropertyNameAndValue( "seatId", seatId );

        jw.WriteEndObject();
    }
}
