/*
 * Sells credit packs through Google Play billing and adds each pack's reward to a locally stored
 * credit total. Awake publishes the single Instance and hooks the billing events, and Start reads
 * product ids from the odds sheet before initialising billing. BuyItem checks support, queries
 * inventory the first time and resumes the purchase from the inventory callback. A successful
 * purchase is logged and consumed, and a successful consume grants the reward. The failure
 * callbacks and the granting step end in PostPurchaseClean, which re-enables the buy button and
 * clears tracking data.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

public class PurchaseManager : MonoBehaviourGUI
{
	
	#region Properties

	/// <summary>
	/// Passed to GoogleIAB.init in Start as the billing public key.
	/// </summary>
	private const string Key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";


    /// <summary>
    /// Set only by the billing support callbacks; BuyItem refuses to buy until
    /// billingSupportedEvent has set it.
    /// </summary>
    public bool BillingSupported;
    public bool InventoryQueried;
    /// <summary>
    /// True while BuyItem waits on an inventory query, so queryInventorySucceededEvent knows to
    /// call BuyItem again.
    /// </summary>
    public bool MidPurchase;

    public static PurchaseManager Instance 
    { 
	    get; 
	    private set; 
    }

    [SerializeField]
    private UIButton _buyButton;

    /// <summary>
    /// Index into skus of the pack to buy; it is used unchecked, so it must lie within 0 to
    /// skus.Length - 1 before BuyItem runs.
    /// </summary>
    public int Selection;
	public string[] skus;
	
	/// <summary>
	/// Parameters sent with the BuySuccess and BuyFail analytics events; holds the bought sku under
	/// "value" until PostPurchaseClean clears it.
	/// </summary>
	private Dictionary<string, string> _trackingData;
	
    #endregion

    #region Methods

    void Awake()
    {
		Instance = this;
		
		_trackingData = new Dictionary<string, string>();
		
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }
	
	void Start()
	{
		// The array is sized from the number of children under skus and filled with each child's
		// element name in document order, so children a and b give skus of a and b.
		skus = new string[OddsEngine.Instance.OddsSheet.Element("skus").Elements().Count()];
		
		int count = 0;
		foreach(XElement element in OddsEngine.Instance.OddsSheet.Element("skus").Elements())
		{
			skus[count] = element.Name.ToString();
			count++;
		}
		
		GoogleIAB.init(Key);
	}
	
	public void BuyItem()
	{
		Debug.Log("PURCHASING " + skus[Selection]);
		
		if(!BillingSupported)
		{
			MessageManager.Instance.PopErrorMessage("Billing not\nsupported\non this device.\n\nPlease Try\nUpdating Your\n Google Play.");
			return;
		}
		
		// The first purchase goes through an inventory query; its success handler clears
		// MidPurchase and calls BuyItem again, which then takes the else branch.
		if(!InventoryQueried)
		{
			MidPurchase = true;
			GoogleIAB.queryInventory(Instance.skus);
		}
		else
		{
			// Dictionary.Add throws if "value" is still present, so the previous purchase must
			// have reached PostPurchaseClean.
			_trackingData.Add("value", skus[Selection]);
			GoogleIAB.purchaseProduct(skus[Selection]);
		}
	}

    private void ConsumeItem()
    {
		// The explicit XElement cast parses this sku's reward child as an int and throws if that
		// element is missing or not numeric.
		int creditReward = (int)OddsEngine.Instance.OddsSheet.Element("skus").Element(skus[Selection]).Element("reward");
		
        UIManager.instance.ReplaceCamera(cameraIndex: 0, newCamera: Camera.main);
		SettingsManager.Instance.GetComponent<UIBistateInteractivePanel>().Dismiss();
        UITopBar.Instance.Show();

        // Adds the reward to the stored total, e.g. 40 stored plus a reward of 100 saves and shows
        // 140; a missing key reads as 0.
        PlayerPrefs.SetInt("UserCredits", PlayerPrefs.GetInt("UserCredits") + creditReward);
	    UITopBar.Instance.CashplayCoins.Text = PlayerPrefs.GetInt("UserCredits").ToString();
		
		UITopBar.Instance.transform.Find("CoinGain").GetComponent<ParticleSystem>().Play(true);

        AudioController.Play("BoughtCredits");
		
		PostPurchaseClean();
    }
	
	/// <summary>
	/// Shared end of the purchase flows, emptying tracking data so the next BuyItem can add "value"
	/// again.
	/// </summary>
	private void PostPurchaseClean()
	{
		_buyButton.controlIsEnabled = true;
		_trackingData.Clear();
	}

    #region AndroidIABListeners

	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skulist)
	{
		// Marks inventory as known so later BuyItem calls purchase directly.
		InventoryQueried = true;
        Debug.Log("--------------------");
        Debug.Log("queryInventorySucceededEvent");

		Debug.Log("Inventory");
		foreach (var sku in skulist)
			Debug.Log(sku.productId);

        Debug.Log("--------------------");

		Debug.Log("Purchases");
		foreach (var purchase in purchases)
		{
			Debug.Log(purchase.productId);
			// Owned products are consumed so the same product can be bought again.
			GoogleIAB.consumeProduct(purchase.productId);
		}

        Debug.Log("--------------------");
		
		// Resumes the purchase that started this query.
		if(MidPurchase)
		{
			MidPurchase = false;
			BuyItem();
		}
	}
	
	private void queryInventoryFailedEvent(string error)
	{
		Debug.LogWarning("queryInventoryFailedEvent: " + error);
		
		PostPurchaseClean();
	}
	
	private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}
	
	private void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);
		
		// Logs with the sku added in BuyItem, before the data is cleared.
		FlurryAndroid.logEvent("BuySuccess", _trackingData);
		
		// Consuming is what leads to the reward: consumePurchaseSucceededEvent calls ConsumeItem.
		GoogleIAB.consumeProduct(purchase.productId);
	}
	
	private void purchaseFailedEvent(string error)
	{
		Debug.LogWarning("purchaseFailedEvent: " + error);
		
		FlurryAndroid.logEvent("BuyFail", _trackingData);
		
		PostPurchaseClean();
	}
	
	private void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		// The reward granted is for skus[Selection], the current selection, not read from the
		// purchase.
		ConsumeItem();
	}
	
	private void consumePurchaseFailedEvent(string error)
	{
		Debug.LogWarning("consumePurchaseFailedEvent: " + error);
		
		PostPurchaseClean();
	}

	private void billingNotSupportedEvent(string error)
	{
		FlurryAndroid.logEvent("Billing Not Supported");
		
		BillingSupported = false;
		
		Debug.LogWarning("billingNotSupportedEvent: " + error);
	}
	
	private void billingSupportedEvent()
	{
		Debug.Log("BILLING SUPPORTED");
		
		BillingSupported = true;
	}

	/// <summary>
	/// Calls the ConsumeItem function on purchase success.
	/// </summary>
	private void PurchaseSuccesful()
	{
		ConsumeItem();
	}
    #endregion

    #endregion

}
