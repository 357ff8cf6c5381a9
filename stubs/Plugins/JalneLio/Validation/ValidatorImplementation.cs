// Stand-in for the JalneLio validation interface: checks a purchase's receipt and answers its listener.
using Dalvitix_ServicesUtils;

namespace JalneLio.Validation
{
    public interface ValidatorImplementation
    {
        void SetValidatorListener(ValidatorListener listener);

        void ValidatePurchase(string productId, GenericParameters parameters);
    }
}
