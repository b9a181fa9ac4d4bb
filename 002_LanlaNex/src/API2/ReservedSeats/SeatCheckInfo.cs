/*
 * Shapes a seat check: SeatCheck lists the seats picked for one performance and place, and
 * SeatCheckResponse is read back through Newtonsoft.Json with a success flag, an optional reason
 * and the violator ids.
 */
using Newtonsoft.Json;

namespace LanlaNex.API2.ReservedSeats
{
    public class SeatCheck
    {
        public int perfId { get; }
        public int placeId { get; }
        public List<Seat> seats { get; }

        public SeatCheck(int perfId, int placeId, List<Seat> seats)
        {
            this.perfId = perfId;
            this.placeId = placeId;
            this.seats = seats;
        }

        /// <summary>
        /// Has no JSON attribute, so Newtonsoft.Json uses the property name Id as its key.
        /// </summary>
        public class Seat
        {
            public int Id { get; }

            public Seat(int id)
            {
                this.Id = id;
            }
        }
    }

    public class SeatCheckResponse
    {
        [JsonProperty("success")]
        public bool success { get; }

        [JsonProperty("reason")]
        public string? reason { get; set; }

        [JsonProperty("violators")]
        public List<long> violators { get; } = new List<long>();

        [JsonConstructor]
        public SeatCheckResponse(bool success, string? reason, List<long>? violators)
        {
            this.success = success;

            // A missing or null violators array keeps the empty list from the initializer, so
            // readers can iterate without a null check.
            if (violators != null)
                this.violators = violators;

            this.reason = reason;
        }
    }
}
