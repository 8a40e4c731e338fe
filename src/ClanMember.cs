/// <summary>
/// A member of a clan as the clan's list gives it.
/// </summary>
public class ClanMember
{
}
