using System;

/// <summary>
/// A note that the editor shows above a field.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class HelpBoxAttribute : Attribute
{
    public string Message { get; private set; }
    public HelpBoxMessageType MessageType { get; private set; }

    public HelpBoxAttribute(string message, HelpBoxMessageType messageType)
    {
        Message = message;
        MessageType = messageType;
    }
}
