using System;

/// <summary>
/// Sample entry of the debug menu's JSON round trip test (TestData1).
/// </summary>
[Serializable]
public class MyClass
{
    public string Name;
    public int Value;
    public string TypeName;
    public DateTime Date;

    /// <summary>
    /// An empty entry, as the JSON reader makes it before filling its fields.
    /// </summary>
    public MyClass()
    {
    }

    public MyClass(string name, int value, Type type)
        : this(name, value, type, DateTime.MinValue)
    {
    }

    public MyClass(string name, int value, Type type, DateTime date)
    {
        Name = name;
        Value = value;
        TypeName = type == null ? string.Empty : type.FullName;
        Date = date;
    }
}
