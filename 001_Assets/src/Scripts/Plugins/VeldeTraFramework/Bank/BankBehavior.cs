/*
 * Runs store billing as a serial queue of bank commands, with one command running at a time. A
 * finishing command may hand over a follow-up that runs at once; otherwise the next queued command
 * starts. Commands report back through the context built by CreateContext, which calls
 * OnCommandFinished and updates state through the IBankState members. Outside purchases, a
 * one-shot listener catches purchases the billing layer completes on its own and queues a server
 * confirmation for them. Startup and billing resets both queue an init command, and inventory
 * requests made before purchases are available are kept and replayed later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia.Bank.Commands;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.Bank
{
    public sealed class BankBehavior : MonoBehaviour, IBankState, IDataContainer
    {
        /// <summary>
        /// Waiting commands in FIFO order. The running command is held in _curCommand and is
        /// removed from this list before it runs.
        /// </summary>
        private readonly List<BaseBankCommand> _commandsQueue = new List<BaseBankCommand>();
        private const string GAMEOBJECT_NAME = "[BankBehavior]";

        private IBillingBehavior _billingBehavior;
        private BaseBankCommand _curCommand;
        private bool _purchasesAvaible;
        /// <summary>
        /// Listener for purchases that finish outside a PurchaseCommand. StopPurchaseWaiting sets
        /// it to null before a purchase is queued.
        /// </summary>
        private IDisposable _purchaseSuccessWating;
        private IConfirmCommandFactory _sendToServerCommandFactory;

        /// <summary>
        /// Skus from the last TryUpdateInventory call made while purchases were unavailable.
        /// SetPurchaseAvailable(true) replays them.
        /// </summary>
        private string[] _skusForTryUpdateInventoryWhileNotAvailableIAPSystem = null;

        public BankBehavior()
        {
        }

        /// <summary>
        /// Terminates the running command without firing its completion and drops every queued one.
        /// The purchase listener and the billing subscription are left as they are.
        /// </summary>
        public void Reset()
        {
            Log.Trace("[BankBehavior] Reset()");
            if (_curCommand != null)
            {
                _curCommand.Terminate();
                _curCommand = null;
            }

            _commandsQueue.Clear();
        }

        public event Action OnConsumeSuccess;
        public event Action<bool> OnConsumeFailed;
        public event Action<SkuInfo[]> OnGetInventoryFinish;

        public static BankBehavior Create(IConfirmCommandFactory sendCommandFactory, IBillingBehavior customBilling = null)
        {
            var behavior = (new GameObject()).AddComponent<BankBehavior>();
            behavior.Init(sendCommandFactory, customBilling);

            return behavior;
        }

        void Init(IConfirmCommandFactory sendCommandFactory, IBillingBehavior customBilling = null)
        {
            Log.Trace("[BankBehavior] Init(custom:{0})", customBilling != null);

            gameObject.name = GAMEOBJECT_NAME;

            _sendToServerCommandFactory = sendCommandFactory;
            // Without a custom billing, the Google Play implementation is used on every platform.
            _billingBehavior = customBilling ?? CreatePlatformBilling();
            Log.Trace("[BankBehavior] Initialized with: {0}", _billingBehavior);

            Log.Trace("[BankBehavior] subscribe()");
            // The billing layer can request a reset, which clears the queue and runs
            // initialization again through OnReset.
            _billingBehavior.OnReset += OnReset;

            Log.Trace("[BankBehavior] PostInit()");
            PostInit();
            Log.Trace("[BankBehavior] Init done");
        }

        [NotNull]
        static IBillingBehavior CreatePlatformBilling()
        {
            return new AndroidBillingBehaviorUnityInApp();
        }

        private void PostInit()
        {
            string skusInfo = string.Empty;

            // The listener is started before the init command is queued, so completions reported
            // during initialization are already caught.
            StartPurchaseWaiting();
            AddNewCommand(new InitBankCommand(CreateContext(), skusInfo));
        }

        [UsedImplicitly]
        void OnDestroy() {
            Log.Trace("[BankBehavior] OnDestroy()");
            _purchasesAvaible = false;

            Reset();

            if (_billingBehavior != null)
            {
                _billingBehavior.OnReset -= OnReset;
                _billingBehavior.StopBilling();
                _billingBehavior = null;
            }
        }

        [UsedImplicitly]
        void OnApplicationPause(bool paused)
        {
            if (!paused && _curCommand != null)
            {
                // On resume, if a command is still running, tells the billing layer whether that
                // command is a purchase.
                _billingBehavior.OnAppRestoredAfterPause(_curCommand is PurchaseCommand);
            }
        }

        private void TryRunNextCommand()
        {
            Log.Trace("[BankBehavior] TryRunNextCommand mCurCommand: " + _curCommand + "; Count: " + _commandsQueue.Count);
            // Starts the head of the queue only when nothing is running, which keeps commands
            // strictly one at a time.
            if (_curCommand == null && _commandsQueue.Count > 0)
            {
                _curCommand = _commandsQueue[0];
                _commandsQueue.RemoveAt(0);
                Log.Trace("[BankBehavior] run command: " + _curCommand.GetType());
                _curCommand.Run();
            }
        }

        private void OnCommandFinished(BaseBankCommand nextCommand)
        {
            // A non-null nextCommand runs at once, ahead of anything queued. A null one frees the
            // slot for the queue.
            _curCommand = nextCommand;
            if (_curCommand == null)
            {
                TryRunNextCommand();
            }
            else
            {
                Log.Trace("[BankBehavior] OnCommandFinished: " + _curCommand.GetType());
                _curCommand.Run();
            }
        }

        private void AddNewCommand(BaseBankCommand newCommand)
        {
            Log.Trace("[BankBehavior] AddNewCommand: " + newCommand.GetType());
            // A command that EqualWith matches to the running command or to any queued command is
            // dropped silently.
            if (AlreadyHasSameCommand(newCommand))
            {
                Log.Trace("[bankBahvior] already has same command");
                return;
            }

            Log.Trace("[BankBehavior] Add command " + newCommand.GetType());
            _commandsQueue.Add(newCommand);
            TryRunNextCommand();
        }

        private bool AlreadyHasSameCommand(BaseBankCommand command)
        {
            if (_curCommand != null && _curCommand.EqualWith(command))
                return true;

            return _commandsQueue.Any(t => t.EqualWith(command));
        }

        public void BuyProduct(PurchaseData purchaseData)
        {
            if (_purchasesAvaible)
            {
                // The background listener is removed so this purchase's completion is not also
                // queued as an unfinished transaction. StartPurchaseWaiting is handed to the
                // command.
                StopPurchaseWaiting();
                AddNewCommand(
                    new PurchaseCommand(CreateContext(), purchaseData, _sendToServerCommandFactory, StartPurchaseWaiting));
            }
            else {
                // Calls made before SetPurchaseAvailable(true), or after OnDestroy, throw instead
                // of queueing.
                throw new System.InvalidOperationException("Billing is not supported");
			}
        }

        public void TryUpdateInventory(string[] skus)
        {
            Log.Trace("[BankBehavior] TryUpdateInventory. mPurchasesAvaible: " + _purchasesAvaible);
            // Clearing first means only the newest request is kept for replay. A replay that comes
            // back through here does not store the skus again.
            _skusForTryUpdateInventoryWhileNotAvailableIAPSystem = null;
            if (!_purchasesAvaible)
            {
                _skusForTryUpdateInventoryWhileNotAvailableIAPSystem = skus;
                return;
            }
            AddNewCommand(new QueryInventoryCommand(CreateContext(), skus, null));
        }

        private void OnReset()
        {
            Reset();
            // PostInit starts a new listener and queues a fresh init command.
            PostInit();
        }

        public string GetPaymentType() {
            
            return _billingBehavior.GetPaymentType();
        }

        private BankCommandContext CreateContext()
        {
            return new BankCommandContext()
            {
                bankState = this,
                billing = _billingBehavior,
                onComplete = OnCommandFinished
            };
        }

        private void OnNotFinishedTransaction(PurchaseCompleteData data)
        {
            Log.Trace("[BankBehavior] OnNotFinishedTransaction()");

            // Only the product id is known for a purchase finished outside a PurchaseCommand, so
            // the other fields are left empty or null.
            var purchaseData = new PurchaseData(null, null, data.productId, string.Empty, null);
            var purchaseResult = new PurchaseResult
            {
                data = purchaseData,
                json = data.jsonForServer,
                transactionId = data.purchaseId
            };

            // The confirmation goes through the normal queue and gets the same duplicate check as
            // any other command.
            AddNewCommand(_sendToServerCommandFactory.Create(CreateContext(), purchaseResult));
        }

        private void StartPurchaseWaiting()
        {
            _purchaseSuccessWating = new PurchaseSuccessWaiting(_billingBehavior, OnNotFinishedTransaction);
        }

        private void StopPurchaseWaiting()
        {
            if (_purchaseSuccessWating != null)
            {
                _purchaseSuccessWating.Dispose();
                _purchaseSuccessWating = null;
            }
        }

        #region IBankState
        void IBankState.SetPurchaseAvailable(bool value)
        {
            Log.Trace("[BankBehavior] SetPurchaseAvailable({0})", value);

            _purchasesAvaible = value;

            // Once the store reports it is available, replays the inventory skus requested while
            // it was not.
            if (_purchasesAvaible && _skusForTryUpdateInventoryWhileNotAvailableIAPSystem.IsNullOrEmpty() == false)
            {
                TryUpdateInventory(_skusForTryUpdateInventoryWhileNotAvailableIAPSystem);
            }
        }

        void IBankState.UpdateInventory(SkuInfo[] infos)
        {
            // A null or empty result is only logged, and OnGetInventoryFinish does not fire for
            // it.
            if (infos == null || infos.Length <= 0)
            {
                Log.Trace("[BankBehavior] Error: UpdateInventory Failed!");
                return;
            }

            Log.Trace("[BankBehavior] UpdateInventory()");
            OnGetInventoryFinish.Fire(infos);
        }

        void IBankState.OnConsumeResult(bool success, bool userCancel, PurchaseData purchaseData)
        {
            // userCancel is passed on only for a failure, so listeners can tell a cancel from an
            // error.
            if (success)
                OnConsumeSuccess.Fire();
            else
                OnConsumeFailed.Fire(userCancel);
        }
        #endregion


        /// <summary>
        /// One-shot listener: the first success or failure from the billing layer unsubscribes it,
        /// and only a success is forwarded.
        /// </summary>
        class PurchaseSuccessWaiting : IDisposable
        {
            IBillingBehavior _billing;
            Action<PurchaseCompleteData> _onSuccess;

            public PurchaseSuccessWaiting(IBillingBehavior billing, Action<PurchaseCompleteData> onSuccess)
            {
                _billing = billing;
                _onSuccess = onSuccess;

                _billing.OnPurchaseCompleteSucceeded += billing_OnPurchaseCompleteSucceeded;
                _billing.OnPurchaseCompleteFailed += billing_OnPurchaseCompleteFailed;
            }

            public void Dispose()
            {
                // After the first Dispose, later calls do nothing.
                if (_billing == null)
                    return;

                _billing.OnPurchaseCompleteSucceeded -= billing_OnPurchaseCompleteSucceeded;
                _billing.OnPurchaseCompleteFailed -= billing_OnPurchaseCompleteFailed;
                _billing = null;
                _onSuccess = null;
            }

            private void billing_OnPurchaseCompleteSucceeded(PurchaseCompleteData data)
            {
                // The callback is copied before Dispose clears it and is invoked after
                // unsubscribing.
                var onSuccess = _onSuccess;
                Dispose();

                onSuccess(data);
            }

            private void billing_OnPurchaseCompleteFailed(bool cancelled)
            {
                Dispose();
            }
        }
    }
}
