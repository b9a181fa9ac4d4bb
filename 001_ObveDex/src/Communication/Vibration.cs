/*
 * Defines the VIBRATION_START and VIBRATION_STOP replies. Each carries only its type and writes no
 * extra properties.
 */
using Newtonsoft.Json;
namespace ObveDex.Communication
{
    /// <summary>
    /// Only groups the two vibration reply types and holds no state.
    /// </summary>
    public class Vibration
    {
        public Vibration() { 
        }

        public class Start : BaseResponse
        {
            public const string type = "VIBRATION_START";
            public Start() : base(Start.type) { }

            protected override void InteralToJson(JsonTextWriter jw)
            {
            }

        }

        /// <summary>
        /// Has the same shape as Start, with only its type string changed.
        /// </summary>
        public class Stop : BaseResponse
        {
            public const string type = "VIBRATION_STOP";
            public Stop() : base(Stop.type) { }

            protected override void InteralToJson(JsonTextWriter jw)
            {
                
            }

        }
    }
}
