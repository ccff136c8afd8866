/*
 * String constants for analytics parameter keys, grouped by the event they go with, and used as
 * keys in a parcel's maps.
 */
namespace NorleTia.Analytics
{
    /// <summary>
    /// Имена параметров.
    /// </summary>
    public static class ParameterNames
    {
        // параметры события "unlock_achievement"
        public const string ACHIEVEMENT_ID = "achievement_id";
        
        // параметры события "ecommerce_purchase"
        public const string CURRENCY = "currency";
        /// <summary>
        /// These keys name the parcel entries attached to a purchase; a key spelled differently
        /// here would appear as a separate parameter.
        /// </summary>
        public const string ITEM_CATEGORY = "item_category";
        public const string ITEM_ID = "item_id";
        public const string ITEM_NAME = "item_name";
        public const string LOCATION = "location";
        public const string PRICE = "price";
        public const string QUANTITY = "quantity";
        public const string TRANSACTION_ID = "transaction_id";
        public const string VALUE = "value";
        public const string VIRTUAL_CURRENCY_NAME = "virtual_currency_name";
        
        // параметры события "post_score"
        public const string GROUP_ID = "group_id";
        /// <summary>
        /// level and score join group_id under the post score event; like every constant here, they
        /// are copied into callers at compile time.
        /// </summary>
        public const string LEVEL = "level";
        public const string SCORE = "score";
        
        // Дополнительно для экранов.
        public const string SCENE_NAME = "scene_name";
        
        // Загружаемые параметры
        public const string USER_ID = "user_id";
    }
}
