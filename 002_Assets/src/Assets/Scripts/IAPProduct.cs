namespace GardeVio
{
	public class IAPProduct
	{
		public string		productId { get; set; }
		public string		price { get; set; }
		public string		currencySymbol { get; set; }
		
		public override string ToString()
		{
			return string.Format( "<IAPProduct> productId: {0}, price: {1}{2}", productId, currencySymbol, price );
		}
	}
}
