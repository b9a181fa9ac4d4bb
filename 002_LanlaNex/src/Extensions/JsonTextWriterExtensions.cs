using Newtonsoft.Json;

namespace LanlaNex.Extensions
{
    public static class JsonTextWriterExtensions
    {

        /// <summary>
        /// Extension method that handles writing the name and value. If value is null it
        /// writes a null value.
        /// </summary>
        /// <param name="tw">JsonTextWriter</param>
        /// <param name="name">Name of Property</param>
        /// <param name="value">Value of Property</param>
        public static void WritePropertyNameAndValue(this JsonTextWriter tw, string name, object? value)
        {
            tw.WritePropertyName(name);
            if (value != null)
            {
                // A primitive is written as a single value; an object is written as a nested JSON
                // object, its own Newtonsoft attributes naming the keys.
                Newtonsoft.Json.Linq.JToken.FromObject(value).WriteTo(tw);
            }
            else
            {
                tw.WriteNull();
            }
        }

        /// <summary>
        /// Same behavior as WritePropertyNameAndValue, under a shorter name.
        /// </summary>
        public static void Write(this JsonTextWriter tw, string name, object? value)
        {
            tw.WritePropertyNameAndValue(name, value);
        }

    }
}
