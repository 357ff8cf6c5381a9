// Stand-in for the JalneLio purchase flow base: leads a purchase or restore from the store through validation to the manager.
using UnityEngine;
using JalneLio.Store;
using JalneLio.Validation;

namespace JalneLio.PurchaseFlow
{
    public abstract class AbstractPurchaseFlow : MonoBehaviour, ValidatorListener
    {
        protected InAppManager manager;
        protected StoreImplementation store;
        protected ValidatorImplementation validator;

        public bool PurchaseIsInProgress { get; protected set; }

        internal void Setup(InAppManager manager, StoreImplementation store, ValidatorImplementation validator)
        {
            this.manager = manager;
            this.store = store;
            this.validator = validator;
        }

        public abstract void StartPurchase(string fullProductId);

        public abstract void StartRestore();

        public abstract void Listener_OnValidationResult(PurchaseValidationResult result);

        protected void NotifyPurchaseBegan(InAppPurchase purchase)
        {
            manager.Flow_OnPurchaseBegan(purchase);
        }

        protected void NotifyPurchaseResult(InAppPurchase purchase)
        {
            manager.Flow_OnPurchaseResult(purchase);
        }

        protected void NotifyNativeRestoreResult(bool success)
        {
            manager.Flow_OnNativeRestoreResult(success);
        }
    }
}
