/*
 * Holds one seat read from JSON under short keys, derives centerW and centerH once at
 * construction, and keeps a back-reference to the Group whose constructor sets it. All JSON-bound
 * properties are getter-only, so their values enter only through the constructor.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData
{
    public class Seat
    {

        [JsonPropertyName("ID")]
        public int id { get; }

        [JsonPropertyName("x")]
        public int x { get; }

        [JsonPropertyName("y")]
        public int y { get; }

        [JsonPropertyName("w")]
        public int w { get; }

        [JsonPropertyName("h")]
        public int h { get; }

        [JsonPropertyName("g")]
        public int g { get; }

        [JsonPropertyName("t")]
        public int t { get; }

        [JsonPropertyName("multi")]
        public bool multi { get; }

        [JsonPropertyName("assetID")]
        public long assetID { get; }

        [JsonPropertyName("row")]
        public string row { get; }

        [JsonPropertyName("seat")]
        public string seat { get; }

        [JsonPropertyName("r")]
        public int r { get; }

        [JsonPropertyName("c")]
        public int c { get; }

        [JsonPropertyName("textForeColor")]
        public int textForeColor { get; }

        [JsonPropertyName("blockSales")]
        public bool blockSales { get; }

        [JsonPropertyName("sold")]
        public bool sold { get; }

        /// <summary>
        /// Integer division truncates toward zero: x 10 with w 5 gives 10 + 2 = 12, and y 4 with h
        /// 7 gives 4 + 3 = 7. Neither property has a JSON name attribute.
        /// </summary>
        public int centerW { get; }
        public int centerH { get; }

        /// <summary>
        /// Skipped by Newtonsoft serialization. It stays null until a Group is constructed with
        /// this seat, and is reassigned if a later Group takes the same seat.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Group? parent { get; set; }

        public Seat(int iD, int x, int y, int w, int h, int g, int t, bool multi, long assetID,
            string row, string seat, int r, int c, int textForeColor, bool blockSales, bool sold)
        {
            id = iD;

            this.x = x;

            this.y = y;

            this.w = w;

            this.h = h;

            this.g = g;

            this.t = t;

            this.multi = multi;

            this.assetID = assetID;

            this.row = row;

            this.seat = seat;

            this.r = r;

            this.c = c;

            this.textForeColor = textForeColor;

            this.sold = sold;

            this.blockSales = blockSales;

            centerW = this.x + this.w / 2;

            centerH = this.y + this.h / 2;
        }

        // properties
        public bool isHandicapped => t == 1;
        /// <summary>
        /// isHandicapped is true when t is 1 and this one when t is 4; any other t makes both
        /// false.
        /// </summary>
        public bool isCompanion => t == 4;

    }
}
