// Stand-in for the JalneLio validation interface: what a validator answers to.
namespace JalneLio.Validation
{
    public interface ValidatorListener
    {
        void Listener_OnValidationResult(PurchaseValidationResult result);
    }
}
