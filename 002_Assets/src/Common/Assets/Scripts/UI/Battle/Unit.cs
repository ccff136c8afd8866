/*
 * Fixed snapshot of a unit taken from catalog data. Each constructor copies the prototype's
 * numeric and type stats once into properties with private setters. Because of that, the stored
 * stats don't change if the prototype's values change later. Effects start empty and options start
 * as a new UnitOptions. The constructors differ only in where the id comes from: the prototype, an
 * explicit value, or the choose info.
 */
using JetBrains.Annotations;
using Model;
using Model.Impl.BattleEventArgs;

namespace UI.Battle
{
    /// <summary>
    /// Простой стАтичный вариант модели юнита. От IUnitInfo отличается заменённым id.
    /// </summary>
    public class Unit : IUnit, IUnitCoreParameters
    {
        public Unit([NotNull] IUnitInfo unitInfo)
        {
            if (unitInfo == null) throw new System.ArgumentNullException("unitInfo");
            prototypeUnit = unitInfo;
            // An empty array instead of null lets readers such as cardData.effects.Any(...) get
            // false instead of a null reference.
            effects = new IEffect[0];
            options = new UnitOptions();
            
            id = prototypeUnit.id;
            health = prototypeUnit.health;
            attack = prototypeUnit.attack;
            attackType = prototypeUnit.attackType;
            heal = prototypeUnit.heal;
            healType = prototypeUnit.healType;
            mana = prototypeUnit.mana;
            attackBase = prototypeUnit.attackBase;
            healBase = prototypeUnit.healBase;
            healthMaxDelta = prototypeUnit.healthMaxDelta;
        }

        /// <summary>
        /// Chains to the first constructor, then overwrites only id; every other value stays equal
        /// to the prototype's.
        /// </summary>
        public Unit([NotNull] IUnitInfo unitInfo, int newId)
            :this(unitInfo)
        {
            id = newId; 
        }

        /// <summary>
        /// Here the id comes from chooseInfo and the prototype from chooseInfo.unit; the stats are
        /// copied the same way as in the first constructor.
        /// </summary>
        public Unit([NotNull] UnitChooseInfo chooseInfo)
        {
            if (chooseInfo == null) throw new System.ArgumentNullException("chooseInfo");
            id = chooseInfo.id;
            prototypeUnit = chooseInfo.unit;
            effects = new IEffect[0];
            
            health = prototypeUnit.health;
            attack = prototypeUnit.attack;
            attackType = prototypeUnit.attackType;
            heal = prototypeUnit.heal;
            healType = prototypeUnit.healType;
            mana = prototypeUnit.mana;
            attackBase = prototypeUnit.attackBase;
            healBase = prototypeUnit.healBase;
            healthMaxDelta = prototypeUnit.healthMaxDelta;
            options = new UnitOptions();
        }


        /// <summary>
        /// All setters are private, so values are fixed once a constructor finishes.
        /// </summary>
        public int id { get; private set; }

        public IUnitInfo prototypeUnit { get; private set; }
        
        public int health { get; private set; }
        public int attack { get; private set; }
        public AttackType attackType { get; private set; }
        public int heal { get; private set; }
        public HealType healType { get; private set; }
        public int mana { get; private set; }
        public int attackBase { get; private set; }
        public int healBase { get; private set; }
        public int healthMaxDelta { get; private set; }

        public IEffect[] effects { get; private set; }
        public IUnitOptions options { get; private set; }
    }
}
