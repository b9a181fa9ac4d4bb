/*
 * Declares an empty internal class with no members.
 */
namespace ObveDex.Extension
{
    class Class1
    {
    }
}
