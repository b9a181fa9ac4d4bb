/*
 * Error message whose type is always "error", carrying an optional numeric code and a text
 * message; BaseResponse.ToJson falls back to it with code 1.
 */
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace ObveDex.Communication
{
    public  class ErrorResponse  : BaseResponse
    {

        /// <summary>
        /// Nullable, so an error can be sent without a code.
        /// </summary>
        public int? errorCode;
        public string errorMessage;

        public ErrorResponse(int? errorCode, string errorMessage) : base("error")
        {
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }
       

        protected override void InteralToJson(JsonTextWriter jw)
        {
                jw.Write("errorCode", errorCode);
                jw.Write("errorMessage", errorMessage);
        }
    }
}
