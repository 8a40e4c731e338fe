/// <summary>
/// Kinds of hint; General is its only member.
/// </summary>
public enum HintType
{
	General
}
