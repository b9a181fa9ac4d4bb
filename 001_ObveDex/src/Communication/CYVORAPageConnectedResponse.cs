/*
 * Builds a response of type RTNPAGE_CONNECTED that adds a single connected flag after the type
 * property.
 */
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace ObveDex.Communication
{
    public  class CYVORAPageConnectedResponse : BaseResponse
    {
        /// <summary>
        /// Hides the inherited type field; the base constructor receives this constant and stores
        /// it in the instance field that ToJson writes.
        /// </summary>
        public const string type = "RTNPAGE_CONNECTED";

        public bool connected;

        public CYVORAPageConnectedResponse(bool connected) : base(type)
        {
            this.connected = connected;
        }
       

        protected override void InteralToJson(JsonTextWriter jw)
        {
            jw.Write("connected", this.connected);
        }
    }
}
