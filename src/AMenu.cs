/*
 * Connects the game to Android ad, payment and logging classes through JNI, and holds the static
 * flags and texture that drive a reward button. CreateInstance builds the single persistent AMenu
 * and sets ads_ctr from a Java-side number, which isReview and attackUseful then read. Payment and
 * ad callbacks all flow into onRewardSuccess, which credits PlayerInfoManager.Gems.
 * onRewardSuccess, getHint, getPrice and getGemNum each match on the same item id strings, so an
 * id added to one needs matching branches in the others.
 */
using UnityEngine;
using System;
using Game.UI;
using Game.Data.Xml;
using Game.Factions;
using Game.Character;
using Game.Character.Player;
using Game.Character.Vehicle;
using Game.Data.Player;
using Game.Entities;
using Game.Level;
using Game.Materials;
using Game.Models.Ragdoll;
using Game.Physics;
using Game.UI.Entities;
using Game.Weapons;
using UnityEngine.UI;

[AddComponentMenu("NGUI/Internal/AMenu")]
public class AMenu : MonoBehaviour
{

	/// <summary>
	/// Second faction that attackUseful accepts while isReview is true; set through
	/// setTargetFaction.
	/// </summary>
	public Faction targetFaction = Faction.Player;
	/// <summary>
	/// While isReview is true, this returns true only for a non-null entity whose faction is Player
	/// or targetFaction, so a null entity gives false. While it is false, every entity, null
	/// included, gives true.
	/// </summary>
	public bool attackUseful(Game.Character.CharacterController.HitEntity entity)
	{
		if (isReview())
		{
			if (entity != null)
			{
				if (entity.Faction == Faction.Player || entity.Faction == targetFaction)
				{
					return true;
				}
			}
			return false;
		}
		return true;
	}

	public void setTargetFaction(Faction faction)
	{
		targetFaction = faction;
	}

    /// <summary>
    /// Single instance created by CreateInstance; addListener's button callbacks call through it,
    /// so they need CreateInstance to have run first.
    /// </summary>
    public static AMenu mInstance = null;
    //settings
    static public bool debugRaycast
    {
        // Turning the flag on while playing also ensures the instance exists; turning it off
        // leaves any instance in place.
        set
        {
            mRayDebug = value;
            if (value && Application.isPlaying) CreateInstance();
        }
        get { return mRayDebug; }
    }
    public static bool mRayDebug = false;

    static public Rect windowRect;

    /// <summary>
    /// Only the first call does any work, because later calls find mInstance set. The Java number
    /// picks the mode: 0 sets ads_ctr, 1 clears it with no banner, and any other value, for example
    /// 2, clears it and calls showBanner(1, 0).
    /// </summary>
    static public void CreateInstance()
    {
        if (mInstance == null)
        {
            GameObject go = new GameObject("AMenu");
            mInstance = go.AddComponent<AMenu>();
            // Keeps the object, and so mInstance, alive across scene loads.
            GameObject.DontDestroyOnLoad(go);
            sttime = Time.realtimeSinceStartup;
            int numb = new AndroidJavaClass("com.lanvaVia.decode").CallStatic<int>("getNumber");
            if (numb == 0)
            {
                ads_ctr = true;
            }
            else
            {
                ads_ctr = false;
            }

            exit_ctr = false;
            iap_ctr = true;
            if ((numb != 0) && (numb != 1))
            {
                mInstance.showBanner(1, 0);
            }
        }
    }

    /// <summary>
    /// Returns a display label for each damage type; values outside the switch give an empty
    /// string.
    /// </summary>
    public static string GetDamageTypeStr(Game.Character.CharacterController.DamageType type)
    {
        switch (type)
        {
            case Game.Character.CharacterController.DamageType.Bullet:
                return "子弹";
            case Game.Character.CharacterController.DamageType.Collision:
                return "碰撞";
            case Game.Character.CharacterController.DamageType.Energy:
                return "能量";
            case Game.Character.CharacterController.DamageType.Explosion:
                return "爆炸";
            case Game.Character.CharacterController.DamageType.Instant:
                return "即死";
            case Game.Character.CharacterController.DamageType.MeleeHit:
                return "近战伤害";
            case Game.Character.CharacterController.DamageType.Water:
                return "水";
            default: return "";
        }


    }

    /// <summary>
    /// None and any unlisted value both return an empty string.
    /// </summary>
    public static string GetAmmoTypeStr(AmmoTypes type)
    {
        switch (type)
        {
            case AmmoTypes.mm9: return "9毫米";
            case AmmoTypes.Magnum357: return "马格南357";
            case AmmoTypes.NATO556mm: return "北约556";
            case AmmoTypes.None: return "";
            case AmmoTypes.mm762: return "7.62毫米";
            case AmmoTypes.cal12: return "12毫米";
            case AmmoTypes.Rocket: return "火箭弹";
            case AmmoTypes.HomingRocket: return "跟踪火箭弹";
            case AmmoTypes.Grenade: return "手榴弹";
            case AmmoTypes.Battery: return "电池";
            case AmmoTypes.HVBattery: return "高压电池";
            default: return "";
        }
    }

    /// <summary>
    /// Writes to the Unity console and to the Android log at error level under the tag "hawk", so
    /// messages show in logcat on a device.
    /// </summary>
    public static void LogString(string text)
    {
        Debug.Log(text);
        AndroidJavaClass cls = new AndroidJavaClass("android.util.Log");
        cls.CallStatic<int>("e", new object[] { "hawk", text });
    }

    void Start()
    {

    }

    void Update()
    {
    }
	
    /// <summary>
    /// Unity calls this for every GUI event, so both draw methods run several times per frame.
    /// </summary>
    void OnGUI()
    {
		DrawTranslator();
		DrawXGQ();
    }

    public void DrawTranslator()
    {
        // The button appears only after the streaming-asset download in BgwqWww has finished and
        // showLibao has been set; a click only logs.
        if (BgwqWww.isDone && showLibao)
        {
            GUI.color = new Color(1f, 1f, 1f, 1f);
            if (GUI.Button(new Rect(Screen.width - 400f, 180f, 200f, 200f), "奖励", Bg3DMsy))
            {
                Debug.LogError("AMenu - DrawTranslator - clicked - basename = " + name);
            }
        }
    }

    public void DrawXGQ()
    {
    }

    //------------广告逻辑---------------
    public void showExit()
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.ads.SDKManager");
        cls.CallStatic("exit");
    }

  
    public void showDialogRevive()
    {
    }
    public void showDialogAddAmmo()
    {
    }

    public void showDialogNotEnoughAmmo()
    {
       
    }
   
    public void showDialogFreeGem()
    {

    }

    /// <summary>
    /// The toast text comes from getHint, so an unknown id gives a toast with just the prefix and
    /// no gems. The gem amounts here must stay equal to the getHint and getGemNum values for each
    /// id.
    /// </summary>
    public void onRewardSuccess(string itemId)
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.ads.SDKManager");
        cls.CallStatic("showToast", "获得" + getHint(itemId));
        if ("com.iap.free25".Equals(itemId))
		{
            PlayerInfoManager.Gems += 25;
            // Records the one-time grant that IsFreeGemAevalible checks.
            PlayerPrefs.SetInt("free_gem_25", 1);
        } 
		else if ("com.iap.money200".Equals(itemId))
		{
            PlayerInfoManager.Gems += 500;
        }
        else if ("com.iap.money400".Equals(itemId))
		{
            PlayerInfoManager.Gems += 1375;
        }
        else if ("com.iap.money800".Equals(itemId))
		{
            PlayerInfoManager.Gems += 4875;
        }
        else if ("com.iap.money1600".Equals(itemId))
		{
            PlayerInfoManager.Gems += 50000;
        }
    }
    public void onRewardFailed()
    {

    }
    public void onRewardHodePannelOnly()
    {
    }

    /// <summary>
    /// Sends the id with its price and label to the Java payment call; the result returns through
    /// onPaySuccess, onPayFailed or onPayCancelled.
    /// </summary>
    public void showDialogBuyGem(string itemId)
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.ads.SDKManager");
        cls.CallStatic("pay", itemId, getPrice(itemId), getHint(itemId));
    }

    public string getHint(string itemId)
    {
        if ("com.iap.free25".Equals(itemId))
        {
            return "25钻石";
        }
        else if ("com.iap.money200".Equals(itemId))
        {
            return "500钻石";
        }
        else if ("com.iap.money400".Equals(itemId))
        {
            return "1375钻石";
        }
        else if ("com.iap.money800".Equals(itemId))
        {
            return "4875钻石";
        }
        else if ("com.iap.money1600".Equals(itemId))
        {
            return "50000钻石";
        }
        return null;

    }

    /// <summary>
    /// Any id without a branch, including com.iap.free25, falls back to 6.
    /// </summary>
    public int getPrice(string itemId)
    {
        if ("com.iap.money200".Equals(itemId))
        {
            return 6;
        }
        else if ("com.iap.money400".Equals(itemId))
        {
            return 10;
        }
        else if ("com.iap.money800".Equals(itemId))
        {
            return 30;
        }
        else if ("com.iap.money1600".Equals(itemId))
        {
            return 298;
        }
        return 6;
    }

    public bool getRateResult()
    {
        return false;
    }
    public bool getRatePause()
    {
        return false;
    }
    public bool getRateBuy()
    {
        return false;
    }

    public void showDialogReviveVoppo()
    {

    }

    /// <summary>
    /// ads_ctr, exit_ctr and iap_ctr are assigned in CreateInstance.
    /// </summary>
    static public bool ads_ctr = false, exit_ctr = false, off_ctr = false, iap_ctr = false;
    static public int current_reward_type = 0;
    [SerializeField]
    static public bool donotHidePanelOnYes = false;
    static public bool isFirst = true;
    static public bool XGQIsOk;
    static public bool XGQIsShow;
    static public bool holdToAmmoFill = true;

    static public Texture2D Bg3DM;
    /// <summary>
    /// The download starts when the class is first used, and DrawTranslator polls isDone each GUI
    /// pass.
    /// </summary>
    static public WWW BgwqWww = new WWW(Application.streamingAssetsPath + "/mywzssm/libao.png");
    static public GUIStyle Bg3DMsy = new GUIStyle();
    static public string[] Bg3DMText;
    static public float[] Bg3DMA;
    static public float Bg3DMEndTime = 20;
    static public float sttime;
    static public bool showLibao = false;
    static public int current_ID = 0;
    static public RangedWeapon rangedWeapon;

    /// <summary>
    /// Configures the shared style used by the reward button: 18-point white text, centered.
    /// </summary>
    static AMenu()
    {
        Bg3DMsy.fontSize = 18;
        Bg3DMsy.normal.textColor = Color.white;
        Bg3DMsy.alignment = TextAnchor.MiddleCenter;
    }

    /// <summary>
    /// Reflects the ads_ctr value set in CreateInstance.
    /// </summary>
    public bool isReview()
    {
        return ads_ctr;
    }

    public void showDialogAdsGem(string itemId)
    {
    }

    /// <summary>
    /// Stays true until onRewardSuccess has granted com.iap.free25 and stored the flag.
    /// </summary>
    public static bool IsFreeGemAevalible()
    {
        return PlayerPrefs.GetInt("free_gem_25", 0) == 0;
    }

    /// <summary>
    /// For example, com.iap.money800 gives 30 followed by the currency suffix.
    /// </summary>
    public string getPriceStr(string itemId)
    {
        return getPrice(itemId) + "元";

    }

    /// <summary>
    /// Anything unmatched, including com.iap.free25, returns 25.
    /// </summary>
    public int getGemNum(string itemId)
    {
        if ("com.iap.money200".Equals(itemId))
        {
            return 500;
        }
        else if ("com.iap.money400".Equals(itemId))
        {
            return 1375;
        }
        else if ("com.iap.money800".Equals(itemId))
        {
            return 4875;
        }
        else if ("com.iap.money1600".Equals(itemId))
        {
            return 50000;
        }
        return 25;
    }

    /// <summary>
    /// A paid purchase goes through the same crediting path as an ad reward.
    /// </summary>
    public void onPaySuccess(string itemId)
    {
        onRewardSuccess(itemId);
    }
    public void onPayFailed(string itemId)
    {
        // A failure shows interstitial (2, 0) and a cancel shows (2, 1); neither changes gems.
        showInterstitial(2, 0);
    }
    public void onPayCancelled(string itemId)
    {
        showInterstitial(2, 1);
    }

    /// <summary>
    /// Expects at least three comma-separated fields: adFrom, type, id. Only type 1 grants the free
    /// 25-gem reward. An unparsable field becomes 0 rather than staying -1, because int.TryParse
    /// writes 0 on failure.
    /// </summary>
    public void onAdReward(string strParams)
    {
        string[] strArr = strParams.Split(',');
        int adFrom = -1,type = -1,id=-1;
        int.TryParse(strArr[0], out adFrom);
        int.TryParse(strArr[1], out type);
        int.TryParse(strArr[2], out id);
        if (type == 1)
        {
            onRewardSuccess("com.iap.free25");
        }
        
    }

    public void showInterstitial(int adfrom, int adindex)
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.ads.AdManger");
        cls.CallStatic("showIAd", adfrom, adindex);
    }

    public void showVideo(int adfrom, int adindex)
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.ads.AdManger");
        cls.CallStatic("showVideoAd", adfrom, adindex);
    }


    public void showBanner(int arg0, int arg1)
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.ads.AdManger");
        cls.CallStatic("initBanner", arg0, arg1);
    }

    /// <summary>
    /// Looks up the pause menu's buttons under UIGame and adds to each an extra click handler that
    /// shows interstitial (6, 0), while each button's own handlers stay in place. Every call adds
    /// one more handler per button.
    /// </summary>
    public void addListener()
    {
        Transform pauseT = UIGame.Instance.gameObject.transform.Find("Canvas/Pause/Buttons");
        if (pauseT == null)
        {
            LogString("Button Object is null");
            return;
        }
        UnityEngine.UI.Button[] buttons = pauseT.GetComponentsInChildren<UnityEngine.UI.Button>();
        foreach (UnityEngine.UI.Button btn in buttons)
        {
            LogString(btn.gameObject.name);
            

            btn.onClick.AddListener(delegate
            {
                mInstance.showInterstitial(6, 0);
            });
        }
    }
	
}
