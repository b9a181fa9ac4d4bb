/*
 * Models a cart-mode exchange: Request carries a hash and a Unix time and renders them as a small
 * JSON body, and Response holds the server's validity flag, an expiry window in minutes and six
 * fee-waiver flags. The expiry is counted from the Unix time, which a Response only gets when
 * updateFromRequest copies it from the request. updateValidity, which also runs on each read of
 * isValid, compares that expiry with the current UTC time and caches the result. The waiver
 * getters and the two summary flags read only the cached result, so the working order is
 * construct, updateFromRequest, then read isValid before the waivers.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase
{
    public class CartMode
    {

        public CartMode() { }


        public class Response
        {

            public bool valid { get; } = false;

            public int expiryMinutes { get; } = 0;

            private bool _isTicketFeeWaved { get; } = false;
            private bool _isTranFeeWaved { get; } = false;
            private bool _isMinTranFeeWaved { get; } = false;
            private bool _isGiftTranFeeWaved { get; } = false;
            private bool _isVirtualGiftFeeWaved { get; } = false;
            private bool _isPhysicalGiftFeeWaved { get; } = false;

            /// <summary>
            /// Cached by updateValidity. The fee-waiver getters read it without refreshing it, so
            /// they report false until validity has been computed, and the JObject constructor
            /// never computes it.
            /// </summary>
            private bool _isValid { get; set; } = false;

            private string _hash = string.Empty;
            private long _unixTime = 0;

            private DateTime? _expiryTime;

            public bool isValid
            {
                get
                {
                    updateValidity();
                    return _isValid;
                }
            }

            /// <summary>
            /// True only when all six waiver getters are true. Since each getter gates on the
            /// cached validity, an expired or unchecked response reports false here and in
            /// partialFeesWaved.
            /// </summary>
            public bool allFeesWaved
            {
                get
                {
                    return
                        isTicketFeeWaved &&
                        isTranFeeWaved &&
                        isMinTranFeeWaved &&
                        isGiftTranFeeWaved &&
                        isVirtualGiftFeeWaved &&
                        isPhysicalGiftFeeWaved &&
                        true;
                }
            }

            public bool partialFeesWaved
            {
                get
                {
                    return
                        isTicketFeeWaved ||
                        isTranFeeWaved ||
                        isMinTranFeeWaved ||
                        isGiftTranFeeWaved ||
                        isVirtualGiftFeeWaved ||
                        isPhysicalGiftFeeWaved ||
                        false;
                }
            }

            public bool isTicketFeeWaved
            {
                get { return _isValid && _isTicketFeeWaved; }
            }
            public bool isTranFeeWaved
            {
                get { return _isValid && _isTranFeeWaved; }
            }
            public bool isMinTranFeeWaved
            {
                get { return _isValid && _isMinTranFeeWaved; }
            }
            public bool isGiftTranFeeWaved
            {
                get { return _isValid && _isGiftTranFeeWaved; }
            }
            public bool isVirtualGiftFeeWaved
            {
                get { return _isValid && _isVirtualGiftFeeWaved; }
            }
            public bool isPhysicalGiftFeeWaved
            {
                get { return _isValid && _isPhysicalGiftFeeWaved; }
            }

            public string hash
            {
                get { return _hash; }
            }

            public long unixTime
            {
                get { return _unixTime; }
            }

            private DateTime expiryTime
            {
                get
                {
                    // Builds the expiry as the Unix epoch in UTC plus _unixTime seconds plus
                    // expiryMinutes. For example, _unixTime 1000 and expiryMinutes 15 give 1000 +
                    // 900 = 1900 seconds after the epoch. While _unixTime is still 0, the window
                    // starts at the epoch itself.
                    if (_expiryTime == null)
                    {
                        DateTime dt = new DateTime(
                            1970, 1, 1,
                            0, 0, 0,
                            DateTimeKind.Utc);

                        dt = dt.AddSeconds(_unixTime);
                        dt = dt.AddMinutes(expiryMinutes);

                        return dt;

                    }

                    return _expiryTime.Value;


                }
            }


            /// <summary>
            /// Any value the lookup leaves null falls back to false or 0.
            /// </summary>
            public Response(JObject jobj)
            {
                this.valid = DateTimeUtil.ValueFromObject<bool?>(jobj, "valid") ?? false;
                this.expiryMinutes = DateTimeUtil.ValueFromObject<int?>(jobj, "expiryMinutes") ?? 0;

                this._isTicketFeeWaved = DateTimeUtil.ValueFromObject<bool?>(jobj, "isTicketFeeWaved") ?? false;
                this._isTranFeeWaved = DateTimeUtil.ValueFromObject<bool?>(jobj, "isTranFeeWaved") ?? false;
                this._isMinTranFeeWaved = DateTimeUtil.ValueFromObject<bool?>(jobj, "isMinTranFeeWaved") ?? false;
                this._isGiftTranFeeWaved = DateTimeUtil.ValueFromObject<bool?>(jobj, "isGiftTranFeeWaved") ?? false;
                this._isVirtualGiftFeeWaved = DateTimeUtil.ValueFromObject<bool?>(jobj, "isVirtualGiftFeeWaved") ?? false;
                this._isPhysicalGiftFeeWaved = DateTimeUtil.ValueFromObject<bool?>(jobj, "isPhysicalGiftFeeWaved") ?? false;
            }


            /// <summary>
            /// Mirrors the JSON constructor with explicit values and calls updateValidity at once.
            /// _unixTime is still 0 at that point, so the check only reflects a real time after
            /// updateFromRequest and a second check.
            /// </summary>
            public Response(bool valid, int? expiryMinutes, bool? isTicketFeeWaved, bool? isTranFeeWaved, bool? isMinTranFeeWaved, bool? isGiftTranFeeWaved, bool? isVirtualGiftFeeWaved, bool? isPhysicalGiftFeeWaved)
            {
                this.valid = valid;
                this.expiryMinutes = expiryMinutes ?? 0;

                this._isTicketFeeWaved = isTicketFeeWaved ?? false;
                this._isTranFeeWaved = isTranFeeWaved ?? false;
                this._isMinTranFeeWaved = isMinTranFeeWaved ?? false;
                this._isGiftTranFeeWaved = isGiftTranFeeWaved ?? false;
                this._isVirtualGiftFeeWaved = isVirtualGiftFeeWaved ?? false;
                this._isPhysicalGiftFeeWaved = isPhysicalGiftFeeWaved ?? false;

                updateValidity();

            }



            public void updateValidity()
            {
                // Both sides are UTC: expiryTime is built with DateTimeKind.Utc, and the current
                // local time is converted before the comparison.
                _isValid = valid && expiryTime > DateTime.Now.ToUniversalTime();
            }

            /// <summary>
            /// Copies the request's hash and time but does not refresh the cached validity, so call
            /// updateValidity or read isValid afterwards.
            /// </summary>
            public void updateFromRequest(CartMode.Request req)
            {
                _hash = req.hash;
                _unixTime = req.unixTime;
            }
        }

        public class Request
        {

            public string hash { get; }

            public long unixTime { get; }

            public Request(string hash, long unixTime)
            {
                this.hash = hash;
                this.unixTime = unixTime;
            }

            public string ToJson()
            {
                using (MemoryStream ms = new MemoryStream())
                using (StreamWriter sw = new StreamWriter(ms))
                using (JsonTextWriter jw = new JsonTextWriter(sw))
                {
                    jw.WriteStartObject();
                    jw.Write("cartModeHash", hash );
                    jw.Write("cartModeUnix", unixTime );
                    jw.WriteEndObject();
                    // The writers buffer their output, so flushing is needed before the stream's
                    // bytes are read. The bytes are decoded as UTF-8, which is StreamWriter's
                    // default encoding.
                    jw.Flush();
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
        }

    }
}
