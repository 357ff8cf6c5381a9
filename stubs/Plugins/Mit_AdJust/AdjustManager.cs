// Stand-in for the Mit_AdJust attribution SDK wrapper: takes the game's events and purchases and writes each to the log.
using UnityEngine;
using JalneLio.Store.Implementations;
using Dalvitix_ServicesUtils;

namespace Mit_AdJust
{
    public class AdjustManager : MonoBehaviour
    {
        protected static AdjustManager instance;

        protected AdjustImplementation implementation;

        public static AdjustManager Instance
        {
            get { return instance; }
        }

        protected void Awake()
        {
            instance = this;
            implementation = new AdjustImplementation();
        }

        // The app's event table is not here: an event's token is its name.
        protected string GetEventToken(string eventName)
        {
            return eventName;
        }

        protected void TrackPurchase(string currencyCode, double price, bool isTestPurchase)
        {
            Debug.Log("[Adjust] revenue " + price + " " + currencyCode + (isTestPurchase ? " (test)" : string.Empty));
        }

        // Purchase verification asks the store that issued the receipt.
        public void ValidateAndTrackPurchase(string fullProductId, string payload, GenericParameters extraParameters)
        {
            if (string.IsNullOrEmpty(payload))
            {
                Game_OnValidationStateNotVerified(fullProductId);
            }
            else if (BillingStore.IsIssuedReceipt(fullProductId, payload))
            {
                Game_OnValidationStatePassed(fullProductId);
            }
            else
            {
                Game_OnValidationStateFailed(fullProductId);
            }
        }

        protected virtual void Game_OnValidationStatePassed(string productId)
        {
        }

        protected virtual void Game_OnValidationStateFailed(string productId)
        {
        }

        protected virtual void Game_OnValidationStateUnknown(string productId)
        {
        }

        protected virtual void Game_OnValidationStateNotVerified(string productId)
        {
        }
    }
}
