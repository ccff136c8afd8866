/*
 * A slot chest whose readiness comes from timing alone. State, slot and catalog prototype are
 * parsed from parameters at construction and after every update. The state getter reports Ready
 * once an Active chest's start and remaining times have both run out. A click acts only in the
 * Ready state and sends "user.chest.open". isTutorial is always false, and an unknown chest id is
 * logged and then throws.
 */
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using Model.Chest;
using Model.Events;

namespace Model.Impl.EventSystemEvents
{
    public class ChestHourly : Event, IChestInSlot
    {
        [NotNull]
        private readonly IGameModel _model;

        public int slotIndex { get; private set; }
        public bool isTutorial { get { return false; } }
        private ChestInSlotState _state;
        public ChestInSlotState state
        {
            get
            {
                // This is worked out on every read rather than stored. With startThrough at zero
                // and remaining at -2 s, the chest reads Ready, while 5 s remaining keeps it
                // Active.
                if (_state == ChestInSlotState.Active && startThrough <= System.TimeSpan.Zero &&
                    remaining <= System.TimeSpan.Zero)
                {
                    return ChestInSlotState.Ready;
                }
                return _state;
            }
            private set
            {
                _state = value;
            }
        }
        public IChestPrototype chestPrototype { get; private set; }


        public ChestHourly(IEvent evt, [NotNull] IGameModel model) : base(evt)
        {
            _model = model;
            initialize();
        }

        /// <summary>
        /// Clicks in any other state are ignored without an error.
        /// </summary>
        public void OnClick()
        {
            if (state == ChestInSlotState.Ready)
            {
                OpenChest();
            }

        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            initialize();
        }

        private void initialize()
        {
            var parameter = parameters;
            state = parameter.GetEnum("state", ChestInSlotState.Undefined);
            slotIndex = parameter.GetInt("slot", 0);
            var chestId = parameter.GetInt("chestId", 0);

            // A missing prototype is logged with its id before the exception is thrown.
            chestPrototype = _model.catalog.chestPrototypes.FirstOrDefault(x => x.id == chestId);
            if (chestPrototype != null)
            {
                return;
            }
            Log.Trace("Chest id: {0}", chestId);
            throw new System.InvalidOperationException("Chest not found in catalog");
        }

        private void OpenChest()
        {
            var communicator = _model.communicator;

            communicator.Send("user.chest.open", new MessageWithId<int>(id));
        }
    }
}
