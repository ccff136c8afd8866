/*
 * Immutable pair of title and message templates under an id, with a check of whether both
 * templates can be filled from a given context.
 */
using System.Collections.Generic;

namespace NorleTia.BetterNotifications {
    public class NotificationText {

        public NotificationText(int id, StringTemplate title, StringTemplate message) {
            this.id = id;
            this.title = title;
            this.message = message;
        }

        #region Properties

        public int id { get; private set; }
       
        
        public StringTemplate title { get; private set; }
        
        
        public StringTemplate message { get; private set; }
        

        #endregion

        /// <summary>
        /// The message is checked first, and the title is checked only if the message is valid.
        /// </summary>
        public bool CanApply(Dictionary<string, object> context) {
            return message.IsValid(context) && title.IsValid(context);
        }


    }
}
