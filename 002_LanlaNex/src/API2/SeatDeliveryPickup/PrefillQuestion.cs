/*
 * Holds one prefilled answer for a pickup question, with flags for editing, display and phone
 * prompting. It is built directly, from a concession Question, or from parsed JSON, and is written
 * back as a JSON object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.API2.Concession;
using LanlaNex.Extensions;

namespace LanlaNex.API2.SeatDeliveryPickup
{
    public class PrefillQuestion
    {
        public long id { get; }
        public string answer { get; set; }
        public bool isEditable { get; set; }
        public bool displayQuestion { get; set; }
        public bool isPhonePrompt { get; set; }

        public PrefillQuestion(long id, string answer, bool isEditable, bool displayQuestion, bool isPhonePrompt)
        {
            this.id = id;
            this.answer = answer;
            this.isEditable = isEditable;
            this.displayQuestion = displayQuestion;
            this.isPhonePrompt = isPhonePrompt;
        }

        /// <summary>
        /// Starts the entry with an empty answer, shown to the user but not editable and not a
        /// phone prompt.
        /// </summary>
        public PrefillQuestion(Question question)
        {
            id = question.id;
            answer = string.Empty;
            isEditable = false;
            displayQuestion = true;
            isPhonePrompt = false;
        }

        public PrefillQuestion(JToken token)
        {
            id = token.ValueFromToken<int>("id");
            // A missing or null answer becomes an empty string, so answer is never null after
            // parsing.
            answer = token.ValueFromToken<string>("answer") ?? string.Empty;
            isEditable = token.ValueFromToken<bool>("isEditable");
            displayQuestion = token.ValueFromToken<bool>("displayQuestion");
            isPhonePrompt = token.ValueFromToken<bool>("isPhonePrompt");
        }

        public void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.Write("id", id);
            jw.Write("answer", answer);
            jw.Write("isEditable", isEditable);
            jw.Write("displayQuestion", displayQuestion);
            jw.Write("isPhonePrompt", isPhonePrompt);
            jw.WriteEndObject();
            // Flushes after each object, so when called from PrefillMethod.ToJson the writer
            // flushes once per question.
            jw.Flush();
        }



    }

}
