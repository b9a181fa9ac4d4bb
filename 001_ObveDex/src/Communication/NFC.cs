/*
 * Defines NFC replies: NFC_DATA serializes a scanned Plugin.NFC tag, and NFC_START and NFC_STOP
 * carry only their type. NFCDATA keeps the tag until InteralToJson writes it under the NFC key as
 * tag properties plus a records array. With no tag, NFC is null.
 */
using Newtonsoft.Json;
using Plugin.NFC;
using LanlaNex.Extensions;


namespace ObveDex.Communication
{
    public class NFC
    {
        public NFC()
        {

        }

        public class NFCDATA : BaseResponse
        {
            public const string type = "NFC_DATA";
            /// <summary>
            /// May be null, and is then written as an NFC value of null rather than omitted.
            /// </summary>
            public ITagInfo tagInfo;


            public NFCDATA(ITagInfo tagInfo) : base(type)
            {
                this.tagInfo = tagInfo;
            }

            protected override void InteralToJson(JsonTextWriter jw)
            {
                try
                {


                    jw.WritePropertyName("NFC");

                    // The object opened here is closed at the end of this branch, after the
                    // records array. The else branch writes null so the NFC key always gets a
                    // value.
                    if (this.tagInfo != null)
                    {
                        jw.WriteStartObject();
                        jw.Write("capacity", this.tagInfo.Capacity);
                        jw.Write("serialNumber", this.tagInfo.SerialNumber);
                        jw.Write("identifier", this.tagInfo.Identifier);
                        jw.Write("isEmpty", this.tagInfo.IsEmpty);
                        jw.Write("isSupported", this.tagInfo.IsSupported);
                        jw.Write("isWritable", this.tagInfo.IsWritable);

                        // The records key and its array are written even when the tag has no
                        // records. When Records is null the result is an empty array, so a reader
                        // can iterate without checking for null.
                        jw.WritePropertyName("records");
                        jw.WriteStartArray();
                        if (this.tagInfo.Records != null)
                        {
                            // Each record becomes one object with the same eight keys, in the
                            // order the tag lists them.
                            foreach (var record in this.tagInfo.Records)
                            {
                                jw.WriteStartObject();
                                jw.Write("payload", record.Payload);
                                jw.Write("message", record.Message);
                                jw.Write("uri", record.Uri);
                                jw.Write("externalDomain", record.ExternalDomain);
                                jw.Write("externalType", record.ExternalType);
                                jw.Write("languageCode", record.LanguageCode);
                                jw.Write("mimeType", record.MimeType);
                                jw.Write("typeFormat", record.TypeFormat);
                                jw.WriteEndObject();
                            }
                        }
                        // Closes the records array before the tag object. Reversing these two
                        // closing calls would leave the JSON unbalanced.
                        jw.WriteEndArray();

                        jw.WriteEndObject();
                    }
                    else
                    {
                        jw.WriteNull();
                    }
                }
                catch
                {
                    // BaseResponse.ToJson turns the failure into an error reply.
                    throw;
                }
            }

        }


        public class StartNFC : BaseResponse
        {
            public const string type = "NFC_START";
            public StartNFC() : base(StartNFC.type) { }

            protected override void InteralToJson(JsonTextWriter jw)
            {
            }
        }

        
        public class StopNFC : BaseResponse
        {
            public const string type = "NFC_STOP";
            public StopNFC() : base(StopNFC.type) { }

            protected override void InteralToJson(JsonTextWriter jw)
            {
            }
        }
    }
}
