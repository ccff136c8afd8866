/*
 * Holds one PVE opponent's id, avatar and defeated flag, built either from direct values or from a
 * server object, and rejects any opponent whose avatar is empty or whose id is missing.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.PVE
{
    public class PVEOpponent : IPVEOpponent
    {
        public PVEOpponent(long id, [NotNull] string avatar, bool isDefeated)
        {
            if (String.IsNullOrEmpty(avatar))
                throw new ArgumentException("Value cannot be null or empty.", "avatar");
            this.id = id;
            this.avatar = avatar;
            this.isDefeated = isDefeated;
        }

        public PVEOpponent([NotNull] IObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");

            // The default -1 serves as the "not set" marker checked below, so an opponent whose
            // actual id is -1 is rejected too.
            id = obj.GetInt64("id", -1);
            avatar = obj.GetString("avatar");
            isDefeated = obj.GetBoolean("defeated");

            if (String.IsNullOrEmpty(avatar))
                throw new ArgumentException("Value 'avatar' cannot be null or empty.", "obj");
            if (id == -1)
                throw new ArgumentException("Value 'id' not set.", "obj");
        }


        public long id { get; private set; }
        public string avatar { get; private set; }
        public bool isDefeated { get; private set; }
    }
}
