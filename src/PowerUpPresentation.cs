using Tanks;

/// <summary>
/// How the shop describes a power-up of a type.
/// </summary>
public class PowerUpPresentation
{
	private static readonly PowerUpPresentation plain = new PowerUpPresentation();

	/// <summary>
	/// Every type is described by its name for now.
	/// </summary>
	public static PowerUpPresentation Get(PowerUpType type)
	{
		return plain;
	}

	public string GetDescription(string name, PowerUp powerUp)
	{
		return Localization.Get("powerUpItemDescription." + name);
	}
}
