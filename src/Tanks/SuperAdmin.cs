namespace Tanks
{
	/// <summary>
	/// The developer's switches.
	/// </summary>
	public class SuperAdmin
	{
		public static bool show_log;
	}
}
