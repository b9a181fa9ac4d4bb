using Android.OS;
using Firebase.Analytics;
using Newtonsoft.Json.Linq;

namespace ObveDex
{
    public static partial class CrossComm
    {
        /// <summary>
        /// Logs the page's event to analytics: dataType names the event and data is its parameter.
        /// </summary>
        public static void LogEvent(JObject postData)
        {
            var request = new LanlaNex.AppWebCrossComm.FirebaseEventLog.Request(postData);
            var parameters = new Bundle();
            parameters.PutString("data", request.data);
            FirebaseAnalytics.GetInstance(Android.App.Application.Context).LogEvent(request.dataType, parameters);
        }
    }
}
