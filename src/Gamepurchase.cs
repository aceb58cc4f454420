/*
 * Wraps the Android in-app billing manager for seven product ids and turns finished purchases into
 * in-game rewards. init registers the products and event listeners, then starts the store. A
 * successful billing setup triggers a product-details request, and a successful result from that
 * consumes any gem products still owned and sets isInited. A purchase travels purchase, then
 * on_product_purchased, then consume, then on_product_consumed, and the reward is granted only in
 * the consume handler, so nothing is credited until the store reports a successful consumption.
 * The result popup is cached once in init and shown after most credited rewards.
 */
using UnityEngine;
using UnionAssets.FLE;



public class Gamepurchase : MonoBehaviour
{
	public const string GEM_600 = "com.dorvatro.infinitesummon.gem600";
	public const string GEM_2000 = "com.dorvatro.infinitesummon.gem2000";
	public const string GEM_10000 = "com.dorvatro.infinitesummon.gem10000";
	public const string GEM_30000 = "com.dorvatro.infinitesummon.gem30000";
	public const string GEM_60000 = "com.dorvatro.infinitesummon.gem60000";
	public const string ONELIMIT = "com.dorvatro.infinitesummon.onelimit";
	public const string BUY_UNIY = "com.dorvatro.infinitesummon.buyunit";
	/// <summary>
	/// Set only after product details load successfully; a failed setup or retrieval leaves it
	/// false.
	/// </summary>
	static bool _isInited = false;    
	/// <summary>
	/// Guards init, so a second call returns before products, listeners or the store load are
	/// registered again.
	/// </summary>
	private static bool ListnersAdded = false;

	/// <summary>
	/// Taken from gamemgr.CashResult in init and null until then, so the reward handlers depend on
	/// init having run.
	/// </summary>
	public static GameObject ResultPopup = null;

    public static void init()
    {
        if (ListnersAdded)
            return;

		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(GEM_600);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(GEM_2000);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(GEM_10000);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(GEM_30000);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(GEM_60000);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(ONELIMIT);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(BUY_UNIY);

		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_purchased", OnProductPurchased);		
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_consumed", OnProductConsumed);
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
        // Listeners are added before loadStore starts the store connection, so OnBillingConnected
        // is already registered when the setup result arrives.
        SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
		ListnersAdded = true;

		// Needs a GameObject tagged GameRoot with a gamemgr component; if none is found, this call
		// throws after ListnersAdded is already true.
		ResultPopup = GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().CashResult;
    }



	/// <summary>
	/// Only starts the store flow; the outcome arrives later through OnProductPurchased, not as a
	/// return value.
	/// </summary>
	public static void purchase(string SKU)
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase (SKU);
	}
	
	public static void consume(string SKU)
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.consume (SKU);
	}
	
	public static bool isInited {get{return _isInited;}}
	
	/// <summary>
	/// Consumes each successfully purchased known SKU, which is the step that later triggers its
	/// reward in OnProcessingConsumeProduct; an SKU outside these cases is neither consumed nor
	/// rewarded.
	/// </summary>
	static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		switch (purchase.SKU) {
            case GEM_600:
                consume(GEM_600);
                break;
            case GEM_2000:
                consume(GEM_2000);
                break;
            case GEM_10000:
                consume(GEM_10000);
                break;
            case GEM_30000:
                consume(GEM_30000);
                break;
            case GEM_60000:
                consume(GEM_60000);
                break;
            case ONELIMIT:
                consume(ONELIMIT);
                break;
            case BUY_UNIY:
                consume(BUY_UNIY);
                break;
        }
    }

    static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
		// orderData[0] is the text before the first dot, or the whole order id if it contains no
		// dot.
		string[] orderData = purchase.orderId.Split ('.');
		if (orderData [0] != null) {
			Debug.Log(orderData[0]);
				}

		// Only two order id shapes are credited: a first segment equal to the fixed numeric string
		// with total length 37, or GPA with total length 24, e.g. GPA.1234-5678-9012-34567 is
		// 3+1+20 = 24 characters. Any other id has still been consumed but grants nothing.
		if (((orderData[0] == "12999763169054705758") && (purchase.orderId.Length == 37))
		     ||
		 ((orderData[0] == "GPA") && (purchase.orderId.Length == 24)))
		{
			// Each case adds its own literal amount, which for some SKUs differs from the number
			// in the constant's name: GEM_2000 adds 1800, GEM_10000 adds 8400 and GEM_30000 adds
			// 24000. SaveUserInfo follows each change so the new balance is stored.
			switch (purchase.SKU) {
			case GEM_600:
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem += 600;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				ResultPopup.SetActive (true);
				break;
			case GEM_2000:
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem += 1800;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				ResultPopup.SetActive (true);
				break;
			case GEM_10000:
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem += 8400;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				ResultPopup.SetActive (true);
				break;
			case GEM_30000:
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem += 24000;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				ResultPopup.SetActive (true);
				break;
			case GEM_60000:
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem += 60000;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				ResultPopup.SetActive (true);
				break;
			// ONELIMIT grants both 1000 gems and 10000 tickets before a single save.
			case ONELIMIT:
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Gem += 1000;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().uidata.Ticket += 10000;
				GameObject.FindGameObjectWithTag ("GameRoot").GetComponent<gamemgr> ().SaveUserInfo ();
				ResultPopup.SetActive (true);
				break;
			case BUY_UNIY:
				// Hands off to EncMgr.Buyunit on the Encyclopedia child of the UnitRoot object;
				// this case shows no result popup.
				GameObject.FindGameObjectWithTag ("UnitRoot").transform.FindChild ("Encyclopedia").GetComponent<EncMgr> ().Buyunit ();
				break;
			}
		}
	}

    /// <summary>
    /// A failed purchase result is dropped here; only a successful one moves on to consumption.
    /// </summary>
    static void OnProductPurchased(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }
    }

    static void OnProductConsumed(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
        }
    }

    /// <summary>
    /// Removes itself first so a repeated setup event cannot start another product-details request;
    /// on failure the store stays uninitialised.
    /// </summary>
    static void OnBillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);

        if (result.isSuccess)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);
            SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();

        }
    }

    /// <summary>
    /// Also unregisters itself on first call, so isInited is set at most once per request.
    /// </summary>
    static void OnRetrieveProductsFinised(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);
        if (result.isSuccess)
        {
            UpdateStoreData();
            _isInited = true;
        }
    }
	
	/// <summary>
	/// Logs every loaded product, then consumes each of the five gem products the inventory still
	/// reports as purchased, so their rewards go through OnProductConsumed. ONELIMIT and BUY_UNIY
	/// are not checked here.
	/// </summary>
	static void UpdateStoreData() {
		foreach(GoogleProductTemplate pr in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products) {
			Debug.Log("Loaded product: " + pr.title);
		}
		
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(GEM_600))
		{
			consume(GEM_600);
		}
		
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(GEM_2000))
		{
			consume(GEM_2000);
		}
		
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(GEM_10000))
		{
			consume(GEM_10000);
		}
		
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(GEM_30000))
		{
			consume(GEM_30000);
		}
		if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(GEM_60000))
		{
			consume(GEM_60000);
		}
	}
}
