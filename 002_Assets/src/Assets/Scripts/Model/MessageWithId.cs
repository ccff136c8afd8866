/*
 * Wraps an id of type T in a property that only the class can set.
 */
namespace Model
{
    public class MessageWithId<T>
    {
        public MessageWithId(T id)
        {
            this.id = id;
        }

        public T id { get; private set; }
    }
}
