/*
 * A user's numeric id and settable token, plus a read-only created flag.
 */
namespace Model
{
    public interface IUserInfo
    {
        long userId { get; set; }

        string token { get; set; }

        bool isUserCreated { get; }
    }
}
