/*
 * Defines the BLE messages exchanged as JSON objects tagged by a "type" string: a scan start
 * request and its reply, end and stop notices, and a found device with its advertisement records.
 * Start, StartResp and BLE_Device can be rebuilt from a parsed JObject. The five message classes
 * write themselves back through ToJson, which stacks a JsonTextWriter over a StreamWriter over a
 * MemoryStream, flushes, and decodes the bytes as UTF-8. StartResp and Start share the "BLE_START"
 * tag, so the tag alone does not tell them apart. Advertisement records write into the device's
 * writer instead of producing their own string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LanlaNex.AppShellCrossComm
{
    /// <summary>
    /// Only a container for the nested message classes; its constructor does nothing.
    /// </summary>
    public class BLE
    {
        public BLE()
        {
        }

        public class StartResp
        {
            public const string type = "BLE_START";
            public bool worked = false;
            public bool isDisabled = false;

            public StartResp(bool worked, bool isDisabled)
            {
                this.worked = worked;
                this.isDisabled = isDisabled;
            }

            /// <summary>
            /// Reads the same "worked" and "isDisabled" keys that ToJson writes, so a StartResp
            /// survives a round trip.
            /// </summary>
            public StartResp(JObject obj)
            {
                this.worked = DateTimeUtil.ValueFromObject<bool>(obj, "worked");
                this.isDisabled = DateTimeUtil.ValueFromObject<bool>(obj, "isDisabled");
            }

            public string ToJson()
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        using (JsonTextWriter jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.Write("worked", worked);
                            jw.Write("isDisabled", isDisabled);
                            jw.WriteEndObject();
                            // Flush pushes the buffered text through the StreamWriter into the
                            // MemoryStream; reading the stream before this step would give missing
                            // or partial JSON.
                            jw.Flush();
                            // StreamWriter's default encoding is UTF-8 without a byte order mark,
                            // so Encoding.UTF8 decodes it with no leading marker; the using blocks
                            // dispose only after this string is built.
                            return Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
            }
        }

        public class Start
        {
            public const string type = "BLE_START";
            public int DurationMS;
            public int scanType;
            /// <summary>
            /// Stays null when no filter is given or the parsed "guidFilter" array is empty; ToJson
            /// then writes an explicit null.
            /// </summary>
            public List<string>? macAddressFilter;


            public Start(int durationMS, int scanType, List<string> guidFilter = null)
            {
                DurationMS = durationMS;
                this.scanType = scanType;
                this.macAddressFilter = guidFilter;
            }

            public Start(JObject obj)
            {
                DurationMS = DateTimeUtil.ValueFromObject<int>(obj, "durationMS");
                scanType = DateTimeUtil.ValueFromObject<int>(obj, "scanType");
                List<string> tmpList = new();
                // Each element of "guidFilter" is added as its ToString text; a missing key leaves
                // the list empty.
                JToken? token = obj.SelectToken("guidFilter");
                if (token is not null)
                    foreach (JToken tok in token)
                        tmpList.Add(tok.ToString());
                // An empty list is dropped, so a filter written as [] parses back as null:
                // Start(5000, 0, new()) writes "guidFilter":[] and the JObject constructor leaves
                // macAddressFilter null.
                if (tmpList.Count > 0)
                    macAddressFilter = tmpList;
            }

            public string ToJson()
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        using (JsonTextWriter jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.Write("durationMS", DurationMS);
                            jw.Write("scanType", scanType);
                            jw.WritePropertyName("guidFilter");
                            // Writes an array when a filter exists and null otherwise, so the
                            // "guidFilter" key is always present in the output.
                            if (macAddressFilter is not null)
                            {
                                jw.WriteStartArray();
                                foreach (var guid in macAddressFilter)
                                    jw.WriteValue(guid);
                                jw.WriteEndArray();
                            }
                            else
                                jw.WriteNull();
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries only its "BLE_ENDED" tag; it has no fields and no JObject constructor.
        /// </summary>
        public class Ended
        {
            public const string type = "BLE_ENDED";

            public string ToJson()
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        using (JsonTextWriter jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
            }
        }

        public class Stop
        {
            public const string type = "BLE_STOP";

            public string ToJson()
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        using (JsonTextWriter jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
            }
        }

        public class BLE_Device
        {
            public const string type = "BLE_DEVICE";
            public Guid id;
            public string name;
            public int Rssi;
            public int state = 0;
            /// <summary>
            /// Must be non-null when ToJson runs, since it is enumerated there; the JObject
            /// constructor always sets it to a list.
            /// </summary>
            public List<BLE_AdvertisementRecord> records;

            public BLE_Device(Guid id, string name, int rssi, int state, List<BLE_AdvertisementRecord> records)
            {
                this.id = id;
                this.name = name;
                this.Rssi = rssi;
                this.state = state;
                this.records = records;
            }

            /// <summary>
            /// Reads keys spelled as ToJson writes them, including the capitalized "Rssi"; a null
            /// name becomes an empty string.
            /// </summary>
            public BLE_Device(JObject obj)
            {
                id = DateTimeUtil.ValueFromToken<Guid>(obj, "id");
                name = DateTimeUtil.ValueFromToken<string>(obj, "name") ?? String.Empty;
                Rssi = DateTimeUtil.ValueFromToken<int>(obj, "Rssi");
                state = DateTimeUtil.ValueFromToken<int>(obj, "state");
                records = new();
                // Each child of "records" becomes one BLE_AdvertisementRecord; a missing key
                // leaves an empty list, which ToJson writes as [].
                JToken? recordList = obj.SelectToken("records");
                if(recordList is not null)
                {
                    foreach (var record in recordList)
                    {
                        records.Add(new BLE_AdvertisementRecord(record));
                    }
                }
            }

            public string ToJson()
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        using (JsonTextWriter jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.Write("id", id);
                            jw.Write("name", name);
                            jw.Write("Rssi", Rssi);
                            jw.Write("state", state);
                            jw.WritePropertyName("records");
                            jw.WriteStartArray();
                            {
                                foreach (var record in records)
                                    record.ToJson(jw);
                            }
                            jw.WriteEndArray();
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
            }

            /// <summary>
            /// One advertisement entry whose integer type is separate from the message's string
            /// tag; its bytes travel as base64 text.
            /// </summary>
            public class BLE_AdvertisementRecord
            {
                public int type;
                public byte[] Data;

                public BLE_AdvertisementRecord(int type, byte[] data)
                {
                    this.type = type;
                    Data = data;
                }

                public BLE_AdvertisementRecord(JToken token)
                {
                    type = DateTimeUtil.ValueFromToken<int>(token, "type");
                    // A missing "data" key yields an empty byte array; text that is not valid
                    // base64 makes Convert.FromBase64String throw a FormatException.
                    string? data64 = DateTimeUtil.ValueFromToken<string>(token, "data");
                    if(data64 is not null) 
                        Data = Convert.FromBase64String(data64);
                    else
                        Data = new byte[0];
                }

                /// <summary>
                /// Writes one object into the caller's writer and neither flushes nor closes it;
                /// the caller owns the writer and flushes it.
                /// </summary>
                public void ToJson(JsonTextWriter jw)
                {
                    jw.WriteStartObject();
                    jw.Write("type", type);
                    // Data must be non-null; an empty array becomes an empty string, and bytes 1,
                    // 2, 3 become "AQID".
                    jw.Write("data", Convert.ToBase64String(Data));
                    jw.WriteEndObject();
                }
            }
        }
    }
}
