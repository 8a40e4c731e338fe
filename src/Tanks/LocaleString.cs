/*
 * Holds two strings that its constructor sets together.
 */
namespace Tanks
{
	public class LocaleString
	{
		public string i;
		public string s;

		public LocaleString(string i, string s)
		{
			this.i = i;
			this.s = s;
		}
	}
}
