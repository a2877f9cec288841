// Stand-in for the back end's chips packages table (what a paid Google Play order is worth).
using System.Text.RegularExpressions;

namespace BackendStandIn
{
	public class PaymentPackage
	{
		public string Id;
		public long Chips;
		public string Price;

		public PaymentPackage(string id, long chips, string price)
		{
			Id = id;
			Chips = chips;
			Price = price;
		}

		// the package a package id ("1009") or a store sku ("chips_200000_1009") names: the id is its last number
		public static PaymentPackage Find(string idOrSku)
		{
			string id = Regex.Match(idOrSku, "[0-9]+$").Value;
			return BackendServer.Packages.Find(p => p.Id == id);
		}
	}
}
