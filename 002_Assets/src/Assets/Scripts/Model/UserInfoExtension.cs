/*
 * Stamps a request object with the user id under "_u" and the token under "_t", doing nothing when
 * info is null or the user is not yet created.
 */
using NorleTia;
using JetBrains.Annotations;

namespace Model
{
    public static class UserInfoExtension
    {
        public static void SetupRequestObject([NotNull] this IUserInfo info, IObject userInfo)
        {
            if (info == null || !info.isUserCreated) return;

            userInfo.SetInt64("_u", info.userId);
            userInfo.SetString("_t", info.token);
        }
    }
}
