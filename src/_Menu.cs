/// <summary>
/// Where the player is (Heap.menu): the network callbacks act by it.
/// </summary>
public enum _Menu
{
	Main,
	MultiPlayer,
	NetworkAwait,
	Battle
}
