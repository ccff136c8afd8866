/*
 * Builds a unit card definition from a server object. The constructor reads each stat, price,
 * flag, board rule, ability, color demand and hint code once, and the class serves that data
 * through three interfaces, for general info, visuals and core parameters. Optional fields get
 * defaults in place, and abilities keep their raw objects for fields not copied here.
 */
using M3;
using NorleTia;

namespace Model.Impl.Catalog
{
    public class UnitInfo : IUnitInfo, IUnitVisualInfo, IUnitCoreParameters
    {
        public UnitInfo(IObject obj)
        {
            id = obj.GetInt("id");
            code = obj.GetString("code");
            title = obj.GetString("title");
            // Description falls back to an empty string; isDustable, isVisible and isVeteran fall
            // back to false.
            description = obj.GetString("description", string.Empty);
            factionId = obj.GetInt("idFaction");
            arenaId = obj.GetInt("idArena");
            rarity = obj.GetInt("rarity");
            health = obj.GetInt("health");
            mana = obj.GetInt("mana");
            isDustable = obj.GetBoolean("isDustable", false);
            sellPrice = obj.GetInt("sellPrice");
            buyPrice = obj.GetInt("buyPrice");

            isVisible = obj.GetBoolean("isVisible", false);
            isVeteran = obj.GetBoolean("isVeteran", false);

            // The enum fields pass their None members as defaults.
            type = obj.GetEnum("type", UnitType.None);
            boardMove = obj.GetEnum("boardMove", UnitBoardMove.None);
            boardAdd = obj.GetEnum("boardAdd", UnitBoardPlace.None);

            // Abilities are parsed into the nested UnitAbility type and color demands through
            // UnitColorDemand.Parse; hint codes from "hintsList" land in messageCodes.
            abilities = obj.GetArray("abilities").ParseAsArray(o => new UnitAbility(o));
            colorDemands = obj.GetArray("colors").ParseAsArray(UnitColorDemand.Parse);
            messageCodes = obj.GetStringArray("hintsList");

            attack = obj.GetInt("attack");
            attackType = obj.GetEnum("attackType", AttackType.None);

            heal = obj.GetInt("heal");
            healType = obj.GetEnum("healType", HealType.None);
            // These defaults read heal and attack, so both must be assigned first: with heal 5 and
            // no "healBase" key, healBase is 5.
            healBase = obj.GetInt("healBase", heal);
            attackBase = obj.GetInt("attackBase", attack);
            healthMaxDelta = obj.GetInt("healthMaxDelta", 0);
        }


        #region IUnitInfo

        public bool isVisible { get; private set; }

        public bool isVeteran { get; private set; }
        
        public bool isDustable { get; private set; }
        public int sellPrice { get; private set; }
        public int buyPrice{ get; private set; }

        public int id { get; private set; }
        public string code { get; private set; }

        public UnitType type { get; private set; }

        public int factionId { get; private set; }
        public int arenaId { get; private set; }

        public string title { get; private set; }
        public string description { get; private set; }

        public int rarity { get; private set; }

        public int health { get; private set; }
        public HealType healType { get; private set; }
        public int mana { get; private set; }

        //PVE Mode
        public int attackBase { get; private set; }
        public int healBase { get; private set; }
        public int healthMaxDelta { get; private set; }

        public int attack { get; private set; }
        public AttackType attackType { get; private set; }
        public int heal { get; private set; }

        public UnitBoardMove boardMove { get; private set; }
        public UnitBoardPlace boardAdd { get; private set; }

        public IUnitAbility[] abilities { get; private set; }

        public string[] messageCodes { get; private set; }

        public UnitColorDemand[] colorDemands { get; private set; }

        #endregion
        /// <summary>
        /// Keeps one ability's type, title and code plus the object it came from in rawObject, so
        /// callers can read ability-specific fields.
        /// </summary>
        class UnitAbility : IUnitAbility
        {
            public UnitAbility(IObject obj)
            {
                type = obj.GetEnum("type", AbilityType.None);
                title = obj.GetString("title");
                code = obj.GetString("code");
                this.rawObject = obj;
            }

            public AbilityType type { get; private set; }
            public string title { get; private set; }
            public string code { get; private set; }

            public IObject rawObject { get; private set; }
        }
    }
}
