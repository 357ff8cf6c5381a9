public partial class InputProvider
{
    private interface IInputProviderStrategy : ICommand
    {
    }
}
