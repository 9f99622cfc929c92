/*
 * Log sink that writes each message as one console line.
 */
using System;

namespace GameFlowSystem
{
	public class TerminalLogSystem : ILogSystem
	{
		public TerminalLogSystem()
		{
		}
		
		public void Log(string aLog)
		{
			Console.WriteLine(aLog);
		}
	}
}
