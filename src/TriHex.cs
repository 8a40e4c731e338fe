using System.Text;

/// <summary>
/// The player's short tag: the id in base 36 (digits, then capital letters), so 1295 is "ZZ".
/// </summary>
public static class TriHex
{
	private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

	public static string GetCode(int id)
	{
		StringBuilder code = new StringBuilder();
		long rest = System.Math.Abs((long)id);
		do
		{
			code.Insert(0, Digits[(int)(rest % 36)]);
			rest /= 36;
		}
		while (rest > 0);
		return code.ToString();
	}
}
