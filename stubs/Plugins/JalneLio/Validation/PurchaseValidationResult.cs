// Stand-in for the JalneLio validation result: a product's receipt found valid or not, with what the validator adds.
using Dalvitix_ServicesUtils;

namespace JalneLio.Validation
{
    public class PurchaseValidationResult
    {
        public string ProductId { get; private set; }
        public bool IsValid { get; private set; }
        public GenericParameters ExtraParams { get; private set; }

        public PurchaseValidationResult(string productId, bool isValid)
        {
            ProductId = productId;
            IsValid = isValid;
            ExtraParams = new GenericParameters();
        }
    }
}
