/*
 * Carries tip settings read with Newtonsoft.Json, whose constructor parameters bind by the same
 * names as the properties.
 */
using Newtonsoft.Json;

namespace LanlaNex.API2
{
    public class TipInfo
    {
        [JsonProperty("isEnabled")]
        public bool isEnabled { get; }

        [JsonProperty("suggestedPercents")]
        public List<int> suggestedPercents { get; }


        public TipInfo([JsonProperty("isEnabled")] bool isEnabled, [JsonProperty("suggestedPercents")] List<int> suggestedPercents)
        {
            this.isEnabled = isEnabled;
            this.suggestedPercents = suggestedPercents;
        }

        /// <summary>
        /// Splits the percents into rows of at most max; {10,15,20,25,30,35} with max 5 gives
        /// {10,15,20,25,30} and {35}.
        /// </summary>
        public List<int[]> getFormattedPercents(int max = 5)
        {
            return suggestedPercents.Chunk(max).ToList();
        }

        public static TipInfo TestData => new TipInfo(true, new List<int>() { 10, 15, 20 });
    }
}
