/*
 * One entry of the user's units, read from an object: the catalog unit for its idUnit, a quantity
 * and an isNew flag that ResetNewFlag clears locally.
 */
using System;
using JetBrains.Annotations;
using Model;
using NorleTia;

namespace User
{
    public class UserUnitItemInfo : IUserUnitItemInfo
    {
        public UserUnitItemInfo([NotNull] IObject obj, [NotNull] ICatalog catalog)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (catalog == null)
                throw new ArgumentNullException("catalog");

            // Looked up once here, not on each read of unit.
            unit = catalog.GetUnitById(obj.GetInt("idUnit"));
            quantity = obj.GetInt("quantity");
            isNew = obj.GetBoolean("isNew", false);
        }

        public IUnitInfo unit { get; private set; }
        public int quantity { get; private set; }
        public bool isNew { get; private set; }

        public void ResetNewFlag()
        {
            isNew = false;
        }
    }
}
