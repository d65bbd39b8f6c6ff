/*
 * Runs a store purchase flow on fabricated data: none of the request methods calls out, and each
 * one builds its inputs and then calls the matching success handler directly. RequestReceipts
 * passes one receipt for Purchasables[0]. RequestProducts and Purchase pass null, and their
 * success handlers ignore the argument and build a single product from Purchasables[0] with fixed
 * values. Results reach callers through the public Action fields, which are invoked only when
 * assigned and within the same call that made the request. Failure and cancel handlers record a
 * status, log it and forward fixed values to their callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class OuyaPurchase : MonoBehaviour {

	/// <summary>
	/// Subscribe to these before calling a request method, since the request methods reach their
	/// success handlers synchronously.
	/// </summary>
	public System.Action<List<OuyaSDK.Product>> OnProducts;
	public System.Action<int, string> OnProductsFailure;
	public System.Action OnProductsCancel;
	public System.Action<OuyaSDK.Product> OnPurchased;
	public System.Action<int, string> OnPurchaseFailure;
	public System.Action OnPurchaseCancel;
	public System.Action<bool> OnReceipts;
	public System.Action<int, string> OnReceiptsFailure;
	public System.Action OnReceiptsCancel;

	private const string KEY_PUT_GAME_DATA = "SYSAZAProducts";

	/// <summary>
	/// Purchasables[0] is the identifier every fabricated product and receipt uses, and the one
	/// receipts are matched against; an empty array makes those reads throw
	/// IndexOutOfRangeException.
	/// </summary>
	public string[] Purchasables = { "com_evvetra_ThatDragonCancer" };

	private string m_state = string.Empty;
	private string m_status = string.Empty;


	private string m_gamerUUID = string.Empty;
	private string m_gamerUsername = string.Empty;
	private string m_gameData = string.Empty;

	/// <summary>
	/// Both lists are emptied and refilled by their success handlers, and nothing else here reads
	/// them.
	/// </summary>
	private List<OuyaSDK.Product> m_products = new List<OuyaSDK.Product>();
	private List<OuyaSDK.Receipt> m_receipts = new List<OuyaSDK.Receipt>();


	/// <summary>
	/// Catch the player up to date on the Receipts they've earned
	/// </summary>
	public void RequestReceipts()
	{
		Debug.Log("OUYAPURCHASE: RequestReceipts");

		// A one-item receipt list matching Purchasables[0], so RequestReceiptsOnSuccess reports
		// true.
		List<OuyaSDK.Receipt> fakeReceipts = new List<OuyaSDK.Receipt>();
		OuyaSDK.Receipt fake = new OuyaSDK.Receipt();
		fake.identifier = Purchasables[0];
		fakeReceipts.Add(fake);
		RequestReceiptsOnSuccess(fakeReceipts);
	}

	/// <summary>
	/// Request list of products from OUYA
	/// </summary>
	public void RequestProducts()
	{
		Debug.Log("OUYAPURCHASE: RequestProducts");

		// join all the Purchasables together into a list
		List<OuyaSDK.Purchasable> purchasables = new List<OuyaSDK.Purchasable>();
		for (int i = 0; i < Purchasables.Length; ++i)
		{
			OuyaSDK.Purchasable product = new OuyaSDK.Purchasable();
			product.productId = Purchasables[i];
			purchasables.Add(product);
			Debug.Log("OUYAPURCHASE: Adding Purchasable: " + product.productId);
		}

		// RequestProductsOnSuccess ignores this argument and builds its own product list.
		RequestProductsOnSuccess(null);
	}

	/// <summary>
	/// Purchase the specified Reward for this user
	/// </summary>
	public void Purchase(OuyaSDK.Product product)
	{
		Debug.Log("OUYAPURCHASE: Purchase");

		// Make a 'Purchasable' object to pass into the purchase request
		OuyaSDK.Purchasable purchasable = new OuyaSDK.Purchasable();
		// A null product throws here, before any callback runs.
		purchasable.productId = product.identifier;

		RequestPurchaseOnSuccess(null);
	}

	void Awake() {

	}

	void OnDestroy()
	{

	}

	/* Life cycle events */
	public void OuyaMenuAppearing()
	{
		m_status = "OUYA Menu is appearing";
	}

	public void OuyaOnPause()
	{
		m_state = "Detected Pause";
		Debug.Log("OUYAPURCHASE: " + m_status);
	}

	public void OuyaOnResume()
	{
		m_state = "Detected Resume";
		Debug.Log("OUYAPURCHASE: " + m_status);
	}

	/* Request Gamer Info events */
	public void RequestGamerInfoOnSuccess(OuyaSDK.GamerInfo gamerInfo)
	{
		m_status = "RequestGamerInfoOnSuccess";
		m_gamerUsername = gamerInfo.username;
		m_gamerUUID = gamerInfo.uuid;
		Debug.Log("OUYAPURCHASE: " + m_status);
	}

	public void RequestGamerInfoOnFailure(int errorCode, string errorMessage)
	{
		m_status = string.Format("RequestGamerInfoOnFailure: error={0} errorMessage={1}", errorCode, errorMessage);
		Debug.Log("OUYAPURCHASE: " + m_status);
	}

	public void RequestGamerInfoOnCancel()
	{
		m_status = "RequestGamerInfoOnCancel";
		Debug.Log("OUYAPURCHASE: " + m_status);
	}


	/* Request Products events */
	public void RequestProductsOnSuccess(List<OuyaSDK.Product> products)
	{
		m_status = "RequestProductsOnSuccess";
		// The second assignment replaces the first, so only this status is logged.
		m_status = "RequestProductsOnSuccessFake";
		// Clearing keeps exactly one product after repeated calls; OnProducts receives this same
		// list instance, so a subscriber holding it sees later refills.
		m_products.Clear();

		OuyaSDK.Product product = new OuyaSDK.Product();
		product.identifier = Purchasables[0];
		product.description = "Fake Description";
		product.currencyCode = "USD";
		product.developerName = "Example Studio";
		product.name = "That Dragon, Cancer Full Game";
		product.localPrice = 14.99f;
		product.originalPrice = 14.99f;
		product.percentOff = 0;


		m_products.Add(product);

		Debug.Log("OUYAPURCHASE: " + m_status);

		if (OnProducts != null)
		{
			OnProducts(m_products);
		}
	}

	public void RequestProductsOnFailure(int errorCode, string errorMessage)
	{
		m_status = "Fake Product List Error";
		// The incoming code and message are replaced, so subscribers always receive -1 and this
		// fixed text.
		errorCode = -1;
		errorMessage = "Fake Product List error";
		Debug.Log("OUYAPURCHASE: " + m_status);

		if (OnProductsFailure != null)
		{
			OnProductsFailure(errorCode, errorMessage);
		}
	}

	public void RequestProductsOnCancel()
	{
		m_status = "FakeRequestProductsOnCancel";
		Debug.Log("OUYAPURCHASE: " + m_status);

		if (OnProductsCancel != null)
		{
			OnProductsCancel();
		}
	}


	/* Request Purchase events */
	public void RequestPurchaseOnSuccess(OuyaSDK.Product product)
	{
		m_status = "Fake Purchase Success";
		// The incoming product is discarded and a new one is built, so OnPurchased always receives
		// the Purchasables[0] product.
		product = new OuyaSDK.Product();
		product.identifier = Purchasables[0];
		product.name = "That Dragon, Cancer Full Game";
		product.description = string.Empty;
		product.currencyCode = "USD";
		product.developerName = "Example Studio";
		product.localPrice = 14.99f;
		product.originalPrice = 14.99f;
		product.percentOff = 0;

		if (OnPurchased != null)
		{
			OnPurchased(product);
		}
	}

	public void RequestPurchaseOnFailure(int errorCode, string errorMessage)
	{
		m_status = "Fake Purchase Error";
		errorCode = -1;
		errorMessage = "Fake Purchase Error";
		Debug.Log("OUYAPURCHASE: " + m_status);

		// The Upgrade Failed!
		if (OnPurchaseFailure != null)
		{
			OnPurchaseFailure(errorCode, errorMessage);
		}
	}

	public void RequestPurchaseOnCancel()
	{
		m_status = "Fake Purchase Cancel";
		Debug.Log("OUYAPURCHASE: " + m_status);

		// The Upgrade was Cancelled
		if (OnPurchaseCancel != null)
		{
			OnPurchaseCancel();
		}
	}


	/* Request Receipts events */
	public void RequestReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts)
	{
		m_status = "RequestReceiptsOnSuccessFake";
		Debug.Log("OUYAPURCHASE: " + m_status);

		// Cash 'em out
		m_receipts.Clear();
		// Check 'em twice!
		foreach(OuyaSDK.Receipt r in receipts) {
			// Receipts are copied into m_receipts; a null list throws in the foreach.
			m_receipts.Add(r);

		}
		Debug.Log("OUYAPURCHASE: returned " + m_receipts.Count + " REceipts");

		// The first receipt matching Purchasables[0] reports true and returns, so OnReceipts fires
		// only once. An empty list or no match reports false. Example: a receipt for another id
		// followed by one for Purchasables[0] gives true on the second.
		foreach(OuyaSDK.Receipt receipt in m_receipts) {
			if(receipt.identifier == Purchasables[0]) {
				Debug.Log("OUYAPURCHASE Receipt found: " + receipt.identifier);
				if (OnReceipts != null)
				{
					OnReceipts(true);
				}
				return;
			}
		}
		Debug.Log("OUYAPURCHASE: receipt not found");
		if (OnReceipts != null)
		{
			OnReceipts(false);
		}
	}

	public void RequestReceiptsOnFailure(int errorCode, string errorMessage)
	{
		m_status = "Fake Receipt Error";
		// As in the other failure handlers, -1 and fixed text replace the incoming values.
		errorCode = -1;
		errorMessage = "Fake Receipt Error";
		Debug.Log("OUYAPURCHASE: Receipt Load Failed: " + m_status);

		if (OnReceiptsFailure != null)
		{
			OnReceiptsFailure(errorCode, errorMessage);
		}
	}

	public void RequestReceiptsOnCancel()
	{
		m_status = "Fake Receipt Cancel";
		Debug.Log("OUYAPURCHASE: Receipts Load Canceled: " + m_status);

		if (OnReceiptsCancel != null)
		{
			OnReceiptsCancel();
		}
	}
}
