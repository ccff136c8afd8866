/*
 * Wraps one value of type T in a property that only the class can set.
 */
namespace Cmd
{
    public class ValuePayload<T>
    {
        public ValuePayload(T value)
        {
            this.value = value;
        }

        public T value { get; private set; }
    }
}
