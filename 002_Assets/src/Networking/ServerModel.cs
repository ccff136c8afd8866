/*
 * Declares an empty sealed class with no members.
 */
namespace Networking
{
    public sealed class ServerModel
    {
    }
}
