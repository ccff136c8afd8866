/*
 * Represents a chest in a slot, built from an event's parameters. initialize reads the state,
 * slot, tutorial flag and catalog prototype, and runs again on every update, so server data
 * overwrites the locally stored state. The state getter reports Ready once an Active chest is
 * completed, and the completion callback from the event manager's timer stores Ready. OnClick
 * chooses the server request by state: activate, speed up or open.
 */
using System.Linq;
using NorleTia;
using Model.Chest;
using Model.Events;
using JetBrains.Annotations;



namespace Model.Impl.EventSystemEvents
{
    public class ChestBattle : Event, IChestInSlot, IEventWithCompletion
    {
        /// <summary>
        /// A threshold in seconds, compared with the prototype's unlock time.
        /// </summary>
        private const int TUTORIAL_CHEST_UNLOCK_SECONDS = 60;

        [NotNull]
        private readonly IGameModel _model;

        public bool isTutorial { get; private set; }

        private ChestInSlotState _state;
        public ChestInSlotState state
        {
            get
            {
                // An Active chest that is already completed reads as Ready even before OnCompleted
                // stores that state.
                if (_state == ChestInSlotState.Active && this.IsCompleted())
                    return ChestInSlotState.Ready;
                return _state;
            }
            private set
            {
                _state = value;
            }
        }

        public int slotIndex { get; private set; }

        public IChestPrototype chestPrototype { get; private set; }

        public ChestBattle(IEvent evt, [NotNull] IGameModel model) : base(evt)
        {
            _model = model;
            initialize();
        }

        public void OnClick()
        {
            // When the state is Idle and any ChestBattle in the manager reports IsActive, a
            // speed-up is sent for this chest instead of an activation. Active sends a speed-up,
            // and Ready opens the chest. Any other state, including Undefined, logs the state and
            // then throws.
            switch (state)
            {
                case ChestInSlotState.Idle:
                    bool alreadyHaveActive = _model.eventManager.GetEvents<ChestBattle>().Any(x => x.IsActive());
                    if (alreadyHaveActive)
                    {
                        _model.communicator.Send("user.chest.speedUp", new MessageWithId<int>(id));                        
                    }
                    else
                    {
                        _model.communicator.Send("user.chest.activate", new MessageWithId<int>(id));
                        OnActivate();
                    }
                    break;
                default:
                    Log.Trace("State: {0}", state);
                    throw new System.InvalidOperationException("Invalid state.");
                case ChestInSlotState.Active:
                    _model.communicator.Send("user.chest.speedUp", new MessageWithId<int>(id));
                    break;
                case ChestInSlotState.Ready:
                    OpenChest();
                    break;
            }

        }

        private void AskForPermissionInIos()
        {
            if (chestPrototype.unlockSeconds < TUTORIAL_CHEST_UNLOCK_SECONDS)
                return;
        }

        void OnActivate()
        {
            AskForPermissionInIos();
        }

        #region IEventWithCompletion
        /// <summary>
        /// Only an Active chest is promoted to Ready. Every other state is left unchanged.
        /// </summary>
        void IEventWithCompletion.OnCompleted()
        {
            if (state == ChestInSlotState.Active)
            {
                state = ChestInSlotState.Ready;
            }
        }

        #endregion
        protected override void OnUpdate()
        {
            base.OnUpdate();
            // The base update runs first, and then the fields are read again from parameters so
            // that they follow the updated data.
            initialize();
        }

        protected void initialize()
        {
            var parameter = parameters;
            // A missing state gives Undefined, which makes OnClick throw.
            state = parameter.GetEnum("state", ChestInSlotState.Undefined);
            slotIndex = parameter.GetInt("slot", 0);
            isTutorial = parameter.GetBoolean("isTutorial", false);
            var chestId = parameter.GetInt("chestId", 0);
            // First throws InvalidOperationException when no prototype has this chestId, so an
            // unknown chest makes construction or update fail.
            chestPrototype = _model.catalog.chestPrototypes.First(x => x.id == chestId);
        }

        private void OpenChest()
        {
            var communicator = _model.communicator;

            // Only sends the request. No local state is changed here.
            communicator.Send("user.chest.open", new MessageWithId<int>(id));
        }
    }
}
