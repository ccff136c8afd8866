/*
 * Wraps one value of type T in a data property that only the class can set.
 */
namespace Model
{
    public class Message<T>
    {
        public Message(T data)
        {
            this.data = data;
        }

        public T data { get; private set; }
    }
}
