/*
 * Defines the HAPTIC_START reply, which carries only its type.
 */
using Newtonsoft.Json;

namespace ObveDex.Communication
{
    /// <summary>
    /// Only groups haptic reply types and holds no state.
    /// </summary>
    public class Haptic
    {
        public Haptic()
        {

        }

        public class Start : BaseResponse
        {
            public const string type = "HAPTIC_START";
            public Start() : base(Start.type)
            {
            }

            protected override void InteralToJson(JsonTextWriter jw)
            {

            }
        }
    }
}
