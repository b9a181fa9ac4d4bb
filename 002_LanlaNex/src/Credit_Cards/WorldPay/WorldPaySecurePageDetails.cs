/*
 * Holds the optional look and wording of the WorldPay hosted card page as strings named for
 * System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.Credit_Cards.WorldPay
{
    public class WorldPaySecurePageDetails
    {
        [JsonPropertyName("backgroundColor")]
        public string backgroundColor { get; set; }

        [JsonPropertyName("buttonBackgroundColor")]
        public string buttonBackgroundColor { get; set; }

        [JsonPropertyName("buttonTextColor")]
        public string buttonTextColor { get; set; }

        [JsonPropertyName("cancelButtonText")]
        public string cancelButtonText { get; set; }

        [JsonPropertyName("fontColor")]
        public string fontColor { get; set; }

        [JsonPropertyName("fontFamily")]
        public string fontFamily { get; set; }

        /// <summary>
        /// Kept as a string like the colors, so any unit or format is passed through unchecked.
        /// </summary>
        [JsonPropertyName("fontSize")]
        public string fontSize { get; set; }

        [JsonPropertyName("logoUrl")]
        public string logoUrl { get; set; }

        [JsonPropertyName("pageTitle")]
        public string pageTitle { get; set; }

        [JsonPropertyName("submitButtonText")]
        public string submitButtonText { get; set; }

        /// <summary>
        /// Every parameter defaults to null, so callers name only what they need: new
        /// WorldPaySecurePageDetails(pageTitle: "Pay") leaves the other nine properties null. Under
        /// default System.Text.Json options those nulls are written as JSON null rather than
        /// omitted.
        /// </summary>
        public WorldPaySecurePageDetails(
            string backgroundColor = null,
            string buttonBackgroundColor = null,
            string buttonTextColor = null,
            string cancelButtonText = null,
            string fontColor = null,
            string fontFamily = null,
            string fontSize = null,
            string logoUrl = null,
            string pageTitle = null,
            string submitButtonText = null)
        {
            this.backgroundColor = backgroundColor;
            this.buttonBackgroundColor = buttonBackgroundColor;
            this.buttonTextColor = buttonTextColor;
            this.cancelButtonText = cancelButtonText;
            this.fontColor = fontColor;
            this.fontFamily = fontFamily;
            this.fontSize = fontSize;
            this.logoUrl = logoUrl;
            this.pageTitle = pageTitle;
            this.submitButtonText = submitButtonText;
        }
    }
}
