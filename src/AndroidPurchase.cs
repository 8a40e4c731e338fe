/// <summary>
/// Plain data holder for one Android purchase record's fields, without behavior.
/// </summary>
public class AndroidPurchase
{
	public string orderId;

	public string packageName;

	public string productId;

	public double purchaseTime;

	public int purchaseState;

	public string purchaseToken;
}
