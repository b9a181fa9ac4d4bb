/*
 * Ties a list of ints under "Tickets" to a list of seats, and on construction points each seat's
 * parent back at this group; seats must not be null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData
{
    public class Group
    {
        [JsonPropertyName("Tickets")]
        public List<int> tickets { get; }

        [JsonPropertyName("Seats")]
        public List<Seat> seats { get; }

        public Group(List<int> tickets, List<Seat> seats)
        {
            this.tickets = tickets;
            this.seats = seats;

            foreach (Seat seat in seats)
            {
                seat.parent = this;
            }
        }
    }
}
