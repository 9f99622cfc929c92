/// <summary>
/// Generic contract whose Filter takes a value of type T and returns a bool.
/// </summary>
public interface IFilterable<T>
{
    bool Filter(T filter);
}
