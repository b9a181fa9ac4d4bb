/*
 * Data shapes for a concession check-in call, serialized with Newtonsoft.Json under the names in
 * the attributes. A Request carries a pickup method, a barcode number and optional answers. Each
 * answer is a QuestionResponse that copies a Question's id and answer. The Response reports
 * whether the check-in worked, a message to display, and any questions still unanswered. A caller
 * can answer those and send them back as QuestionResponse items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace LanlaNex.API2.Concession;

public class CheckIn
{

	public class Request
	{

		[JsonProperty("pickupMethodId")]
		public long pickupMethodId { get; }

		[JsonProperty("barCodePickupNumber")]
		public long barCodePickupNumber { get; }

		[JsonProperty("questionResponses")]
		public List<QuestionResponse> questionResponses { get; }

		/// <summary>
		/// When no answers are passed, questionResponses stays null rather than becoming an empty
		/// list.
		/// </summary>
		public Request(long pickupMethodId, long barCodePickupNumber, List<QuestionResponse> questionResponses = null)
		{
			this.pickupMethodId = pickupMethodId;
			this.barCodePickupNumber = barCodePickupNumber;
			this.questionResponses = questionResponses;
		}
	}

	public class QuestionResponse
	{
		[JsonProperty("id")]
		public long id { get; }

		[JsonProperty("value")]
		public string value { get; }

		/// <summary>
		/// Builds the answer from a Question, taking its id and its answer text as the value.
		/// </summary>
		public QuestionResponse(Question Question)
		{
			this.id = Question.id;
			this.value = Question.answer;
		}
	}

	public class Response
	{
		[JsonProperty("type")]
		public string type { get; }

		[JsonProperty("worked")]
		public bool worked { get; }

		[JsonProperty("displayMessage")]
		public string displayMessage { get; }

		[JsonProperty("missingQuestions")]
		public List<Question> missingQuestions { get; }

		/// <summary>
		/// Newtonsoft fills these get-only properties by matching the constructor parameter names
		/// to the JSON names, so renaming a parameter changes how a response is read.
		/// </summary>
		public Response(string type, bool worked, string displayMessage, List<Question> missingQuestions)
		{
			this.type = type;
			this.worked = worked;
			this.displayMessage = displayMessage;
			this.missingQuestions = missingQuestions;
		}
	}
}
