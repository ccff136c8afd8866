/// <summary>
/// Creates one T lazily with its parameterless constructor on the first read of instance, without
/// locking.
/// </summary>
public class Singleton<T> where T : class, new()
{
    protected static T s_instance;

    public static T instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new T();
            }
            return s_instance;
        }
    }
}
