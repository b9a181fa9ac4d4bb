/*
 * Holds refund switches and a refund time window, built in one of three ways: from
 * System.Text.Json through the attributed constructor, from a Newtonsoft JToken, or as an all-off
 * default. hasDisabledSomeSettings sums up four of the flags.
 */
using Newtonsoft.Json.Linq;
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData
{
    public class RefundSettings
    {

        [JsonPropertyName("refundsEnabled")]
        public bool RefundsEnabled;
        [JsonPropertyName("allowTicketFeeRefunds")]
        public bool AllowTicketFeeRefunds;
        [JsonPropertyName("allowTransactionFeeRefunds")]
        public bool AllowTransactionFeeRefunds;
        [JsonPropertyName("allowRefundWithoutLogin")]
        public bool AllowRefundWithoutLogin;
        [JsonPropertyName("AllowConcessionRefunds")]
        public bool AllowConcessionRefunds;
        [JsonPropertyName("AllowTicketRefunds")]
        public bool AllowTicketRefunds;
        /// <summary>
        /// The JSON key matches the field name exactly, spelling included, and the JToken
        /// constructor reads that same key.
        /// </summary>
        [JsonPropertyName("AllowRefundsBeforeTimeMintues")]
        public int AllowRefundsBeforeTimeMintues;

        /// <summary>
        /// True when any one of the four fee, concession and ticket flags is false; RefundsEnabled
        /// and AllowRefundWithoutLogin are not consulted. With the parameterless constructor every
        /// flag is false, so this returns true.
        /// </summary>
        public bool hasDisabledSomeSettings =>
            this.AllowTransactionFeeRefunds == false ||
                this.AllowTicketFeeRefunds == false ||
                this.AllowConcessionRefunds == false ||
                this.AllowTicketRefunds == false;

        /// <summary>
        /// Missing or null JSON values arrive as null and fall back to false, or to 0 for the time
        /// window, so a partial payload still yields a fully set object.
        /// </summary>
        [JsonConstructor]
        public RefundSettings(bool? allowRefundWithoutLogin, bool? refundsEnabled, bool? allowTicketFeeRefunds,
            bool? allowTransactionFeeRefunds, bool? allowConcessionRefunds, bool? allowTicketRefunds,
            int? allowRefundsBeforeTimeMintues)
        {
            AllowRefundWithoutLogin = allowRefundWithoutLogin ?? false;
            RefundsEnabled = refundsEnabled ?? false;
            AllowTicketFeeRefunds = allowTicketFeeRefunds ?? false;
            AllowTransactionFeeRefunds = allowTransactionFeeRefunds ?? false;
            AllowConcessionRefunds = allowConcessionRefunds ?? false;
            AllowTicketRefunds = allowTicketRefunds ?? false;
            AllowRefundsBeforeTimeMintues = allowRefundsBeforeTimeMintues ?? 0;
        }

        /// <summary>
        /// Newtonsoft path. It reads each key through ValueFromToken with camelCase key names, and the
        /// refund window under its declared name.
        /// </summary>
        public RefundSettings(JToken obj)
        {
            AllowRefundWithoutLogin = obj.ValueFromToken<bool>("allowRefundWithoutLogin");
            RefundsEnabled = obj.ValueFromToken<bool>("refundsEnabled");
            AllowTicketFeeRefunds = obj.ValueFromToken<bool>("allowTicketFeeRefunds");
            AllowTransactionFeeRefunds = obj.ValueFromToken<bool>("allowTransactionFeeRefunds");
            AllowConcessionRefunds = obj.ValueFromToken<bool>("allowConcessionRefunds");
            AllowTicketRefunds = obj.ValueFromToken<bool>("allowTicketRefunds");
            AllowRefundsBeforeTimeMintues = obj.ValueFromToken<int>("AllowRefundsBeforeTimeMintues");
        }

        /// <summary>
        /// Every flag off and a zero window, the same state the nullable constructor gives for an
        /// empty payload.
        /// </summary>
        public RefundSettings()
        {
            AllowRefundWithoutLogin = false;
            RefundsEnabled = false;
            AllowTicketFeeRefunds = false;
            AllowTransactionFeeRefunds = false;
            AllowConcessionRefunds = false;
            AllowTicketRefunds = false;
            AllowRefundsBeforeTimeMintues = 0;
        }

    }
}
