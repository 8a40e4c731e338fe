namespace Tanks
{
	/// <summary>
	/// The difficulties a campaign's episodes are played on, as the server counts them.
	/// </summary>
	public enum ServerDifficulty
	{
		Easy = 0,
		Normal = 1,
		Hard = 2
	}
}
