/*
 * Shows one chosen value of the player's profile in a label and keeps it current. Start is a
 * coroutine that waits for the model provider, then for the profile controller to be ready and to
 * hold a profile. It then stores the profile and catalog, subscribes to profile updates and
 * renders once. GetValue turns ValueKind into text: numbers use IntToStringFormat, the name is
 * shown as-is, and the arena name is looked up in the catalog. OnDestroy unsubscribes; if the
 * object is destroyed before Start finishes, no subscription exists.
 */
using System;
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using Model;
using Model.Profile;

namespace Main.UI.UserProfile
{
    public class UserProfileValueView : UnityEngine.MonoBehaviour
    {
        private IUserProfile _profile;
        private ICatalog _catalog;
        /// <summary>
        /// Standard .NET numeric format string; N0 adds group separators and no decimals, e.g.
        /// 12345 shows as 12,345 in an English culture.
        /// </summary>
        public string IntToStringFormat = "N0";
        public UILabel Label;

        public UserProfileValue ValueKind;

        public Components.GameModelProvider ModelProvider;

        private static string GetValue(IUserProfile profile, ICatalog catalog, UserProfileValue kind, string intToStringFormat)
        {
            switch (kind)
            {
                case UserProfileValue.None:
                    return string.Empty;
                case UserProfileValue.UserId:
                    return profile.id.ToString(intToStringFormat);
                case UserProfileValue.Name:
                    return profile.name;
                case UserProfileValue.Exp:
                    // This kind is hidden in the inspector and only yields fixed placeholder text.
                    return "EXP Obsolete";
                case UserProfileValue.Level:
                    return profile.level.ToString(intToStringFormat);
                case UserProfileValue.MoneySoft:
                    return profile.moneySoft.ToString(intToStringFormat);
                case UserProfileValue.MoneyHard:
                    return profile.moneyHard.ToString(intToStringFormat);
                case UserProfileValue.SplitId:
                    return profile.splitId.ToString(intToStringFormat);
                case UserProfileValue.ArenaId:
                    return profile.arenaId.ToString(intToStringFormat);
                case UserProfileValue.ArenaName:
                    // First throws if the catalog has no arena with the profile's arena id.
                    return catalog.arenas.First(x => x.id == profile.arenaId).title;
                case UserProfileValue.Cups:
                    return profile.cups.ToString(intToStringFormat);
                default:
                    throw new ArgumentOutOfRangeException("kind", kind, null);
            }
        }

        [UsedImplicitly]
        private IEnumerator Start()
        {
            yield return ModelProvider.WaitForInitialization();
            var gameModel = ModelProvider.GetModel();
            var pc = gameModel.profileController;
            // Polls once per frame, and the label keeps its old text until both conditions hold.
            while (!pc.isReady)
                yield return null;
            while (pc.profile == null)
                yield return null;

            _catalog = gameModel.catalog;
            _profile = pc.profile;
            _profile.OnUserProfileUpdate += UpdateView;
            UpdateView(_profile);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (_profile != null)
                _profile.OnUserProfileUpdate -= UpdateView;
            _profile = null;
        }

        private void UpdateView(IUserProfile profile)
        {
            Label.text = GetValue(profile, _catalog, ValueKind, IntToStringFormat);
        }

        public enum UserProfileValue
        {
            None = 0,
            UserId,
            Name,
            Level,
            /// <summary>
            /// Members after None take consecutive values, so Exp's position here fixes the numbers
            /// of every member after it, and those numbers are what serialized fields store.
            /// </summary>
            [UnityEngine.HideInInspector, Obsolete]
            Exp,
            MoneySoft,
            MoneyHard,
            SplitId,
            ArenaId,
            ArenaName,
            Cups
        }
    }
}
