/*
 * Builds one seat lock message: a lock group and an unlock group that share one lock id, each
 * listing performance and seat pairs.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace LanlaNex.API2.ReservedSeats
{
    public class SeatLockPacket
    {
        [JsonProperty("lock")]
        public Locker? locker { get; }
        [JsonProperty("unlock")]
        public Locker? unlocker { get; }

        /// <summary>
        /// Its keys use System.Text.Json attributes while the outer packet uses Newtonsoft.Json
        /// ones; the names equal the property names, so either serializer yields the same keys.
        /// </summary>
        public class SeatLock
        {
            [JsonPropertyName("perfId")]
            public int perfId { get; }

            [JsonPropertyName("seatId")]
            public int seatId { get; }

            public SeatLock(int perfId, int seatId)
            {
                this.perfId = perfId;
                this.seatId = seatId;  
            }    
        }

        public class Locker
        {
            [JsonPropertyName("lockId")]
            public string lockId { get; }

            [JsonPropertyName("seats")]

            public List<SeatLock> seats { get; }

            public Locker(string lockId, List<SeatLock> seats)
            {
                this.lockId = lockId;
                this.seats = seats;
            }
        }

        /// <summary>
        /// Passing null for a list leaves that group null, so one packet can lock only, unlock
        /// only, or both under the same lockId.
        /// </summary>
        public SeatLockPacket(string lockId, List<SeatLock>? seatsToLock, List<SeatLock>? seatsToUnlock)
        {
            if (seatsToLock != null)
                locker = new Locker(lockId, seatsToLock);

            if (seatsToUnlock != null)
                unlocker = new Locker(lockId, seatsToUnlock);
        }
    }
}
