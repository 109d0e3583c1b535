/*
 * Declares an empty class that has no members.
 */
namespace BriveVel.Commons
{
    public class EzSocketEnums
    {
    }
}
