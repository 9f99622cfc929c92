/*
 * Whole system state: idle 0, active 1, shutting down 2.
 */
namespace GameFlowSystem
{
	public enum ContextSystemStatus : uint
	{
		eIdle,
		eActive,
		eShuttingDown
	}
}
