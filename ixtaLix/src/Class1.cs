/*
 * Declares an empty public class with no members in the ixtaLix namespace.
 */
namespace ixtaLix
{
    public class Class1
    {
    }
}
