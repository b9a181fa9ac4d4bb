/*
 * Extension method that tests whether one bit of an int is set.
 */
namespace JalteNo.Extensions
{
    public static class IntegerExtensions
    {
        public static bool IsBitSet(this int value, int bitPosition)
        {
            // Example: value 5, position 2 gives 5 & 4 = 4, so true.
            return (value & (1 << bitPosition)) != 0;
        }
    }
}
