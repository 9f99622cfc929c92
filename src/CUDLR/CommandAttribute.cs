using System;
namespace CUDLR
{
	/// <summary>
	/// C#'s attribute is a convenient way to add information to its language constructs,
	/// so many methods, fields, etc. The compiler just saves the additional information
	/// so you can later retrieves it through reflection. We use this attribute to indicate
	/// static methods in our codebase that are battle-ready to be called at runtime.
	/// http://msdn.microsoft.com/en-us/library/z0w1kczw.aspx
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : System.Attribute
	{
		public string m_command = null;
		public string m_help = null;
		/// <summary>
		/// Runs on the main thread unless the constructor says otherwise.
		/// </summary>
		public bool m_runOnMainThread = true;

		public delegate void CallbackSimple();
		public delegate void Callback(String[] args);
		/// <summary>
		/// The constructor never sets this; it stays null until assigned elsewhere.
		/// </summary>
		public Callback m_callback = null;

		/// <summary>
		/// cmd and help are stored as given, with no check for null or empty.
		/// </summary>
		public CommandAttribute(string cmd, string help, bool runOnMainThread = true) {
			m_command = cmd;
			m_help = help;
			m_runOnMainThread = runOnMainThread;
		}
	}
}
