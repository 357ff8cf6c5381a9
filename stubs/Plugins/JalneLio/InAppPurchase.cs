// Stand-in for the JalneLio in-app purchase: one purchase or restored item as the store and validator leave it (global namespace, as GolfInAppsUiHelper names it without a using).
using Dalvitix_ServicesUtils;
using JalneLio.Validation.Enums;

public class InAppPurchase
{
    public enum Result
    {
        SUCCESS,
        RESTORE,
        FAILED_OR_ABORTED,
        ERROR,
        TIMEOUT
    }

    public string fullProductId;
    public Result result = Result.ERROR;
    public string payload = string.Empty;
    public string transactionId = string.Empty;
    public ValidationState validationState = ValidationState.NotValidated;
    public GenericParameters extraParameters = new GenericParameters();

    public bool IsNativeRestore { get; private set; }

    public bool validationIsSuccessful
    {
        get { return validationState == ValidationState.Valid; }
    }

    public InAppPurchase(string fullProductId, bool isNativeRestore)
    {
        this.fullProductId = fullProductId;
        IsNativeRestore = isNativeRestore;
    }
}
