/*
 * Keeps the client's PVE state in step with the server. Requests go out through the communicator,
 * and the replies come back as "client.user.pve.status" notifications, each of which replaces the
 * whole state and raises OnStateChanged. After each status update a delayed Update is scheduled
 * for when the opponent change price resets, so a fresh status is requested then. ChangeOpponent
 * clears the state until the server answers. SetCurrentOpponent changes only the local selection.
 */
using System;
using System.Linq;
using NorleTia.JSON;
using JetBrains.Annotations;

namespace Model.Impl.PVE
{
    public class PVESystem : IPVESystem
    {
        private readonly Communicator _communicator;
        private readonly Networking.JsonRpcNotificationsHandler _handler = new Networking.JsonRpcNotificationsHandler();

        private PVEState _state;

        public PVESystem([NotNull] Communicator communicator)
        {
            if (communicator == null) throw new ArgumentNullException("communicator");

            _communicator = communicator;
            _communicator.Subscribe(_handler);

            _handler.On("client.user.pve.status", OnStatusUpdate);
        }

        public bool isReady
        {
            // False before the first status notification, and again from ChangeOpponent until the
            // next one.
            get { return state != null; }
        }

        public IPVEState state
        {
            get { return _state; }
        }

        public void Update()
        {
            // Fire-and-forget; the result arrives later through OnStatusUpdate.
            _communicator.Send("user.pve.status");
        }

        public void ChangeOpponent(IPVEOpponent opponent)
        {
            if (opponent == null) throw new ArgumentNullException("opponent");
            if (state == null)
                throw new InvalidOperationException("State unknown");

            if (state.opponents.All(x => x.id != opponent.id))
                throw new InvalidOperationException("Wrong oponent selection, do you use latest status?");

            // Dropping the state makes isReady false, so callers wait for the status the server
            // sends after the change instead of using the old opponent list.
            _state = null;
            _communicator.Send("user.pve.changeOpponent", new { id = opponent.id });
        }

        public void SetCurrentOpponent(IPVEOpponent opponent)
        {
            if (opponent == null) throw new ArgumentNullException("opponent");
            if (opponent.isDefeated)
                throw new ArgumentException("Cannot set defeated opponent as current", "opponent");
            if (_state == null)
                throw new InvalidOperationException("State unknown");

            // A reference check comes first, so selecting the same instance again raises no event;
            // any other instance with a matching id goes on to the id check.
            if (_state.currentOpponent == opponent)
                return;

            if (_state.opponents.All(x => x.id != opponent.id))
                throw new InvalidOperationException("Wrong oponent selection, do you use latest status?");

            // Only the local snapshot changes and nothing is sent to the server; the next status
            // notification builds a new PVEState and may pick a different current opponent.
            _state.currentOpponent = opponent;

            if (OnStateChanged != null)
                OnStateChanged(this);
        }

        public event Action<IPVESystem> OnStateChanged;

        private void OnStatusUpdate(NorleTia.ObjectOrArray obj)
        {
            _state = new PVEState(obj.valueAsObject);
           
            if (OnStateChanged != null)
                OnStateChanged(this);

            // Runs after the event, so handlers see the new state before the refresh timer is
            // reset.
            SetupUpdateTimer(state);
        }

        private void SetupUpdateTimer(IPVEState pveState)
        {
            // Removes the Update scheduled for an earlier state before scheduling one for this
            // state; when no reset is pending, nothing is scheduled.
            Timer.instance.Remove(Update);
            if (pveState.secondsRemainingToOpponentChangeCostReset > 0)
                Timer.instance.AddDelayCall(Update, pveState.secondsRemainingToOpponentChangeCostReset);
        }
    }
}
