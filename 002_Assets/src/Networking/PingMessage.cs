/*
 * Holds a ping's text, which only the constructor sets.
 */
namespace Networking
{
    public class PingMessage
    {
        public PingMessage(string message)
        {
            this.message = message;
        }

        public string message { get; private set; }
    }
}
