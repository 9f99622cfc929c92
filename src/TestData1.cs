using System;
using System.Collections.Generic;

/// <summary>
/// Nested lists and a serializable vector, written and read back by the debug menu to try the
/// JSON serializer (DebugMenuPage2).
/// </summary>
[Serializable]
public class TestData1
{
    public List<List<bool>> TestList;
    public List<List<List<MyClass>>> TestList1;
    public WWWSerializable.Vector3 TestV3Serializable;
}
