/*
 * Defines a window kind with a name id and fixed priority. It overrides no equality, so WinManager
 * keys compare by reference.
 */
namespace NorleTia.WinSystem
{
    public class WindowType
    {
        public WindowType(string nameId, int priority)
        {
            this.nameId = nameId;
            this.priority = priority;
        }

        public string nameId { get; private set; }
        public int priority { get; private set; }
    }
}
