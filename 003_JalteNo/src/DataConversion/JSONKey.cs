/*
 * Attribute for one property or field, holding a key name and a substitution flag that defaults to
 * true when omitted.
 */
namespace JalteNo.DataConversion
{
    [AttributeUsage(AttributeTargets.Property |
                AttributeTargets.Field,
                AllowMultiple = false)]
    public class JSONKey : Attribute
    {
        readonly string _jsonKeyName;
        readonly bool _keySubstituion;

        public JSONKey (string JSONKeyName, bool EnableKeySubstitution = true)
        {
            _jsonKeyName = JSONKeyName;
            _keySubstituion = EnableKeySubstitution;
        }
    }
}
