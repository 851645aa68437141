namespace GardeVio
{
	public class GooglePurchase
	{
		public string		orderId { get; set; }
		public string		productId { get; set; }
		public string		developerPayload { get; set; }
		public string		purchaseToken { get; set; }
	}
}
