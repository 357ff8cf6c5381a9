// Stand-in for the JalneLio validation enums: where a purchase's receipt check stands.
namespace JalneLio.Validation.Enums
{
    public enum ValidationState
    {
        NotValidated,
        Valid,
        NotValid
    }
}
