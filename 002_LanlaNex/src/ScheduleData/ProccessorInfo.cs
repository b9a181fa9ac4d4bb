/*
 * Holds card-processor settings read from JSON and turns the numeric processor code into a
 * CCProcessorType once, in the constructor. The raw number stays in a private property, while the
 * enum and the remaining flags and IDs are exposed read-only.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData
{
    public class ProccessorInfo
    {
        /// <summary>
        /// Keeps the raw code as passed, including codes that the switch maps to Unknown.
        /// </summary>
        [JsonPropertyName("ccProcessor")]
        private int _ccProccessor { get; }
        public CCProcessorType cCProcessorType { get; }

        [JsonPropertyName("acceptedCardTypes")]
        public string? acceptedCardTypes { get; }
        [JsonPropertyName("squareApplicationId")]
        public string? squareApplicationId { get; }
        [JsonPropertyName("squareLocationId")]
        public string? squareLocationId { get; }
        [JsonPropertyName("applePayEnabled")]
        public bool applePayEnabled { get; }
        [JsonPropertyName("googlePayEnabled")]
        public bool googlePayEnabled { get; }
        /// <summary>
        /// The V2 Apple Pay and Google Pay flags are separate booleans; nothing here combines them
        /// with the first pair.
        /// </summary>
        [JsonPropertyName("applePayEnabledV2")]
        public bool applePayEnabledV2 { get; }
        [JsonPropertyName("googlePayEnabledV2")]
        public bool googlePayEnabledV2 { get; }
        [JsonPropertyName("heartlandPK")]
        public string? heartlandPK { get; }


        public ProccessorInfo(int ccProcessor, string? acceptedCardTypes,
            string? squareApplicationId, string? squareLocationId,
            bool applePayEnabled, bool googlePayEnabled,
            bool applePayEnabledV2, bool googlePayEnabledV2,
            string? heartlandPK)
        {

            _ccProccessor = ccProcessor;
            // Each listed code maps to the enum member with the same number. Any other code, for
            // example 6, which has no member, or 99, becomes Unknown, so the property never holds
            // an undefined enum value, as a plain cast would allow. Code 12 also yields Unknown.
            cCProcessorType = ccProcessor switch
            {
                -1 => CCProcessorType.NotConfigured,
                0 => CCProcessorType.Vital,
                1 => CCProcessorType.MercuryClassic,
                2 => CCProcessorType.efsnet,
                3 => CCProcessorType.MercuryEMV,
                4 => CCProcessorType.VantivCanada,
                5 => CCProcessorType.TSYS_EMV,
                7 => CCProcessorType.Heartland,
                8 => CCProcessorType.Square,
                9 => CCProcessorType.TSYS_Sierra_Tokenized,
                10 => CCProcessorType.EVO,
                11 => CCProcessorType.FirstData,
                12 => CCProcessorType.Unknown,
                13 => CCProcessorType.VantivCore,
                14 => CCProcessorType.Chase,
                15 => CCProcessorType.HeartlandUserInit,
                16 => CCProcessorType.GlobalGSAPPortico,
                17 => CCProcessorType.Heartland_PAX,
                _ => CCProcessorType.Unknown
            };
            this.acceptedCardTypes = acceptedCardTypes;
            this.squareApplicationId = squareApplicationId;
            this.squareLocationId = squareLocationId;
            this.applePayEnabled = applePayEnabled;
            this.googlePayEnabled = googlePayEnabled;
            this.applePayEnabledV2 = applePayEnabledV2;
            this.googlePayEnabledV2 = googlePayEnabledV2;
            this.heartlandPK = heartlandPK;
        }

        /// <summary>
        /// The numbers match the arms of the constructor's switch; a new member needs a new arm
        /// there, or its code still maps to Unknown.
        /// </summary>
        public enum CCProcessorType
        {
            NotConfigured = -1,
            Vital = 0,
            MercuryClassic = 1,
            efsnet = 2, // efsnet from First Data
            MercuryEMV = 3,
            VantivCanada = 4,
            TSYS_EMV = 5,
            Heartland = 7,
            Square = 8,
            TSYS_Sierra_Tokenized = 9,
            EVO = 10,
            FirstData = 11,
            /// <summary>
            /// Also the fallback for every code that the switch does not list.
            /// </summary>
            Unknown = 12,
            VantivCore = 13,
            Chase = 14,
            HeartlandUserInit = 15,
            GlobalGSAPPortico = 16,
            Heartland_PAX = 17,
        }

    }
}
