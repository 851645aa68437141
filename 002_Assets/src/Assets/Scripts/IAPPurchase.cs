/*
 * Holds one in-app purchase record, filled in directly or from a GooglePurchase.
 */
using GardeVio;

public class IAPPurchase
{
	public string		orderId { get; set; }
	public string		productId { get; set; }		// Google: productId, Amazon: sku, Apple: productIdentifier

	public string		developerPayload { get; set; }
	public string		purchaseToken { get; set; }

	public string		error { get; set; }
	
	public IAPPurchase() {}
	
	/// <summary>
	/// Copies four fields from sku, and error stays null.
	/// </summary>
	public IAPPurchase(GooglePurchase sku)
	{
		this.productId = sku.productId;
		this.orderId = sku.orderId;
		this.purchaseToken = sku.purchaseToken;
		this.developerPayload = sku.developerPayload;
	}
}
