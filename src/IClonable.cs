/// <summary>
/// Typed copy of an object.
/// </summary>
public interface IClonable<T>
{
    T Clone();
}
