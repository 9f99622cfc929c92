/*
 * A message that exposes an integer hash and a text form of itself.
 */
namespace VelsaTiaGolf.Messages
{
    public interface IMessage
    {
        int MessageHash { get; }
        string ToText();
    }
}
