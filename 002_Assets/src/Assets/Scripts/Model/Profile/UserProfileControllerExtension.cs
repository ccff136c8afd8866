/*
 * Reads the profile's dust for one faction, passing 0 as the fallback for a faction missing from
 * the dustsByFaction dictionary.
 */
using NorleTia;

namespace Model.Profile
{
    public static class UserProfileControllerExtension
    {
        public static long GetDustAmountForFaction(this IUserProfileController upc, int factionId)
        {
            System.Collections.Generic.Dictionary<int, long> glossaries = upc.profile.dustsByFaction;
            long result = glossaries.GetValue(factionId, 0L);

            return result;
        }
    }
}
