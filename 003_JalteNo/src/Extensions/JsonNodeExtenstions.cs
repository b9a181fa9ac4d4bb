/*
 * Reads a single primitive value from a JSON object by key and returns a default instead of
 * throwing. GetValueOrNull forwards to GetValue_WithCallBack. That method rejects non-primitive
 * target types, looks up the key, requires the node found to be null or a scalar JSON value, and
 * deserializes it with one shared options instance. A failed lookup or a non-scalar node runs the
 * optional callback and returns the default. A failed deserialization returns the default without
 * running the callback.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace JalteNo.Extensions
{
    public static class JsonNodeExtenstions
    {
        public delegate void CallBack();
        private static JsonSerializerOptions SerializerOptions = new ();

        public static T? GetValueOrNull<T>(this JsonNode? jsonNode, string key) 
        {
            return jsonNode.GetValue_WithCallBack<T?>(key); 
            
        }

        public static T? GetValue_WithCallBack<T>(this JsonNode? jsonNode, string key, T? defaultValue = default, CallBack? callBack = null) 
        {
            // This check runs outside the try, so an unsupported T reaches the caller as an
            // exception rather than yielding the default.
            if (!PassesJSONTypeCheck<T>()) throw new ArgumentException("Type T must be a primitive type.");

            try
            {
                JsonNode? obj = jsonNode?[key];
                // Objects and arrays are rejected here so that they land in the catch, which runs
                // the callback.
                if (!IsPrimitive(obj)) throw new Exception("JsonNode must be primitive type");

                var result = DeserializeTo<T>(obj);
                return result.success? result.result :  defaultValue;
            }
            catch 
            { 
                callBack?.Invoke();
                return defaultValue;
            }
        }

        private static bool PassesJSONTypeCheck<T>()
        {
            Type ObjectType = typeof(T);

            // decimal and DateTime are listed separately because Type.IsPrimitive is false for
            // them.
            if (ObjectType.IsPrimitive  ||
                ObjectType == typeof(DateTime) ||
                ObjectType == typeof(string) ||
                ObjectType == typeof(decimal) )
                return true;
            
            // Handles nullable value types such as int? by checking the wrapped type.
            var underlyingType = Nullable.GetUnderlyingType(ObjectType);

            if (underlyingType != null &&
                (underlyingType.IsPrimitive || underlyingType == typeof(DateTime) || underlyingType == typeof(String) || underlyingType == typeof(decimal))
                )
                return true;

            return false;
        }

        private static bool IsPrimitive(JsonNode? j)
        {
            // A missing key yields a null node, which counts as acceptable here.
            return j == null? true : j.GetValueKind() switch
            {
                JsonValueKind.Null or
                JsonValueKind.True or
                JsonValueKind.False or
                JsonValueKind.Number or
                JsonValueKind.String =>true,
                _ => false
            };
        }

        private static (bool success, T? result) DeserializeTo<T>(JsonNode? j)
        {
            try
            {
                var r = JsonSerializer.Deserialize<T>(j, SerializerOptions);
                return (true, r);
            }
            catch { }
                // The exception is swallowed here, so the caller returns the default without
                // invoking the callback.
                return (false, default(T?));
        }
    }
}
