namespace Tanks
{
	/// <summary>
	/// The price of one more hangar slot; the catalogue lists them in slot order.
	/// </summary>
	public class SlotPrice
	{
		public float gold;
		public float money;
	}
}
