/*
 * Tracks the player's current journey step and reports its completion to the server. Setup
 * connects it to the game model. On every profile update, the current step is recomputed from the
 * profile's journeyStepId. When a battle starts during a step whose completion type is Battle, the
 * battle's finish event is hooked, so the step completes automatically. Completion is only sent to
 * the server; currentStep moves on when a later profile update brings a new step id.
 */
using JetBrains.Annotations;
using Networking;
using NorleTia;
using NorleTia.JSON;
using Model.Journey;
using Model.Profile;
using System;

namespace Model.Impl.Journey
{
    public class JourneyController: IJourneyController
    {
        private IGameModel _model;
        private IUserProfile _profile;
        private ICommunicator _communicator;
        private IJourneyCollection _journeyCollection;

        public IJourneyStep currentStep { get; private set; }

        public JourneyController()
        {
        }

        /// <summary>
        /// Must run before any other member, since every field is assigned here. The two direct
        /// calls at the end sync with a profile and a battle that may already exist.
        /// </summary>
        public void Setup(IGameModel model)
        {
            _model = model;
            _communicator = _model.communicator;
            _profile = _model.profileController.profile;

            _journeyCollection = _model.catalog.journeyCollection;

            _model.OnBattleStarted += OnBattleStartedHandler;
            _profile.OnUserProfileUpdate += UpdateCurrentStep;
            UpdateCurrentStep(_profile);
            OnBattleStartedHandler();
        }

        public void CompleteCurrentStep(int? eventId = null)
        {
            if (currentStep == null)
            {
                throw new System.InvalidOperationException("Trying to complete nonexistent journey step");
            }

            IObject data = new JsonObject();
            data.SetInt64("stepId", currentStep.id);
            if (eventId != null)
            {
                data.SetInt64("eventId", eventId.Value);
            }

            _communicator.Send("user.journey.stepFinish", data);
        }

        private void OnBattleStartedHandler()
        {
            if (_profile.journeyStepId > 0 && currentStep != null && currentStep.completionType == JourneyActionCompletionType.Battle)
            {
                if (_model.activeBattleRequest != null && _model.activeBattleRequest.activeBattleInfo != null)
                {
                    _model.activeBattleRequest.context.events.OnBattleFinish += OnBattleComplete;
                }
            }
        }

        /// <summary>
        /// Unsubscribes so the handler does not stay attached to this battle's events, then
        /// completes the step whatever the battle's outcome.
        /// </summary>
        private void OnBattleComplete(IBattleFinish battleFinish)
        {
            if (_model.activeBattleRequest != null)
            {
                _model.activeBattleRequest.context.events.OnBattleFinish -= OnBattleComplete;
            }
            CompleteCurrentStep();
        }

        private void UpdateCurrentStep(IUserProfile userProfile)
        {
            var journeyStepId = userProfile.journeyStepId;
            // Zero or a negative id means there is no active step.
            currentStep = journeyStepId > 0 ? _journeyCollection.GetJourneyStep(journeyStepId) : null;
        }
    }
}
