using System.Collections.Generic;
using Dalvitix_ServicesUtils;
using UnityEngine;

namespace JalneLio.Validation.Implementations
{
    /// <summary>
    /// Checks a store receipt (the purchase's "payload") with the game server. The server's answer says
    /// whether it is valid and, when it is, what it granted ("validation_product_updates").
    /// </summary>
    public class GolfServerInappValidator : MonoBehaviour, ValidatorImplementation
    {
        public static GolfServerInappValidator Instance { get; private set; }

        private ValidatorListener listener;
        private readonly Dictionary<string, string> pending = new Dictionary<string, string>();

        private void Awake()
        {
            Instance = this;
        }

        public void SetValidatorListener(ValidatorListener listener)
        {
            this.listener = listener;
        }

        public void ValidatePurchase(string productId, GenericParameters parameters)
        {
            if (GolfNetworkManager.Instance == null || !GolfNetworkManager.Instance.IsConnected())
            {
                listener.Listener_OnValidationResult(new PurchaseValidationResult(productId, false));
                return;
            }

            string headerLessProductId = InAppManager.RemoveProductIdHeader(productId);
            pending[headerLessProductId] = productId;
            OnValidatePurchase.Send(headerLessProductId, parameters.TryGetParamterValue("payload", string.Empty) as string);
        }

        public void OnValidationResult(golf.validate_purchase_result data)
        {
            string productId;
            if (!pending.TryGetValue(data.product_id, out productId))
            {
                return;
            }
            pending.Remove(data.product_id);

            bool isValid = data.result == golf.validate_purchase_result.result_enum.SUCCESS;
            PurchaseValidationResult result = new PurchaseValidationResult(productId, isValid);
            if (isValid)
            {
                result.ExtraParams.AddParameter("validation_product_updates", new List<golf.user_info_update>(data.product_updates));
            }
            listener.Listener_OnValidationResult(result);
        }
    }
}
