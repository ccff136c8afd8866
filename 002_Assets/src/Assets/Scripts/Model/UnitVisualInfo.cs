/*
 * Serializable set of a unit's display stats that Unity stores through private SerializeField
 * fields behind public properties. It can be built empty and filled through setters, or copied
 * from any IUnitVisualInfo. When copied, the color demands are cloned one by one through the
 * colorDemands setter.
 */
using System;
using System.Linq;
using NorleTia.JSON;
using JetBrains.Annotations;
using UnityEngine;

namespace Model
{
    [Serializable]
    public sealed class UnitVisualInfo : IUnitVisualInfo
    {
        public UnitVisualInfo ( )
        {
        }

        public UnitVisualInfo ([NotNull] IUnitVisualInfo info)
        {
            this.attack = info.attack;
            this.code = info.code;
            this.health = info.health;
            this.mana = info.mana;
            this.rarity = info.rarity;
            // Goes through the setter, so this instance gets its own UnitColorDemand copies and
            // later edits to info's demands do not reach it.
            this.colorDemands = info.colorDemands;
            this.attackBase = info.attackBase;
            this.healBase = info.healBase;
            this.healthMaxDelta = info.healthMaxDelta;
        }

        /// <summary>
        /// Backed by _graphics, so the serialized field name differs from the property name.
        /// </summary>
        public string code
        {
            get { return this._graphics; }
            set
            {
                this._graphics = value;
            }
        }

        public int rarity
        {
            get { return this._rarity; }
            set
            {
                this._rarity = value;
            }
        }

        public int health
        {
            get { return this._health; }
            set
            {
                this._health = value;
            }
        }

        public HealType healType
        {
            get { return this._healType; }
            set
            {
                this._healType = value;
            }
        }

        public int mana
        {
            get { return this._mana; }
            set
            {
                this._mana = value;
            }
        }

        /// <summary>
        /// Set only by the copy constructor; as auto-properties without SerializeField they are not
        /// part of the Unity-serialized state.
        /// </summary>
        public int attackBase { get; private set; }

        public int healBase { get; private set; }

        public int healthMaxDelta { get; private set; }

        public int attack
        {
            get { return this._attack; }
            set
            {
                this._attack = value;
            }
        }

        public AttackType attackType
        {
            get { return this._attackType; }
            set
            {
                this._attackType = value;
            }
        }

        public int heal
        {
            get { return this._heal; }
            set
            {
                this._heal = value;
            }
        }

        public UnitColorDemand[] colorDemands
        {
            // Returns a new array on each call, but its elements are the stored instances, so
            // editing one changes this object; when the field is null, Cast throws
            // ArgumentNullException.
            get { return this._colorDemands.Cast<UnitColorDemand>().ToArray(); }
            set
            {
                // Clones every element, so the caller's array and demands stay separate; a null
                // array makes Select throw.
                this._colorDemands = value.Select(x => new UnitColorDemand(x)).ToArray();
            }
        }

        #region UnitCoreParameters
        [SerializeField]
        private int _attack;
        
        [SerializeField]
        private UnitColorDemand[] _colorDemands;
        
        [SerializeField]
        private string _graphics;
        
        [SerializeField]
        private int _health;
        
        [SerializeField]
        private int _mana;
        
        [SerializeField]
        private int _rarity;

        [SerializeField]
        private HealType _healType;
        
        [SerializeField]
        private AttackType _attackType;
        
        [SerializeField]
        private int _heal;
        #endregion
    }
}
