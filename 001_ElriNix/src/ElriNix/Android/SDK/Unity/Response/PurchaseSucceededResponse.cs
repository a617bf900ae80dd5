/*
 * Response data for a successful purchase: amount, transaction id, product name and id.
 */
using UnityEngine;

namespace ElriNix.Android.SDK.Unity.Response
{
	public class PurchaseSucceededResponse : Response
	{
		public int amount;
		public string transactionId;
		public string productName;
		public string productId;
	}
}
