/*
 * Holds an empty static test method; calling it has no effect.
 */
namespace LanlaNex
{
    public class TelsavelTest
    {
        public static void test()
        {
        }

    }

}
