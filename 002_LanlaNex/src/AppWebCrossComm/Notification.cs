/*
 * Represents a notification with an integer id, a title and optional subtitle, description and
 * group, read from a JSON token and written back as a nested object. The key fields name the JSON
 * properties for both directions, so reading and writing use the same names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;

namespace LanlaNex.AppWebCrossComm
{
    public class Notification
    {
        public int id;
        public string title;
        public string? subtitle;
        public string? description;
        public string? group;
        /// <summary>
        /// Field initializers run before any constructor body, so these keys are already set when
        /// the JToken constructor reads them.
        /// </summary>
        readonly string idKey = "id";
        readonly string titleKey = "title";
        readonly string subtitleKey = "subtitle";
        readonly string descriptionKey = "description";
        readonly string groupKey = "group";

        public Notification(int id, string title, string? subtitle = null, string? description = null, string? group = null)
        {
            this.id = id;
            this.title = title;
            this.subtitle = subtitle;
            this.description = description;
            this.group = group;
        }

        public Notification(JToken token)
        {
            id = DateTimeUtil.ValueFromToken<int>(token, idKey);
            // title falls back to an empty string so it is non-null; the optional fields stay
            // null.
            title = DateTimeUtil.ValueFromToken<string>(token, titleKey) ?? string.Empty;
            subtitle = DateTimeUtil.ValueFromToken<string?>(token, subtitleKey);
            description = DateTimeUtil.ValueFromToken<string?>(token, descriptionKey);
            group = DateTimeUtil.ValueFromToken<string?>(token, groupKey);
        }

        /// <summary>
        /// Writes a bare object with no type tag into the caller's writer without flushing;
        /// AddRequest nests it under its notification key.
        /// </summary>
        public void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.Write(idKey, id);
            jw.Write(titleKey, title);
            jw.Write(subtitleKey, subtitle);
            jw.Write(descriptionKey, description);
            jw.Write(groupKey, group);

            jw.WriteEndObject();
        }
    }
}
