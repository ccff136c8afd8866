/*
 * Keeps the user id and token in PlayerPrefs under keys that start with Context, and caches both
 * in static fields. Setting Context clears the caches, so the next reads load from the keys of the
 * new context. The setters write to PlayerPrefs straight away, but only Save, Delete and
 * Initialize call PlayerPrefs.Save. Info exposes the same values through Model.IUserInfo.
 */
using UnityEngine;
using System;
using System.Text;

namespace Networking
{
    public static class UserInfo
    {
        /// <summary>
        /// Context is the key prefix: "prod" gives the keys "prod.userId" and "prod.token". A null
        /// Context gives ".userId" and ".token".
        /// </summary>
        public static string Context
        {
            set
            {
                _context = value;
                CleanCachedData();
            }
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// Marks an id that is not cached or not stored. A stored id of -1 looks the same as "not
        /// cached", so it is read from PlayerPrefs again on every access.
        /// </summary>
        public const long BAD_USER_ID = -1;

        // settings
        static string _token;
        static string _context;
        static long _userId = BAD_USER_ID;

        static void CleanCachedData()
        {
            _token = null;
            _userId = BAD_USER_ID;
        }

        static string userIdFieldName
        {
            get { return Context + ".userId"; }
        }

        static string userTokenFieldName
        {
            get { return Context + ".token"; }
        }

        public static bool isUserCreated
        {
            get
            {
                return (token.IsNullOrEmpty() == false);
            }
        }

        /// <summary>
        /// The cached value is used first. Otherwise the stored string is parsed and cached, and a
        /// missing key returns -1 without caching anything. Int64.Parse throws if the stored text
        /// is not a number.
        /// </summary>
        public static long userId
        {
            get
            {
                if (_userId != BAD_USER_ID)
                {
                    return _userId;
                }

                var _userIdString = PlayerPrefs.GetString(userIdFieldName, null);
                if (_userIdString == null)
                {
                    return BAD_USER_ID;
                }

                _userId = Int64.Parse(_userIdString);
                return _userId;
            }

            set
            {
                _userId = value;
                PlayerPrefs.SetString(userIdFieldName, _userId.ToString());
            }
        }

        /// <summary>
        /// A null or empty cache counts as missing, so an empty token is read from PlayerPrefs on
        /// every access. A missing key gives null.
        /// </summary>
        public static string token
        {
            get
            {
                if (_token.IsNullOrEmpty() == false)
                {
                    return _token;
                }

                _token = PlayerPrefs.GetString(userTokenFieldName, null);
                return _token;
            }

            set
            {
                _token = value;
                PlayerPrefs.SetString(userTokenFieldName, _token);
            }
        }


        /// <summary>
        /// Every member forwards to the static properties, so reads and writes through Info and
        /// through UserInfo share the same cache and keys.
        /// </summary>
        public static readonly Model.IUserInfo Info = new UserInfoImpl();

        class UserInfoImpl : Model.IUserInfo
        {
            long Model.IUserInfo.userId
            {
                get
                {
                    return userId;
                }

                set
                {
                    userId = value;
                }
            }

            string Model.IUserInfo.token
            {
                get
                {
                    return token;
                }

                set
                {
                    token = value;
                }
            }

            bool Model.IUserInfo.isUserCreated
            {
                get
                {
                    return isUserCreated;
                }
            }
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Clears both caches and both keys for the current Context only, then writes the change to
        /// disk.
        /// </summary>
        public static void Delete()
        {
            _token = null;
            _userId = BAD_USER_ID;
            PlayerPrefs.DeleteKey(userIdFieldName);
            PlayerPrefs.DeleteKey(userTokenFieldName);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reads the id from "_u" and the token from "_t". A missing id falls back to -1, which is
        /// stored as the string "-1".
        /// </summary>
        public static void Initialize(NorleTia.IObject userInfo)
        {
            userId = userInfo.GetInt64("_u", BAD_USER_ID);
            token = userInfo.GetString("_t", null);
            Save();
        }

        /// <summary>
        /// Sets both values and writes them to disk at once, like the overload above, but takes the
        /// values directly.
        /// </summary>
        public static void Initialize(long id, string userToken)
        {
            userId = id;
            token = userToken;
            Save();
        }
    }
}
