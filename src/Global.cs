/*
 * Loads shared game data into static fields when its scene object wakes, and keeps that object
 * across scene loads. Awake records the screen shape, publishes the instance, fetches the ad, GPS
 * and audio components, then runs ItemRead, LoadData, LoadObjects, LoadStrings and SoundLoad in
 * that order. LoadData copies PlayerPrefs values into PlayerData and fills the skin prices.
 * SaveData writes currencies, dragon stacks, skin ownership and six rune levels back under the
 * same keys. OnApplicationFocus pauses a running game when focus is lost, and on return turns the
 * reward and share flags into popups and a quest reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml;
using Assets.Scripts;
using StringReader = Assets.Scripts.StringReader;

public class Global : MonoBehaviour {

    /// <summary>
    /// Set to the latest instance in every Awake, so instance members such as CheckingCoinADTime
    /// are reached through it.
    /// </summary>
    public static Global global;

    /// <summary>
    /// Replaced in Awake by ItemRead("XML/Items"), in the order the item elements appear in the
    /// XML.
    /// </summary>
    public static List<Item> ItemList = new List<Item>();

    public static GameObject ItemList_Item;

    public static ThirdParty_AD AD;

    public static ThirdParty_GPS GPS;

    public static AudioSource soundAudio;

    /// <summary>
    /// Built by LoadStrings with four rows: rows 0 to 2 come from the item description file for the
    /// chosen language, and row 3 comes from Text/Language.
    /// </summary>
    public static string[][] Strings;

    /// <summary>
    /// Indexed like PlayerData.Skin and filled at the end of LoadData with skinNum entries.
    /// </summary>
    public static int[] SkinPrice;

    public static int ADType;

    // 설정값
    public static bool bCreated = false;

    // 아이템 강화 가격
    public static int AttackRune_Price = 100;
    public static int DefenceRune_Price = 100;
    public static int HPRune_Price = 100;
    public static int SpeedRune_Price = 100;
    public static int CritRune_Price = 100;
    public static int CritDMGRune_Price = 100;
    public static int GoldRune_Price = 200;

    // 아이템 강화 수치 강화
    public static float AttackRune_Increase = 0.03f;
    public static float DefenceRune_Increase = 0.03f;
    public static float HPRune_Increase = 0.05f;
    public static float SpeedRune_Increase = 0.02f;
    /// <summary>
    /// Crit uses a whole-number step while every other rune increase is a fraction.
    /// </summary>
    public static int CritRune_Increase = 2;
    public static float CritDMGRune_Increase = 0.05f;
    public static float GoldRune_Increase = 0.05f;

    // 삼위일체 상한
    public static int TearStackMax = 3000;
    public static int TearPrice = 1000;
    public static int TearPrice_2 = 2000;

    /// <summary>
    /// bGetReward, bSharedGame and bGetRewardCoin are not set in this class; OnApplicationFocus
    /// reads each one on focus return and clears it when it acts on it, so each reward is handled
    /// once.
    /// </summary>
    public static bool bGetReward = false;
    public static bool bSharedGame = false;
    public static bool bGetRewardCoin = false;
    public static bool nShowRewardAD = false;
    public static bool bShownCoinAD = false;
    /// <summary>
    /// Set in Awake when the screen is strictly wider than 16:9; nothing here sets it back to
    /// false.
    /// </summary>
    public static bool bLongAspect = false;

    // 사운드
    public static AudioClip LobbySound;
    public static AudioClip StageSound;
    public static AudioClip GetCoinSound;
    public static AudioClip Ezreal_Q_Start;
    public static AudioClip Ezreal_Q_Hit;
    public static AudioClip Ezreal_E;
    public static AudioClip Arcade_Q_Start;
    public static AudioClip Arcade_Q_Hit;
    public static AudioClip Arcade_E;
    public static AudioClip Pulse_Q_Start;
    public static AudioClip Pulse_Q_Hit;
    public static AudioClip Pulse_E;
    public static AudioClip StarGuardian_Q_Start;
    public static AudioClip StarGuardian_Q_Hit;
    public static AudioClip StarGuardian_E;
    public static AudioClip Ezreal_Dead;
    public static AudioClip StattikCharge;
    public static AudioClip StattikSound;
    public static AudioClip ShieldSound;
    public static AudioClip Warning;

    public static GameObject Liandry_Effect;
    public static GameObject Wounds_Effect;
    public static GameObject Deadman_Effect;

    // 게임 시작 시 스킨 수
    int skinNum = 13;

    private void Awake()
    {
        // The float casts avoid integer division; a 2340x1080 screen gives about 2.17, which is
        // above 1.7777778, so bLongAspect becomes true.
        float screenAspect = (float)Screen.width / (float)Screen.height;

        if (screenAspect > 1.7777778f)
        {
            bLongAspect = true;
        }

        global = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;

        // Each GetComponent looks only on this GameObject and gives null if the component is
        // absent there.
        AD = GetComponent<ThirdParty_AD>();
        GPS = GetComponent<ThirdParty_GPS>();
        soundAudio = GetComponent<AudioSource>();

        // bCreated is static, so only the first instance is marked to survive scene loads; a later
        // instance still reassigns the statics and reloads all data below.
        if (bCreated == false)
        {
            DontDestroyOnLoad(transform.gameObject);
            bCreated = true;
        }
        // Runs on each Awake, so every new instance rereads items, PlayerPrefs, prefabs, strings
        // and clips.
        ItemList = ItemRead("XML/Items");
        LoadData();
        LoadObjects();
        LoadStrings();
        SoundLoad();
    }

    void SoundLoad()
    {
        // Resources.Load with an as cast yields null, not an exception, when the path is missing
        // or is not an AudioClip, so a bad path only shows up where the clip is used.
        GetCoinSound = Resources.Load("Audio/GetGoldAD") as AudioClip;

        LobbySound = Resources.Load("Audio/Lobby") as AudioClip;
        StageSound = Resources.Load("Audio/BGM") as AudioClip;
        Ezreal_Q_Start = Resources.Load("Audio/Ezreal_Q_Start") as AudioClip;
        Ezreal_Q_Hit = Resources.Load("Audio/Ezreal_Q_Hit") as AudioClip;
        Ezreal_E = Resources.Load("Audio/Ezreal_Skill") as AudioClip;
        Arcade_Q_Hit = Resources.Load("Audio/Arcade_Q_Hit") as AudioClip;
        Arcade_Q_Start = Resources.Load("Audio/Arcade_Q_Start") as AudioClip;
        Arcade_E = Resources.Load("Audio/Arcade_E_Sound") as AudioClip;
        Pulse_E = Resources.Load("Audio/PulsFire_E_Sound") as AudioClip;
        Pulse_Q_Hit = Resources.Load("Audio/PulsFire_Q_Hit") as AudioClip;
        Pulse_Q_Start = Resources.Load("Audio/PulsFire_Q_Start") as AudioClip;
        StarGuardian_E = Resources.Load("Audio/StarGuardian_E_Sound") as AudioClip;
        StarGuardian_Q_Hit = Resources.Load("Audio/StarGuardian_Q_Hit") as AudioClip;
        StarGuardian_Q_Start = Resources.Load("Audio/StarGuardian_Q_Start") as AudioClip;
        Warning = Resources.Load("Audio/Warning") as AudioClip;
        StattikCharge = Resources.Load("Audio/ChargingStattik") as AudioClip;
        StattikSound = Resources.Load("Audio/Stattik_Hit") as AudioClip;
        ShieldSound = Resources.Load("Audio/Shield") as AudioClip;
        Ezreal_Dead = Resources.Load("Audio/Ezreal_Dead") as AudioClip;
    }

    void LoadObjects()
    {
        // ItemList_Item is the prefab for a list entry; as with the sounds, a wrong path leaves
        // the field null.
        ItemList_Item = Resources.Load("Prefabs/ListItem") as GameObject;
        Liandry_Effect = Resources.Load("Prefabs/Liandry") as GameObject;
        Wounds_Effect = Resources.Load("Prefabs/Wound_Effect") as GameObject;
        Deadman_Effect = Resources.Load("Prefabs/DeadManEffect") as GameObject;
    }

    // XML 아이템 읽기.
    public static List<Item> ItemRead(string filepath)
    {
        // The explicit cast lets a missing asset through as null, and the .text read below then
        // throws NullReferenceException.
        TextAsset textAsset = (TextAsset)Resources.Load(filepath, typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAsset.text);
        
        // The indexer returns the first child element named Items, or null, in which case
        // ChildNodes throws, so the document root must be an Items element.
        XmlElement xmlItems = xmlDoc["Items"];
        
        List<Item> _itemList = new List<Item>();
        // Each child node is cast to XmlElement, so a comment node inside Items throws
        // InvalidCastException; only element children are allowed.
        foreach (XmlElement item in xmlItems.ChildNodes)
        {
            Item I = new Item();
            I.baseName = item.GetAttribute("Name");
            // GetAttribute returns an empty string for a missing attribute, and Convert throws
            // FormatException on it. Every numeric and Passive attribute must therefore be present
            // on each item. Decimals are read with a point whatever the device's culture.
            I.index = System.Convert.ToInt32(item.GetAttribute("Index"));
            I.attack = System.Convert.ToInt32(item.GetAttribute("Attack"));
            I.defence = System.Convert.ToInt32(item.GetAttribute("Defence"));
            I.HP = System.Convert.ToInt32(item.GetAttribute("HP"));
            I.speed = System.Convert.ToSingle(item.GetAttribute("Speed"), System.Globalization.CultureInfo.InvariantCulture);
            I.crit = System.Convert.ToInt32(item.GetAttribute("Crit"));
            I.cool = System.Convert.ToSingle(item.GetAttribute("Cool"), System.Globalization.CultureInfo.InvariantCulture);
            I.lifesteal = System.Convert.ToSingle(item.GetAttribute("Lifesteal"), System.Globalization.CultureInfo.InvariantCulture);
            I.price = System.Convert.ToInt32(item.GetAttribute("Price"));
            I.tier = System.Convert.ToInt32(item.GetAttribute("Tier"));
            // A missing ImageName attribute yields an empty string, with no exception.
            I.imageName = item.GetAttribute("ImageName");
            I.recipe_1 = System.Convert.ToInt32(item.GetAttribute("Recipe_1"));
            I.recipe_2 = System.Convert.ToInt32(item.GetAttribute("Recipe_2"));
            // Convert.ToBoolean accepts True or False in any letter case; a value such as 1 throws
            // FormatException.
            I.passive = System.Convert.ToBoolean(item.GetAttribute("Passive"));

            _itemList.Add(I);
        }
        return _itemList;
    }


    public static void LoadStrings()
    {
        // A new array is made on each call, so earlier rows are replaced rather than merged.
        Strings = new string[4][];

        // Korean selects language 0 and the _KR file, and every other system language selects 1
        // and the _EN file; the same file is read three times, with index 0, 1 and 2.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            PlayerData.Language = 0;
            Strings[0] = StringReader.LoadCSV("Text/ItemDescription_KR", 0);
            Strings[1] = StringReader.LoadCSV("Text/ItemDescription_KR", 1);
            Strings[2] = StringReader.LoadCSV("Text/ItemDescription_KR", 2);
        }
        else
        {
            PlayerData.Language = 1;
            Strings[0] = StringReader.LoadCSV("Text/ItemDescription_EN", 0);
            Strings[1] = StringReader.LoadCSV("Text/ItemDescription_EN", 1);
            Strings[2] = StringReader.LoadCSV("Text/ItemDescription_EN", 2);
        }

         // Uses the PlayerData.Language set just above in either branch, so row 3 always matches
         // the language of rows 0 to 2.
         Strings[3] = StringReader.LoadCSV("Text/Language", PlayerData.Language);
    }

    // 데이터 불러오기
    void LoadData()
    {
        // No default is passed, so RP starts at 0, while Gold starts at 500 on a device with no
        // saved value.
        PlayerData.RP = PlayerPrefs.GetInt("RP");
        PlayerData.Gold = PlayerPrefs.GetInt("Gold", 500);
        PlayerData.RaidPoint = PlayerPrefs.GetInt("RaidPoint", 0);
        PlayerData.TearStack = PlayerPrefs.GetInt("TearStack", 0);
        PlayerData.TearTier = PlayerPrefs.GetInt("TearTier", 0);
        

        PlayerData.bCheckSkip = PlayerPrefs.GetInt("bCheckSkip", 0);

        // The flag is kept as the text true or false; stored text that Convert.ToBoolean cannot
        // parse throws here.
        PlayerData.bDownloadCoin = System.Convert.ToBoolean(PlayerPrefs.GetString("CoinAD", "false"));
        
// 용파티
        PlayerData.DragonFireStack = PlayerPrefs.GetInt("DragonFireStack", 0);
        PlayerData.DragonEarthStack = PlayerPrefs.GetInt("DragonEarthStack", 0);
        PlayerData.DragonWaterStack = PlayerPrefs.GetInt("DragonWaterStack", 0);
        PlayerData.DragonWindStack = PlayerPrefs.GetInt("DragonWindStack", 0);

        // A fresh array on each load; a value of 1 marks an owned skin, which is what CheckAllSkin
        // counts.
        PlayerData.Skin = new int[skinNum];
        for (int i = 0; i < PlayerData.Skin.Length; i++)
        {
            if (i == 0)
            {
                PlayerData.Skin[i] = PlayerPrefs.GetInt("Skin" + i, 1);
            }
            else
            {
                PlayerData.Skin[i] = PlayerPrefs.GetInt("Skin" + i, 0);
            }
        }
        // Forces the first skin to owned even if a stored 0 was read, so index 0 is owned after
        // every load.
        PlayerData.Skin[0] = 1;

        // The default 0 points at the first skin, the one that is always owned.
        PlayerData.selectedSkin = PlayerPrefs.GetInt("SelectedSkin", 0);

        PlayerData.AttackRune_LV = PlayerPrefs.GetInt("AttackRune_LV", 0);
        PlayerData.DefenceRune_LV = PlayerPrefs.GetInt("DefenceRune_LV", 0);
        PlayerData.CritRune_LV = PlayerPrefs.GetInt("CritRune_LV", 0);
        PlayerData.CritDMGRune_LV = PlayerPrefs.GetInt("CritDMGRune_LV", 0);
        PlayerData.SpeedRune_LV = PlayerPrefs.GetInt("SpeedRune_LV", 0);
        PlayerData.HPRune_LV = PlayerPrefs.GetInt("HPRune_LV", 0);
        PlayerData.GoldRune_LV = PlayerPrefs.GetInt("GoldRune_LV", 0);

        PlayerData.bGetStellarFox = PlayerPrefs.GetInt("StellarFox", 0);
        PlayerData.bGetColorDash = PlayerPrefs.GetInt("ColorDash", 0);
        PlayerData.bGetGrab = PlayerPrefs.GetInt("Grab", 0);
        PlayerData.bGetSyndra = PlayerPrefs.GetInt("Syndra", 0);
        PlayerData.bGetKarthus = PlayerPrefs.GetInt("Karthus", 0);

        PlayerData.TotalKill = PlayerPrefs.GetInt("TotalKill", 0);
        PlayerData.TotalDead = PlayerPrefs.GetInt("TotalDead", 0);
        PlayerData.HighScore = PlayerPrefs.GetInt("HighScore", 0);
        PlayerData.Tier = PlayerPrefs.GetInt("Tier", 0);

        PlayerData.Sound = PlayerPrefs.GetInt("Sound", 0);

        PlayerData.JoystickLock = PlayerPrefs.GetInt("JoystickLock", 0);

        // Starts at 6; the share quest in OnApplicationFocus raises it by one, to 7.
        PlayerData.BuyItemCapacity = PlayerPrefs.GetInt("BuyItemCapacity", 6);

        PlayerData.ShowRewardAD = PlayerPrefs.GetInt("ShowRewardAD", 0);

        PlayerData.Quest_1 = PlayerPrefs.GetInt("Quest_1", 0);
        PlayerData.Quest_2 = PlayerPrefs.GetInt("Quest_2", 0);

        SkinPrice = new int[skinNum];
        SkinPrice[0] = 0;
        SkinPrice[1] = 500;
        SkinPrice[2] = 500;
        SkinPrice[3] = 750;
        SkinPrice[4] = 750;
        SkinPrice[5] = 1000;
        SkinPrice[6] = 1000;
        SkinPrice[7] = 1000;
        SkinPrice[8] = 1500;
        SkinPrice[9] = 2000;
        SkinPrice[10] = 2000;
        SkinPrice[11] = 1500;
        SkinPrice[12] = 1500;
    }

    // 데이터 저장
    void SaveData()
    {
        // Writes under the same keys LoadData reads, so a later LoadData restores these values;
        // PlayerData fields not listed here are not written.
        PlayerPrefs.SetInt("RP", PlayerData.RP);
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);
        PlayerPrefs.SetInt("RaidPoint", PlayerData.RaidPoint);
        PlayerPrefs.SetInt("TearStack", PlayerData.TearStack);
        PlayerPrefs.SetInt("TearTier", PlayerData.TearTier);

// 용파티        
        PlayerPrefs.SetInt("DragonFireStack", PlayerData.DragonFireStack);
        PlayerPrefs.SetInt("DragonEarthStack", PlayerData.DragonEarthStack);
        PlayerPrefs.SetInt("DragonWaterStack", PlayerData.DragonWaterStack);
        PlayerPrefs.SetInt("DragonWindStack", PlayerData.DragonWindStack);

        // Loops over PlayerData.Skin, so LoadData must have created that array first.
        for (int i = 0; i < PlayerData.Skin.Length; i++)
        {
            PlayerPrefs.SetInt("Skin" + i, PlayerData.Skin[i]);
        }

        PlayerPrefs.SetInt("AttackRune_LV", PlayerData.AttackRune_LV);
        PlayerPrefs.SetInt("DefenceRune_LV", PlayerData.DefenceRune_LV);
        PlayerPrefs.SetInt("CritRune_LV", PlayerData.CritRune_LV);
        PlayerPrefs.SetInt("CritDMGRune_LV", PlayerData.CritDMGRune_LV);
        PlayerPrefs.SetInt("SpeedRune_LV", PlayerData.SpeedRune_LV);
        PlayerPrefs.SetInt("HPRune_LV", PlayerData.HPRune_LV);
    }

    // 스킨 개수 확인 후 모든 스킨 개수와 같을 때 bool true 반환
    public static bool CheckAllSkin()
    {
        // Only entries equal to exactly 1 count; with 12 of 13 skins owned, num is 12 and the
        // method returns false.
        int num = 0;
        for (int i = 0; i < PlayerData.Skin.Length; i++)
        {
            if (PlayerData.Skin[i] == 1)
            {
                num++;
            }
        }
        if (num == PlayerData.Skin.Length) {
            return true;
        }
        return false;
    }

    // 코인 광고 딜레이
    public void CheckingCoinADTime()
    {
        // The coroutine belongs to this component, so disabling or destroying its GameObject stops
        // the timer before the flag is set.
        StartCoroutine(CheckTime());
    }

    IEnumerator CheckTime()
    {
        // Realtime waiting ignores Time.timeScale, so the 300 seconds (five minutes) still pass
        // while the game is paused at time scale 0.
        yield return new WaitForSecondsRealtime(300);
        bShownCoinAD = true;
    }

    // 포커스(Pause, Play 시)
    private void OnApplicationFocus(bool focus)
    {
        // On focus loss, only a started game that is not already at time scale 0 is paused, so
        // Pause is not called twice.
        if (focus == false)
        {
            if (GameEngine.bGameStart == true)
            {
                if (Time.timeScale != 0)
                {
                    UIManager.uiManager.Pause();
                }
            }
        }
        else
        {
            if (bGetReward == true)
            {
                // Cleared before the popup is built, so a later focus return does not show it
                // again.
                bGetReward = false;

                GameObject ga = Instantiate(Resources.Load("Prefabs/AlarmPopup")) as GameObject;
                // GameObject.Find needs an active object named Camera, or this line throws;
                // position and scale are reset after SetParent so the popup sits centred at unit
                // scale under the camera.
                ga.transform.SetParent(GameObject.Find("Camera").transform);
                ga.transform.localPosition = new Vector3(0, 0, 0);
                ga.transform.localScale = new Vector3(1, 1, 1);
                ga.GetComponent<AlarmPopup>().Popup(1000, true, 0, 0, 0);
            }

            if (bGetRewardCoin == true)
            {
                // The coin reward also hides the engine's AD_Coin object before clearing its flag.
                GameEngine.engine.AD_Coin.SetActive(false);
                bGetRewardCoin = false;

                GameObject ga = Instantiate(Resources.Load("Prefabs/AlarmPopup")) as GameObject;
                ga.transform.SetParent(GameObject.Find("Camera").transform);
                ga.transform.localPosition = new Vector3(0, 0, 0);
                ga.transform.localScale = new Vector3(1, 1, 1);
                ga.GetComponent<AlarmPopup>().Popup(3000, true, 0, 0, 0);
            }

            // The share quest pays out once: Quest_1 becomes 1 and is saved together with the
            // raised capacity, so later focus returns skip this block.
            if (PlayerData.Quest_1 == 0)
            {
                if (bSharedGame == true)
                {
                    bSharedGame = false;

                    PlayerData.Quest_1 = 1;
                    PlayerPrefs.SetInt("Quest_1", PlayerData.Quest_1);

                    PlayerData.BuyItemCapacity += 1;
                    PlayerPrefs.SetInt("BuyItemCapacity", PlayerData.BuyItemCapacity);

                    GameEngine.engine.Quest_1.SetActive(false);
                    GameEngine.engine.QuestGrid.enabled = true;

                    // Called only after BuyItemCapacity has been raised and saved.
                    UIManager.uiManager.GetItemSlot();
                }
            }
        }
    }

    // Home 클릭 후 MultiTask로 실행 시
    private void OnApplicationPause(bool pause)
    {
        
    }
}
