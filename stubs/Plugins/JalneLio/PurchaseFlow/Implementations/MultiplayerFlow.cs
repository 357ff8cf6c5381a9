// Stand-in for the JalneLio multiplayer purchase flow: a paid purchase is checked by the validator (the game's server) before it is finished and reported.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalneLio.Validation;
using JalneLio.Validation.Enums;

namespace JalneLio.PurchaseFlow.Implementations
{
    public class MultiplayerFlow : AbstractPurchaseFlow
    {
        const float ValidationTimeOutSeconds = 30f;

        InAppPurchase validating;
        Queue<InAppPurchase> restoreQueue = new Queue<InAppPurchase>();
        bool restoring;
        bool restoreSuccess;

        public override void StartPurchase(string fullProductId)
        {
            if (PurchaseIsInProgress)
            {
                Debug.Log("[MultiplayerFlow] purchase of " + fullProductId + " refused: another is in progress");
                return;
            }
            PurchaseIsInProgress = true;
            InAppPurchase purchase = new InAppPurchase(fullProductId, false);
            NotifyPurchaseBegan(purchase);
            store.Purchase(purchase, OnStoreResult);
        }

        public override void StartRestore()
        {
            if (PurchaseIsInProgress)
            {
                return;
            }
            PurchaseIsInProgress = true;
            NotifyPurchaseBegan(new InAppPurchase(string.Empty, true));
            store.RestorePurchases((success, purchases) =>
            {
                restoring = true;
                restoreSuccess = success;
                foreach (InAppPurchase purchase in purchases)
                {
                    restoreQueue.Enqueue(purchase);
                }
                NextRestored();
            });
        }

        void OnStoreResult(InAppPurchase purchase)
        {
            if (purchase.result == InAppPurchase.Result.SUCCESS || purchase.result == InAppPurchase.Result.RESTORE)
            {
                Validate(purchase);
            }
            else
            {
                Finish(purchase);
            }
        }

        void Validate(InAppPurchase purchase)
        {
            validating = purchase;
            purchase.extraParameters.AddParameter("payload", purchase.payload);
            purchase.extraParameters.AddParameter("transaction_id", purchase.transactionId);
            purchase.extraParameters.AddParameter("is_restore", purchase.IsNativeRestore);
            StartCoroutine(ValidationTimeOut(purchase));
            validator.ValidatePurchase(purchase.fullProductId, purchase.extraParameters);
        }

        public override void Listener_OnValidationResult(PurchaseValidationResult result)
        {
            InAppPurchase purchase = validating;
            if (purchase == null || result.ProductId != purchase.fullProductId)
            {
                return;
            }
            validating = null;
            purchase.validationState = result.IsValid ? ValidationState.Valid : ValidationState.NotValid;
            purchase.extraParameters.UpdateParameters(result.ExtraParams);
            store.FinishTransaction(purchase);
            Finish(purchase);
        }

        IEnumerator ValidationTimeOut(InAppPurchase purchase)
        {
            yield return new WaitForSeconds(ValidationTimeOutSeconds);
            if (validating == purchase)
            {
                validating = null;
                purchase.result = InAppPurchase.Result.TIMEOUT;
                Finish(purchase);
            }
        }

        void Finish(InAppPurchase purchase)
        {
            if (restoring)
            {
                NotifyPurchaseResult(purchase);
                NextRestored();
                return;
            }
            PurchaseIsInProgress = false;
            NotifyPurchaseResult(purchase);
        }

        void NextRestored()
        {
            if (restoreQueue.Count > 0)
            {
                Validate(restoreQueue.Dequeue());
                return;
            }
            restoring = false;
            PurchaseIsInProgress = false;
            NotifyNativeRestoreResult(restoreSuccess);
        }
    }
}
