/// <summary>
/// A set of up to 32 flags, each addressed by its bit index (0 to 31), so an enum's values can be
/// used directly as the indices.
/// </summary>
public class Flags
{
    private uint _value;

    /// <summary>
    /// All flags as one number, bit i for flag i; this is what profiles save.
    /// </summary>
    public uint FlagValue
    {
        get { return _value; }
    }

    public bool GetFlag(int index)
    {
        return (_value & (1u << index)) != 0;
    }

    public void SetFlag(int index)
    {
        _value |= 1u << index;
    }

    public void ClearFlag(int index)
    {
        _value &= ~(1u << index);
    }

    public void ClearAllFlags()
    {
        _value = 0;
    }

    /// <summary>
    /// Replaces all flags by a saved FlagValue.
    /// </summary>
    public void SetFlags(uint value)
    {
        _value = value;
    }
}

/// <summary>
/// Flags indexed by the values of the enum T.
/// </summary>
public class Flags<T> : Flags
{
}
