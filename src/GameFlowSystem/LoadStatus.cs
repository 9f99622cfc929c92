/*
 * Load lifecycle: not loaded 0, loading, loaded, unloading 3.
 */
namespace GameFlowSystem
{
	public enum LoadStatus : uint
	{
		eNotLoaded,
		eLoading,
		eLoaded,
		eUnloading
	}
}
