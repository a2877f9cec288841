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

		// A store product id names its package by the package id or the chips amount as its last number,
		// e.g. "1009", "com.norsalin.pokermafia.chips1009" or "chips_200000".
		public static PaymentPackage Find(string idOrSku)
		{
			if (string.IsNullOrEmpty(idOrSku)) return null;
			PaymentPackage found = BackendServer.Packages.Find(p => p.Id == idOrSku);
			if (found != null) return found;
			MatchCollection numbers = Regex.Matches(idOrSku, "[0-9]+");
			if (numbers.Count == 0) return null;
			string last = numbers[numbers.Count - 1].Value;
			return BackendServer.Packages.Find(p => p.Id == last || p.Chips.ToString() == last);
		}
	}
}
