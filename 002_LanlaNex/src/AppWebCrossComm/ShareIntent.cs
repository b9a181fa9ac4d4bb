/*
 * Represents a share request with an optional title, subject, text and URI, built directly or from
 * a parsed JObject and written back as a JSON object tagged SHARE_INTENT. The same private key
 * constants serve both reading and writing, so the two stay in step.
 */
using LanlaNex.Extensions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;

namespace LanlaNex.AppWebCrossComm
{
    public class ShareIntent
    {
        /// <summary>
        /// Reads the four keys through ValueFromObject; the type key is not read.
        /// </summary>
        public ShareIntent(JObject obj)
        {
            Title = obj.ValueFromObject<string>(TitleNode);
            Subject = obj.ValueFromObject<string>(SubjectNode);
            Text = obj.ValueFromObject<string>(TextNode);
            Uri = obj.ValueFromObject<string>(URINode);
        }
        private const string TitleNode = "title";
        private const string TextNode = "text";
        private const string URINode = "uri";
        private const string SubjectNode = "subject";
        public const string type = "SHARE_INTENT";
        public string? Title;
        public string? Subject;
        public string? Text;
        public string? Uri;

        public ShareIntent(string? Title = null, string? Subject = null, string? Text = null, string? Uri = null)
        {
            this.Title = Title;
            this.Subject = Subject;
            this.Text = Text;
            this.Uri = Uri;
        }

        /// <summary>
        /// True when at least one field has non-whitespace text; when every field is null, empty or
        /// whitespace-only, as with new ShareIntent(), it is false.
        /// </summary>
        public bool hasData => !string.IsNullOrWhiteSpace(Title) || !string.IsNullOrWhiteSpace(Subject) || !string.IsNullOrWhiteSpace(Text) || !string.IsNullOrWhiteSpace(Uri);

        public string ToJson()
        {
            using (var buffer = new MemoryStream())
            {
                using (var sw = new StreamWriter(buffer))
                {
                    using (var jw = new JsonTextWriter(sw))
                    {
                        // Writes type first, then title, subject, text and uri in that order.
                        jw.WriteStartObject();
                        jw.Write("type", type);
                        jw.Write(TitleNode, Title);
                        jw.Write(SubjectNode, Subject);
                        jw.Write(TextNode, Text);
                        jw.Write(URINode, Uri);
                        jw.WriteEndObject();
                        jw.Flush();
                        return Encoding.UTF8.GetString(buffer.ToArray());
                    }
                }
            }
        }
    }
}
