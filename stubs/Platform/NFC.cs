// Stand-in for Plugin.NFC (not served for plain net10.0). Called members only. Keeps the device's
// NFC state (supported, on/off, listening) and reads a tag that the host brings near the phone
// as one text record.
using Android.OS;

namespace Plugin.NFC
{
    public enum NFCNdefTypeFormat
    {
        Empty = 0,
        WellKnown = 1
    }

    public class NFCNdefRecord
    {
        public NFCNdefTypeFormat TypeFormat { get; set; }
        public string? MimeType { get; set; }
        public string? ExternalDomain { get; set; }
        public string? ExternalType { get; set; }
        public byte[]? Payload { get; set; }
        public string? Uri { get; set; }
        public string? Message { get; set; }
        public string? LanguageCode { get; set; }
    }

    public interface ITagInfo
    {
        byte[] Identifier { get; }
        string SerialNumber { get; }
        bool IsWritable { get; }
        bool IsSupported { get; }
        int Capacity { get; }
        NFCNdefRecord[]? Records { get; }
        bool IsEmpty { get; }
    }

    public delegate void NdefMessageReceivedEventHandler(ITagInfo tagInfo);

    public interface INFC
    {
        bool IsEnabled { get; }
        void StartListening();
        void StopListening();
        event NdefMessageReceivedEventHandler OnMessageReceived;
    }

    public static class CrossNFC
    {
        public static bool IsSupported { get; set; } = true;

        public static INFC Current => Device;

        /// <summary>Host side of the phone's NFC reader.</summary>
        public static NfcReader Device { get; } = new();

        public static void Init(Android.App.Activity activity) { }

        public class NfcReader : INFC
        {
            bool _listening;

            /// <summary>Host: NFC switched on or off in the settings.</summary>
            public bool IsEnabled { get; set; } = true;

            public event NdefMessageReceivedEventHandler? OnMessageReceived;

            public void StartListening()
            {
                _listening = true;
                DeviceLog.Write("nfc listening");
            }

            public void StopListening()
            {
                _listening = false;
                DeviceLog.Write("nfc stopped");
            }

            /// <summary>Host: a tag with one text record is held to the phone; read only while listening and on.</summary>
            public void TagInRange(string serialNumber, string text)
            {
                if (!_listening || !IsEnabled) return;
                var payload = System.Text.Encoding.UTF8.GetBytes(text);
                OnMessageReceived?.Invoke(new Tag(serialNumber, new[]
                {
                    new NFCNdefRecord { TypeFormat = NFCNdefTypeFormat.WellKnown, MimeType = "text/plain", Payload = payload, Message = text, LanguageCode = "en" }
                }));
            }

            record Tag(string SerialNumber, NFCNdefRecord[] Records) : ITagInfo
            {
                public byte[] Identifier => System.Text.Encoding.ASCII.GetBytes(SerialNumber);
                public bool IsWritable => true;
                public bool IsSupported => true;
                public int Capacity => 144;
                public bool IsEmpty => Records.Length == 0;
            }
        }
    }
}
