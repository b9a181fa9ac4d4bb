/*
 * Groups a request carrying a user token and a response carrying QR data as nested holders; the
 * response value is read-only after construction.
 */
namespace LanlaNex.API2.Purchase {
    public class PaymentQR {
        public class Request {
            public string userToken;

            public Request(string userToken) {
                this.userToken = userToken;
            }
        }

        public class Response {
            public string qrData { get; }

            public Response(string qrData) {
                this.qrData = qrData;
            }
        }
    }
}
