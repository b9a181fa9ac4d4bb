/*
 * Models the pickup choices for a concession order: PickupMethodInfo holds a location-radius rule
 * and the list of PickupMethod entries, each with ScheduleDay rows and Question prompts. All data
 * properties are get-only and filled through constructors whose parameter names follow the JSON
 * keys. The only client-side state is Question.answer, which PickupMethod checks against the
 * required questions flagged askBeforePurchase.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace LanlaNex.API2.Concession
{
    public class PickupMethodInfo
    {
        [JsonProperty("blockConcPickupOutSideLocation")] public bool blockConcPickupOutSideLocation { get; }
        [JsonProperty("pickupRadiusMiles")] public double pickupRadiusMiles { get; }
        /// <summary>
        /// The property name differs from its JSON key "methods"; the constructor parameter is
        /// named methods so that deserialization still binds it.
        /// </summary>
        [JsonProperty("methods")] public List<PickupMethod> pickupMethods { get; }

        public PickupMethodInfo(bool blockConcPickupOutSideLocation, double pickupRadiusMiles, List<PickupMethod> methods)
        {
            this.blockConcPickupOutSideLocation = blockConcPickupOutSideLocation;
            this.pickupRadiusMiles = pickupRadiusMiles;
            this.pickupMethods = methods;
        }
    }

    public class PickupMethod
    {
        [JsonProperty("dbId")] public long id { get; }
        [JsonProperty("name")] public string name { get; }
        [JsonProperty("sortIndex")] public int sortIndex { get; }
        [JsonProperty("desc")] public string desc { get; }
        [JsonProperty("dispName")] public string displayName { get; }
        [JsonProperty("tranHasTickets")] public bool tranHasTickets { get; }
        [JsonProperty("restriction")] public string restriction { get; }
        [JsonProperty("AutoCheckIn")] public bool autoCheckin { get; }
        [JsonProperty("schedule")] public List<ScheduleDay> schedule { get; }
        [JsonProperty("Questions")] public List<Question> questions { get; }
        [JsonProperty("instructionsResponse")] public string InstructionsResponse { get; }
        /// <summary>
        /// Builds a new filtered list on each read, so the Question objects are shared with
        /// questions but the list itself is not. A null questions list throws here.
        /// </summary>
        [JsonIgnore] public List<Question> BeforePurchaseQuestions {
            get {
                return questions.Where(a => a.askBeforePurchase).ToList();
            }
        }

        /// <summary>
        /// Returns an error message when any before-purchase question is required and its answer is
        /// null, empty or whitespace, and returns null when all pass. For example, one required
        /// question answered " " yields the message, while a blank optional one is ignored.
        /// Questions not asked before purchase are never checked, and the loop stops at the first
        /// failure.
        /// </summary>
        [JsonIgnore] public string isValidBeforeQuestions {
            get {
                foreach(Question q in BeforePurchaseQuestions) {
                    if (q.required && string.IsNullOrWhiteSpace(q.answer))
                        return "Please fill out all required pickup questions.";
                }
                return null;
            }
        }

        public PickupMethod(long dbId, string name, int sortIndex, string desc, string dispName, bool tranHasTickets, string restriction, bool AutoCheckIn, List<ScheduleDay> schedule, List<Question> Questions, string instructionsResponse)
        {
            this.id = dbId;
            this.name = name;
            this.sortIndex = sortIndex;
            this.desc = desc;
            this.displayName = dispName;
            this.tranHasTickets = tranHasTickets;
            this.restriction = restriction;
            this.autoCheckin = AutoCheckIn;
            this.schedule = schedule;
            this.questions = Questions;
            this.InstructionsResponse = instructionsResponse;
        }
    }

    public class ScheduleDay
    {
        [JsonProperty("Day")] public int Day {get; }
        [JsonProperty("Open")] public int Open { get; }
        [JsonProperty("Close")] public int Close { get; }

        public ScheduleDay(int Day, int Open, int Close)
        {
            this.Day = Day;
            this.Open = Open;
            this.Close = Close;
        }
    }

    public class Question
    {
        [JsonProperty("question")] public string question { get; }
        [JsonProperty("description")] public string description { get; }
        [JsonProperty("required")] public bool required { get; }
        [JsonProperty("type")] public int type { get; }
        [JsonProperty("dbId")] public long id { get; }
        [JsonProperty("sortIndex")] public int sortIndex { get; }

        [JsonProperty("askBeforePurchase")] public bool askBeforePurchase { get; }
        /// <summary>
        /// Set after the questions are loaded and kept out of JSON in both directions;
        /// isValidBeforeQuestions reads it.
        /// </summary>
        [JsonIgnore] public string answer { get; set; }

        /// <summary>
        /// There is no answer parameter, so answer stays null until code sets it, which counts as
        /// unanswered for required questions.
        /// </summary>
        public Question(string question, string description, bool required, int type, long dbId, int sortIndex, bool askBeforePurchase)
        {
            this.question = question;
            this.description = description;
            this.required = required;
            this.type = type;
            this.id = dbId;
            this.sortIndex = sortIndex;
            this.askBeforePurchase = askBeforePurchase;
        }
    }

}
