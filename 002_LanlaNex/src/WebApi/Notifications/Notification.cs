/*
 * Fetches, for a user's JWT, the list of apps and their Firebase project ids from a notifications
 * endpoint, and defines the small Message type for notification text. GetSenderInfo posts the
 * token as JSON to SenderInfoAddress and passes the response body to
 * SenderInfoResponse.FromApiEndPointResponse to be parsed.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
 
namespace LanlaNex.WebApi.Notifications
{
    public class Message
    {
        public string Title = "";
        public string DisplayMessage = "";

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private Message()
        {

        }

        public static Message Create(string title, string displayMessage)
        {
            return new Message { Title = title, DisplayMessage = displayMessage };
        }
    }

    public class AppInfo
    {
        public string AppName;
        public string Firebase_ProjectId;
    }

    public class Client
    {
        /// <summary>
        /// Where GetSenderInfo posts; point it at another server (such as stubs/NotificationsApi)
        /// before calling.
        /// </summary>
        public static string SenderInfoAddress = "https://app-api.example/notifications/SenderInfo";

        public async static Task<SenderInfoResponse> GetSenderInfo(string userJWT)
        {
            // A new HttpClient is created and disposed on each call. A non-success status makes
            // EnsureSuccessStatusCode throw HttpRequestException before any parsing.
            using (var http = new HttpClient())
            {
                using (var jsonContent = new StringContent(JsonSerializer.Serialize(new { UserJWT = userJWT }), Encoding.UTF8, "application/json"))
                {
                    var response = await http.PostAsync(SenderInfoAddress, jsonContent);
                    response.EnsureSuccessStatusCode();

                    return SenderInfoResponse.FromApiEndPointResponse(await response.Content.ReadAsStringAsync());
                }
            }
        }

        public class SenderInfoResponse
        {
            public List<AppInfo> AppList = new List<AppInfo>();

            /// <summary>
            /// Reads {"AppList":[{"AppName":...,"Firebase_ProjectId":...}]}; a missing list stays
            /// empty.
            /// </summary>
            public static SenderInfoResponse FromApiEndPointResponse(string json)
            { 
                // IncludeFields is needed because AppList and the AppInfo members are fields. A
                // JSON literal null deserializes to null and is replaced with an empty response.
                return JsonSerializer.Deserialize<SenderInfoResponse>(json, new JsonSerializerOptions { IncludeFields = true }) ?? new SenderInfoResponse();
            }
        }
    }    
}
