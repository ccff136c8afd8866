/*
 * Outcome of a network command; Undefined is the zero default.
 */
namespace NorleTia.Network
{
    public enum CommandStatus
    {
        Undefined, 
        Ok, 
        Error
    }
}
