/*
 * Power-up kinds; None, numbered 0, is the only member.
 */
namespace Tanks
{
	public enum PowerUpType
	{
		None = 0
	}
}
