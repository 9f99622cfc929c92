/// <summary>
/// Selector with object keys and values, built on the generic base.
/// </summary>
public class DictionarySelector : BaseDictionarySelector<object, object>
{
    public DictionarySelector()
        : base()
    {
    }

    public DictionarySelector(params object[] keyPath)
        : base(keyPath)
    {
    }
}
