/*
 * Describes a named event that can convert itself to a key-value dictionary.
 */
namespace Analytics.Events
{
	public interface IEvent
	{
		string Name { get; }

		System.Collections.Generic.Dictionary<string, object> ToDictionary();
	}
}
