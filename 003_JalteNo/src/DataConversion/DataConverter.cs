/*
 * Declares an empty class with no members or behavior yet.
 */
namespace JalteNo.DataConversion
{
    public class DataConverter
    {
    }
}
