/// <summary>
/// Declares a readable and writable integer Offset property.
/// </summary>
public interface IOffset
{
    int Offset{ set;get;}
}
