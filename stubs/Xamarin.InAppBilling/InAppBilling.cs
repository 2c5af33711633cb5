// Stand-in for Google Play billing (Xamarin.InAppBilling): no store is reached. The store's
// product list is held here; a purchase is answered unpaid (cancelled) unless a test sets the
// store to paid. Connecting reports connected later, through the UI thread's queue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Xamarin.InAppBilling
{
	public static class ItemType
	{
		public const string Product = "inapp";
	}

	public enum PurchaseState { Purchased = 0, Canceled = 1, Refunded = 2 }

	public class Product
	{
		public string ProductId { get; set; }
		public string Price { get; set; }
		public string Type { get; set; } = ItemType.Product;
	}

	public class Purchase
	{
		public string ProductId { get; set; }
		public PurchaseState PurchaseState { get; set; }
		public string PurchaseToken { get; set; }
	}

	/// <summary>The store this stand-in plays: its product list, whether it is paid, and what is bought and not yet consumed.</summary>
	public static class BillingStore
	{
		public static List<Product> Products { get; } = new List<Product>
		{
			new Product { ProductId = "onewordquiz.coinsforsale1", Price = "$0.99" },
			new Product { ProductId = "onewordquiz.coinsforsale2", Price = "$1.99" },
			new Product { ProductId = "onewordquiz.coinsforsale3", Price = "$4.99" },
			new Product { ProductId = "onewordquiz.coinsforsale4", Price = "$9.99" },
			new Product { ProductId = "onewordquiz.coinsforsale5", Price = "$24.99" },
			new Product { ProductId = "onewordquiz.coinsforsale6", Price = "$99.99" },
		};

		/// <summary>Whether a purchase is paid. Never set outside tests.</summary>
		public static bool Paid { get; set; }

		public static List<Purchase> Owned { get; } = new List<Purchase>();
	}

	public delegate void OnConnectedDelegate();
	public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);
	public delegate void OnGetProductsErrorDelegate(int responseCode, Bundle ownedItems);
	public delegate void OnInvalidOwnedItemsBundleReturnedDelegate(Bundle ownedItems);
	public delegate void OnProductPurchasedErrorDelegate(int responseCode, string sku);
	public delegate void OnPurchaseConsumedErrorDelegate(int responseCode, string token);
	public delegate void InAppBillingProcessingErrorDelegate(string message);

	public class InAppBillingServiceConnection
	{
		readonly Activity activity;

		public InAppBillingServiceConnection(Activity activity, string publicKey)
		{
			this.activity = activity;
		}

		public bool Connected { get; private set; }
		public InAppBillingHandler BillingHandler { get; private set; }

		public event OnConnectedDelegate OnConnected;

		public void Connect()
		{
			Device.Current.Write("billing: connecting");
			new Handler(Looper.MainLooper).Post(() =>
			{
				BillingHandler = new InAppBillingHandler(activity);
				Connected = true;
				OnConnected?.Invoke();
			});
		}

		public void Disconnect() => Connected = false;
	}

	public class InAppBillingHandler
	{
		const int PurchaseRequestCode = 1001;
		readonly Activity activity;

		internal InAppBillingHandler(Activity activity) { this.activity = activity; }

		public event OnProductPurchasedDelegate OnProductPurchased;
		public event OnGetProductsErrorDelegate OnGetProductsError;
		public event OnInvalidOwnedItemsBundleReturnedDelegate OnInvalidOwnedItemsBundleReturned;
		public event OnProductPurchasedErrorDelegate OnProductPurchasedError;
		public event OnPurchaseConsumedErrorDelegate OnPurchaseConsumedError;
		public event InAppBillingProcessingErrorDelegate InAppBillingProcesingError;

		public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
		{
			IList<Product> products = BillingStore.Products.Where(p => skuList.Contains(p.ProductId) && p.Type == itemType).ToList();
			return Task.FromResult(products);
		}

		/// <summary>Opens the store's purchase screen; its answer comes back to the activity's OnActivityResult.</summary>
		public void BuyProduct(Product product)
		{
			Device.Current.Write("billing: buy " + product.ProductId + " " + product.Price);
			activity.StartIntentSenderForResult(new IntentSender(() =>
			{
				if (!BillingStore.Paid)
					return null;
				var purchase = new Purchase { ProductId = product.ProductId, PurchaseState = PurchaseState.Purchased, PurchaseToken = Guid.NewGuid().ToString() };
				BillingStore.Owned.Add(purchase);
				var data = new Intent();
				data.PutExtra("INAPP_PURCHASE_DATA", JsonSerializer.Serialize(purchase));
				data.PutExtra("INAPP_DATA_SIGNATURE", "");
				return data;
			}), PurchaseRequestCode, new Intent(), 0, 0, 0);
		}

		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode != PurchaseRequestCode)
				return;
			if (resultCode != Result.Ok)
			{
				Device.Current.Write("billing: purchase cancelled");
				return;
			}
			var purchaseData = data.GetStringExtra("INAPP_PURCHASE_DATA");
			var purchase = JsonSerializer.Deserialize<Purchase>(purchaseData);
			Device.Current.Write("billing: purchased " + purchase.ProductId);
			OnProductPurchased?.Invoke(0, purchase, purchaseData, data.GetStringExtra("INAPP_DATA_SIGNATURE"));
		}

		public IList<Purchase> GetPurchases(string itemType) => BillingStore.Owned.ToList();

		public bool ConsumePurchase(Purchase purchase)
		{
			int consumed = BillingStore.Owned.RemoveAll(p => p.PurchaseToken == purchase.PurchaseToken);
			if (consumed == 0)
				OnPurchaseConsumedError?.Invoke(8, purchase.PurchaseToken);
			return consumed > 0;
		}
	}
}
