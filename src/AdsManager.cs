/*
 * Runs one persistent Unity object that handles the game's ads, in-app billing, popups and
 * analytics. Start sets up three services: Appodeal for interstitials, banners and rewarded video,
 * Chartboost for interstitials, and OpenIAB billing limited to the Google store. OnEnable and
 * OnDisable attach and detach the billing handlers. Game moments such as OnGameFail or
 * OnNextButton pick an interstitial route, and the interstitial and banner routes return early
 * once the "RemoveAds" preference holds "true". Rewards and purchase results reach callers through
 * C# events, and the last queried inventory is kept so ConsumeProduct can find purchases.
 */
using System;
using UnityEngine;
using System.Collections;
using OnePF;
using ChartboostSDK;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Tapjoy;
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;


public class AdsManager : MonoBehaviour,IRewardedVideoAdListener, AdsPlacement
{

  
    [Header("Assign Canvas for Popup")]
    public Canvas canvas;
    [Header("Prefab for Popup")]
    public PopUp popUp;

	[Header("Appodeal ID")]
	public string appkey;

	[Header("Chartboost IDs")]
	public string AppID;
	public string AppSignature;

	[Header("Base64 key")]
	public string base64Key;

	[Header("InApps SKUs")]
	public string[] skus;
		

	private bool _isInitialized = false;
    private Inventory _inventory = null;

	/// <summary>
	/// Looks the object up lazily with FindObjectOfType on first access and caches it in _instance
	/// for later calls.
	/// </summary>
	public static AdsManager Instance {
		get { 
			if (_instance == null)			
				_instance = FindObjectOfType<AdsManager>();		
			return _instance;		
		}
	}

	protected static AdsManager _instance=null;
	/// <summary>
	/// Static, so it survives scene loads: the first AdsManager to wake sets it and is kept across
	/// scenes, and any later copy destroys its own game object.
	/// </summary>
	private static bool ObjCreated = false;

	public delegate void OnRewardedVideo(int _valueOfReward,string _rewardAmountType);
	public event OnRewardedVideo OnRewardedVideoCallBack;

	public delegate void OnPurchaseSucceed(string sku);
	public event OnPurchaseSucceed OnPurchaseSucceedCallBack;

	public delegate void OnPurchaseFail(string errorMessage);
	public event OnPurchaseFail OnPurchaseFailCallBack;

	[HideInInspector]
	public int rewardAmount;// value initialization
    /// <summary>
    /// Call counts for the rate-us and remove-ads popups. Both start at 1 so that the first call
    /// shows a popup.
    /// </summary>
    int counter = 1,innercounter=1;

    [HideInInspector]
    public string rewardAmountType = "rewardType";


	void Awake()
	{

		if (ObjCreated == false) {
			DontDestroyOnLoad (gameObject);
			ObjCreated = true;
		} else {
			Destroy (gameObject);
		}
        // Picks the canvas with the highest sortingOrder. Because the test is >=, a tie goes to
        // the later canvas in the array. Because the search starts at 0, a canvas with a negative
        // order is never chosen. For example, orders 0, 5 and 5 give the last canvas of order 5.
        if(canvas==null)
        {
            float highestNumber = 0;
            var array = FindObjectsOfType<Canvas>();
            foreach (var item in array)
            {
                if(item.sortingOrder>=highestNumber)
                {
                    highestNumber = item.sortingOrder;
                    canvas = item;

                }
            }
        }
        
        
    }

	void OnEnable(){

		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;	
	}

	void OnDisable()
	{
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
		
    // Use this for initialization
    void Start()
    {
		// Maps each SKU to the same name for the Google store, so callers use the same SKU strings
		// that the store uses.
		for (int i = 0; i < skus.Length; i++) {
			OpenIAB.mapSku (skus [i], OpenIAB_Android.STORE_GOOGLE, skus [i]);
		}

		// Chartboost is turned off inside Appodeal because StartChartboost drives Chartboost
		// directly.
		Appodeal.disableNetwork("chartboost");
		Appodeal.disableLocationPermissionCheck ();
		Appodeal.initialize (appkey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO );
		Appodeal.setRewardedVideoCallbacks (this);
		Appodeal.setSmartBanners (true);

		StartChartboost ();

		// billingSupportedEvent also sets _isInitialized. Start itself only calls OpenIAB.init
		// when the flag is still false.
		if (!_isInitialized) {
			InitilaizeOpenIAB ();
			_isInitialized = true;
		}
    }

	void InitilaizeOpenIAB(){

		// The same base64 key is registered for the Google, Yandex and SlideMe stores. Only Google
		// is listed as available and preferred.
		var keyGoogle = base64Key;
		var keyYandex = base64Key;

		var keySlideme = base64Key;

		var options = new Options ();
		// The wait is 60 s for an inventory check and 10 s for store discovery. The inventory
		// check at init is off, so _inventory stays null until a query succeeds.
		options.checkInventoryTimeoutMs = 60000; 
		options.discoveryTimeoutMs = 10000;
		options.checkInventory = false;
		options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE};
		options.availableStoreNames = new string[] {  OpenIAB_Android.STORE_GOOGLE };
		options.storeKeys = new System.Collections.Generic.Dictionary<string, string> {
			{ OpenIAB_Android.STORE_GOOGLE, keyGoogle },
			{ OpenIAB_Android.STORE_YANDEX, keyYandex },
			{ OpenIAB_Android.STORE_SLIDEME, keySlideme }, };
		options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

		OpenIAB.init(options);
	}


	public void PurchaseProduct(string sku){
        OpenIAB.purchaseProduct (sku,string.Empty);
	}

	public void ConsumeProduct(string sku){
        // This needs an inventory from an earlier query, either QueryInventory or the refresh
        // after a purchase. Otherwise nothing is consumed.
        if (_inventory != null && _inventory.HasPurchase(sku))
        {
            OpenIAB.consumeProduct(_inventory.GetPurchase(sku));
        }
        
	}

	public void QueryInventory(string sku)
	{
		OpenIAB.queryInventory(new string[] { sku});
	}
   

	void ShowInterstitial(){
		if(PlayerPrefs.GetString("RemoveAds").Equals("true")){
			return;
		}

		if (Appodeal.isLoaded (Appodeal.INTERSTITIAL)) {
			Appodeal.show (Appodeal.INTERSTITIAL);
		} 

	}

	public void ShowRewardedVideo(int reward,string rewardType){
		// The reward is stored only if a video was loaded and shown. If none was loaded, nothing
		// changes and no reward event follows.
		if (Appodeal.isLoaded (Appodeal.REWARDED_VIDEO)) {
			Appodeal.show(Appodeal.REWARDED_VIDEO);

			//store the amount value and type of 
			rewardAmount = reward;
			rewardAmountType = rewardType;
		} 
	}


	public void ShowBanner(){
		if(PlayerPrefs.GetString("RemoveAds").Equals("true"))
		{
			return;
		}
		else if (Appodeal.isLoaded (Appodeal.BANNER))
		{
			Appodeal.show (Appodeal.BANNER_BOTTOM);
		}
			
		
	}

	public void HideBanner(){
		Appodeal.hide (Appodeal.BANNER);
	}

	public bool HasRewardedVideo()
	{
		// Reports only whether Appodeal has a rewarded video loaded.
		if (Appodeal.isLoaded (Appodeal.REWARDED_VIDEO)) {
			return true;
		} else {
			return false; 
		}
	}
    /// <summary>
    /// Appodeal Rewarded video callbacks
    /// </summary>
    #region rewarded

	public void onRewardedVideoLoaded () {}
	public void onRewardedVideoFailedToLoad () {}
	public void onRewardedVideoShown () {}
	public void onRewardedVideoClosed () {}

	/// <summary>
	/// Ignores the SDK's amount and name and raises the stored values instead. For example,
	/// ShowRewardedVideo(50, "coins") leads to OnRewardedVideoCallBack(50, "coins").
	/// </summary>
	public void onRewardedVideoFinished (int amount, string name) {

		if (OnRewardedVideoCallBack != null) {
			OnRewardedVideoCallBack (rewardAmount,rewardAmountType);
		}
	}
	public void onRewardedVideoClosed (bool Finished) {}
    #endregion
    /// <summary>
    /// Pop Ups
    /// </summary>
	#region PopUps
    // A canvas of an earlier scene is gone after a load; the popups then take the one with the
    // highest sortingOrder in this scene, by the rule of Awake.
    Transform PopUpParent()
    {
        // Same rule as Awake, except the starting bar is the order of the canvas found so far.
        // With no canvas of order 0 or more, canvas stays null.
        if (canvas == null)
        {
            foreach (var item in FindObjectsOfType<Canvas>())
            {
                if (item.sortingOrder >= (canvas == null ? 0 : canvas.sortingOrder))
                    canvas = item;
            }
        }
        return canvas.transform;
    }

    public void ShowRateUsPopUp(){
        // The "RateUsClicked" preference holding "true" stops this popup for good.
        if (PlayerPrefs.GetString("RateUsClicked").Equals("true"))
        {
        
            Debug.Log("User has rated this app, No need to show this pop up any more");
            return;
        }
  
        // Shows on the 1st, 3rd, 7th, 10th and 13th call in a session, then never again. The 5th
        // call, for instance, only increments counter.
        if (counter == 1 || counter == 3 || counter == 7 || counter == 10 || counter == 13)
        {
            var pop = Instantiate(popUp, Vector3.zero, Quaternion.identity);
			pop.transform.SetParent(PopUpParent(),false);
            pop.SetPopUpDetails("RateUsPopPop","Rate Us","yes","no","do you want to rate this game?");

            print("value of counter" + counter);
        }

        counter++;
    }

    public void ShowRemoveAdsPopUp()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            Debug.Log("Remove Ads has been purchased, No need to show this pop up any more");
            return;
        }


        //for once only
        if (PlayerPrefs.GetInt("check") != 0)
        {
            return;
        }

        PlayerPrefs.SetInt("check", (PlayerPrefs.GetInt("check", 0) + 1));
        
        if (PlayerPrefs.GetInt("check") == 3 )
        {
          
            PlayerPrefs.SetInt("check",0);
          
        }
        // Uses the same call pattern as the rate-us popup, with its own counter.
        if (innercounter == 1 || innercounter == 3 || innercounter == 7 || innercounter == 10 || innercounter == 13)
        {

            var pop2 = Instantiate(popUp, Vector3.zero, Quaternion.identity);
			pop2.transform.SetParent(PopUpParent(),false);
            pop2.SetPopUpDetails("RemoveAdsPopPop", "Remove Ads", "yes","later", "do you want to remove ads from this game?");

        }

        innercounter++;
    }

    #endregion
    /// <summary>
    /// other PopUps
    /// </summary>
    public void ShowPopUp(string popUpName,string heading,string positiveButtonText,string negativeButtonText=""
        ,string instruction="")
    {

        // Created at the prefab's own transform. SetParent with false then keeps the popup's local
        // layout under the canvas.
        var pop = Instantiate(popUp);
		pop.transform.SetParent(PopUpParent(),false);
        // With no negative text, the four-argument form gets the instruction. Otherwise both texts
        // are passed on, even an empty instruction.
        if (negativeButtonText == string.Empty)
        {
            pop.SetPopUpDetails(popUpName, heading, positiveButtonText,instruction);
        }
        else
        {
            pop.SetPopUpDetails(popUpName, heading, positiveButtonText, negativeButtonText, instruction);
        }
    }


    #region ChartBoost
    void StartChartboost()
    {
	    // Auto-caching is on and both ad types are cached at the default location, so an
	    // interstitial can be ready when first asked for.
	    Chartboost.CreateWithAppId(AppID, AppSignature);
        Chartboost.setAutoCacheAds(true);

		Chartboost.cacheInterstitial(CBLocation.Default);
		Chartboost.cacheRewardedVideo (CBLocation.Default);
        //Subscribe to what happens after an interstitial has been dismissed
		Chartboost.didCloseInterstitial += Chartboost_didCloseInterstitial;
			
    }

	void Chartboost_didCloseInterstitial(CBLocation obj)
	{
		// Caches again after each close, so the next showInterstitial call has an ad to use.
		Chartboost.cacheInterstitial (CBLocation.Default); 
		Chartboost.cacheRewardedVideo(CBLocation.Default); 
		print ("CloseChartBoost_Interstitial"); 
	}

	void ShowChartBoost_Interstitial()
    {
		if(PlayerPrefs.GetString("RemoveAds").Equals("true")){
			return;
		}
		else {
			Chartboost.showInterstitial(CBLocation.Default);
			print ("ShowChartBoost_Interstitial");
		}
    }

    bool HasChartBoostInterstitial()
    {
		if (Chartboost.hasInterstitial (CBLocation.Default)) {
			return true;
		}
        else
        {
            return false;
        }
    }

	/// <summary>
	/// Tries Chartboost first, then waits 2 seconds. If no Chartboost view is visible, none is
	/// cached, and Appodeal has an interstitial loaded, Appodeal shows one instead.
	/// </summary>
	IEnumerator ChartboostCouroutine(){
		Debug.Log ("Chartboost working");
		Chartboost.showInterstitial (CBLocation.Default);
		yield return new WaitForSeconds (2f);
		if(!Chartboost.isAnyViewVisible() && !Chartboost.hasInterstitial(CBLocation.Default)  && Appodeal.isLoaded(Appodeal.INTERSTITIAL)){
			Appodeal.show (Appodeal.INTERSTITIAL);
		} 
	}

    #endregion

    //ADS Special Condition

    void SpecialAds_AppodealPriority()
    {
		if(PlayerPrefs.GetString("RemoveAds").Equals("true")){
			return;
		}
		// The "FirstSessionCompleted" preference defaults to "false", so no interstitial appears
		// until something stores another value.
		if (PlayerPrefs.GetString ("FirstSessionCompleted", "false") == "false") {
			return;
		}
		// Appodeal is used when loaded. Otherwise Chartboost is called without checking for a
		// cached ad.
		if (Appodeal.isLoaded (Appodeal.INTERSTITIAL)) {
			Appodeal.show (Appodeal.INTERSTITIAL);
		} else {
			Chartboost.showInterstitial(CBLocation.Default);
			print ("ShowChartBoost_Interstitial");
		}
    }

    void SpecialAds_ChartboostPriority()
    {
		if (PlayerPrefs.GetString ("RemoveAds").Equals ("true")) {
			return;
		}
		if (PlayerPrefs.GetString ("FirstSessionCompleted", "false") == "false") {
			return;
		}
		StartCoroutine (ChartboostCouroutine());	
    }

    void SpecialAds_RandomPriority()
    {
		if(PlayerPrefs.GetString("RemoveAds").Equals("true")){
			return;
		}
        int request;
        // The integer form of Range excludes the upper bound, so request is 0 or 1, each chosen
        // half the time. Unlike the other two routes, this one does not check the first-session
        // preference.
        request = UnityEngine.Random.Range(0, 2);

        if(request == 0)
        {
            if (Chartboost.hasInterstitial(CBLocation.Default))
            {
				Chartboost.showInterstitial(CBLocation.Default);
            }
        }
        else
        {
				if (Appodeal.isLoaded (Appodeal.INTERSTITIAL)) {
					Appodeal.show (Appodeal.INTERSTITIAL);
				}
		}

    }



    //Used for IntheAPP Services

	private void billingSupportedEvent() {
		_isInitialized = true;
		Debug.Log("billingSupportedEvent");
	}
	private void billingNotSupportedEvent(string error) {
        Debug.Log("billingNotSupportedEvent: " + error);
        
	}
	/// <summary>
	/// A null inventory leaves the previous _inventory in place.
	/// </summary>
	private void queryInventorySucceededEvent(Inventory inventory) {
		Debug.Log("queryInventorySucceededEvent: " + inventory);
        if (inventory != null)
        {
            _inventory = inventory;
        }
	}
	private void queryInventoryFailedEvent(string error) {
        Debug.Log("queryInventoryFailedEvent: " + error);
	}
	private void purchaseSucceededEvent(Purchase purchase) {
		Debug.Log("purchaseSucceededEvent: " + purchase.Sku);
		if (OnPurchaseSucceedCallBack != null) {
			OnPurchaseSucceedCallBack (purchase.Sku);
		}
		// Refreshes the inventory after a purchase so that ConsumeProduct can find the new
		// purchase.
		OpenIAB.queryInventory ();
	}
    private void purchaseFailedEvent(int errorCode, string errorMessage) {
		Debug.Log("purchaseFailedEvent: " + errorMessage);
		if (OnPurchaseFailCallBack != null) {
			OnPurchaseFailCallBack (errorMessage);
		}
	}
    private void consumePurchaseSucceededEvent(Purchase purchase) {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }
    private void consumePurchaseFailedEvent(string error) {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }

	/// <summary>
	/// Pause, complete, replay, main menu, next and loading use the Appodeal-first route. Fail,
	/// more games, settings and exit use the Chartboost-first route.
	/// </summary>
	public void OnGamePause(){
		SpecialAds_AppodealPriority ();
	}

	public void OnGameComplete(){
		SpecialAds_AppodealPriority ();
	}

	public void OnGameFail(){
		SpecialAds_ChartboostPriority ();
	}

	public void OnMoreGames(){
		SpecialAds_ChartboostPriority ();
	}

	public void OnSettings(){
		SpecialAds_ChartboostPriority ();
	}

	public void OnReplayButton(){
		SpecialAds_AppodealPriority ();
	}

	public void OnMainMenuButton(){
		SpecialAds_AppodealPriority ();
	}

	public void OnNextButton(){
		SpecialAds_AppodealPriority ();
	}

	public void OnLoadingGameplay(){
		SpecialAds_AppodealPriority ();
	}

	public void OnExit(){
		SpecialAds_ChartboostPriority ();
	}

	public void SetEvent(string EventName){
		// Passes the event name, with or without its data dictionary, straight to Unity Analytics
		// as a custom event.
		Analytics.CustomEvent (EventName);
	}

	public void SetEventWithParam(string EventName,IDictionary < string, object > EventData){
		Analytics.CustomEvent (EventName, EventData); 
	}

    }
