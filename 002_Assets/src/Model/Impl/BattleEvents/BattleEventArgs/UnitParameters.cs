/*
 * Holds a unit's core combat stats and keeps its prototype unit info privately. It can be built
 * three ways: from a payload with the prototype looked up in the catalog by "idDictionary", from a
 * payload with the prototype already supplied, or by copying every stat from a unit info. In all
 * three, mana comes from the prototype and not from the payload. All stat properties have public
 * setters, so holders can change the stats after construction.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public sealed class UnitParameters : IUnitCoreParameters
    {
        public UnitParameters([NotNull] IObject obj, [NotNull] ICatalog catalog)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (catalog == null)
                throw new ArgumentNullException("catalog");

            health = obj.GetInt("health");
            attack = obj.GetInt("attack");
            // attackType and healType fall back to None when absent, while the numeric stats use
            // GetInt without an explicit default.
            attackType = obj.GetEnum<AttackType>("attackType", AttackType.None);
            heal = obj.GetInt("heal");
            healType = obj.GetEnum<HealType>("healType", HealType.None);
            // The prototype is resolved through the catalog first, because mana is then taken from
            // the resolved unit.
            prototypeUnit = catalog.GetUnitById(obj.GetInt("idDictionary"));
            mana = prototypeUnit.mana;
            attackBase = obj.GetInt("attackBase");
            healBase = obj.GetInt("healBase");
            healthMaxDelta = obj.GetInt("healthMaxDelta");
        }

        /// <summary>
        /// Uses the same field mapping as the catalog constructor, but takes the prototype from the
        /// caller; a change to one mapping should be mirrored in the other.
        /// </summary>
        public UnitParameters([NotNull] IObject obj, [NotNull] IUnitInfo prototypeUnitInfo)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (prototypeUnitInfo == null)
                throw new ArgumentNullException("prototypeUnitInfo");

            health = obj.GetInt("health");
            attack = obj.GetInt("attack");
            attackType = obj.GetEnum<AttackType>("attackType", AttackType.None);
            heal = obj.GetInt("heal");
            healType = obj.GetEnum<HealType>("healType", HealType.None);
            prototypeUnit = prototypeUnitInfo;
            mana = prototypeUnit.mana;
            attackBase = obj.GetInt("attackBase");
            healBase = obj.GetInt("healBase");
            healthMaxDelta = obj.GetInt("healthMaxDelta");
        }

        /// <summary>
        /// Copies every stat, including the base values and healthMaxDelta, from unitInfo, which
        /// also becomes the prototype.
        /// </summary>
        public UnitParameters([NotNull] IUnitInfo unitInfo)
        {
            if (unitInfo == null)
                throw new ArgumentNullException("unitInfo");

            // copy from unitInfo
            health = unitInfo.health;
            attack = unitInfo.attack;
            attackType = unitInfo.attackType;
            heal = unitInfo.heal;
            healType = unitInfo.healType;
            prototypeUnit = unitInfo;
            mana = unitInfo.mana;
            attackBase = unitInfo.attackBase;
            healBase = unitInfo.healBase;
            healthMaxDelta = unitInfo.healthMaxDelta;
        }

        /// <summary>
        /// Set only in the constructors, where it supplies mana; it is not exposed through
        /// IUnitCoreParameters.
        /// </summary>
        [NotNull]
        private IUnitInfo prototypeUnit
        {
            get;
            set;
        }

        #region IUnitCoreParameters implementation
        
        public int health { get; set; }

        public int attack { get; set; }

        public AttackType attackType { get; set; }

        public int heal { get; set; }

        public HealType healType { get; set; }

        public int mana { get; set; }

        public int attackBase { get; set; }

        public int healBase { get; set; }

        public int healthMaxDelta { get; set; }

        #endregion
    }
}
