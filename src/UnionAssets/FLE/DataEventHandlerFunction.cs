/*
 * Handler taking one CEvent argument.
 */
namespace UnionAssets.FLE
{
	public delegate void DataEventHandlerFunction(CEvent e);
}
