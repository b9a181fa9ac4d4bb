/*
 * Carries account details for System.Text.Json, each property bound to the JSON name in its
 * attribute. The single public constructor takes all four values, so every instance is built
 * through it.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.API2
{
    /// <summary>
    /// Account info; only cyvora can be set after construction.
    /// </summary>
    public class Info
    {
        [JsonPropertyName("cyvora")]
        public string? cyvora { get; set; }

        [JsonPropertyName("company")]
        public string? company { get; }

        [JsonPropertyName("developerId")]
        public string? developerId { get; }

        [JsonPropertyName("emails")]
        public List<string>? emails { get; }

        /// <summary>
        /// Stores each argument as given; a null emails list stays null rather than becoming empty.
        /// </summary>
        public Info(string? cyvora, string? company, string? developerId, List<string>? emails)
        {
            this.cyvora = cyvora;
            this.company = company;
            this.developerId = developerId;
            this.emails = emails;
        }
    }
}
