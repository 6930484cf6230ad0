/*
 * Drives the game scene: PlayerData holds the player's long-term progress in static fields, and
 * GameEngine, a MonoBehaviour stored in the static engine field, runs scene setup, the solo and
 * PVP starts, stage clears and restarts. Start resets the static run state, rebuilds the
 * damage-label and hit-effect pools, ranks the player from kills and best stage, and then calls
 * RestartScene, which relaunches the last mode when RestartGame set bRestart before reloading the
 * scene. In solo, SoloGameStart or NextStage spawns a random enemy, StageClear pays gold and banks
 * QStack into TearStack, and ExitGame records the best stage before reloading. Progress is written
 * to PlayerPrefs at each payout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


/// <summary>
/// Static progress shared by every scene for the whole app session; GameEngine writes Gold, Tier,
/// HighScore, TearStack and the coin flag to PlayerPrefs when it changes them.
/// </summary>
public class PlayerData
{
    public static int RP = 0; //점수
    public static int Gold = 0; //골드
    public static int RaidPoint = 0; //보스레이드점수
    public static int TearStack = 0; //티어차징용
    public static int TearTier; //젬 Lv...
    public static int DragonFireStack = 0; //드레곤 영혼 스택
    public static int DragonEarthStack = 0; //드레곤 영혼 스택
    public static int DragonWaterStack = 0; //드레곤 영혼 스택
    public static int DragonWindStack = 0; //드레곤 영혼 스택
    public static bool isBaronBuff = false;
    public static bool isRedBuff = false;
    public static bool isBlueBuff = false;
    public static int[] Skin; //스킨
    public static int selectedSkin = 0; //장착스킨번호
    public static int AttackRune_LV = 0;
    public static int DefenceRune_LV = 0;
    public static int CritRune_LV = 0;
    public static int CritDMGRune_LV = 0;
    public static int SpeedRune_LV = 0;
    public static int HPRune_LV = 0;
    public static int GoldRune_LV = 0;
    public static int bGetStellarFox = 0;
    public static int bGetColorDash = 0;
    public static int bGetGrab = 0;
    public static int bGetSyndra = 0;
    public static int bGetKarthus = 0;
    public static int TotalKill = 0;
    public static int TotalDead = 0;
    public static int HighScore = 0; //솔로모드 최고스테이지
    /// <summary>
    /// Rank from 0 to 7, set by CheckBattleScore; SetSkipText and SoloGameStart map rank n to a
    /// start at stage 2n+1.
    /// </summary>
    public static int Tier = 0; //League of Legend 티어
    public static int Language = 0;
    public static int Sound = 0;
    /// <summary>
    /// When 1, SoloGameStart jumps to the rank's starting stage and SetSkipText shows SkipCheck.
    /// </summary>
    public static int bCheckSkip = 0;
    public static int JoystickLock = 0;
    public static int BuyItemCapacity;
    /// <summary>
    /// Start shows this as a count out of 20 in the second quest's text, e.g. 7 gives (7/20).
    /// </summary>
    public static int ShowRewardAD = 0; //코인광고보상Q스택
    public static int Quest_1 = 0;
    public static int Quest_2 = 0;
    public static bool bDownloadCoin = false;
}

public class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Assigned at the top of Start; other code reaches the running engine through it.
    /// </summary>
    public static GameEngine engine;
    /// <summary>
    /// PlayTime only accrues while this is true; StageClear and GameOver clear it.
    /// </summary>
    public static bool bGameStart = false;
    public static bool bGameOver = false;
    /// <summary>
    /// Update turns this into Time.timeScale 0 or 1 every frame.
    /// </summary>
    public static bool bPause = false;
    public static bool bReadyPlayer_1 = false;
    public static bool bReadyPlayer_2 = false;
    public static bool bReservAD = false;
    public static bool AimTestMode = false;
    /// <summary>
    /// Static lists outlive a scene reload while their objects are destroyed with the scene, so
    /// Start clears them before refilling.
    /// </summary>
    public static List<GameObject> Bullets = new List<GameObject>();
    public static List<DamageLabel> Labels = new List<DamageLabel>();
    public static List<GameObject> HitEffects = new List<GameObject>();
    /// <summary>
    /// Current solo stage, starting at 1; NextStage adds one after each clear.
    /// </summary>
    public static int StageLevel = 1;
    public static float PlayTime = 0f;
    /// <summary>
    /// In-run gold, separate from the persistent PlayerData.Gold; SoloGameStart sets it and
    /// StageClear adds to it.
    /// </summary>
    public static int Gold = 0;
    /// <summary>
    /// Set by RestartGame before reloading; the next Start reads it through RestartScene, which
    /// clears it and relaunches Mode.
    /// </summary>
    public static bool bRestart = false;
    public static bool bContinue = false;

    public static bool bPreventEnemyItemSetting = false;

    public enum GameMode
    {
        Solo,
        PVP
    }
    public static GameMode Mode = GameMode.Solo;

    public static AudioSource audio;
    public static GameObject Player_1;
    public static GameObject Player_2;
    public static GameObject Creature;
    public static GameObject Enemy;
    public static Enemy Enemy_Script;
    public GameObject Background;
    public GameObject CoinParticle;
    public GameObject Arrow_1;
    public GameObject Arrow_2;
    public GameObject Player_1_UI;
    public GameObject Player_2_UI;
    public GameObject Player_1_BuyUI;
    public GameObject Player_2_BuyUI;
    public GameObject SelectModePanel;
    public GameObject BuyPanel;
    public GameObject BuyPanel_Solo;
    public GameObject Solo_PauseButton;
    public GameObject PVP_PauseButton;
    public GameObject BannerAD_Line;
    /// <summary>
    /// Count gathered during a stage; SaveTearStack adds it to PlayerData.TearStack and NextStage
    /// resets it to 0.
    /// </summary>
    public static int QStack = 0;
    public int PVP_Gold = 0;
    public GameObject[] Player_Ezreal;
    public GameObject[] Enemy_Ezreal;
    public GameObject[] ReadyPanel_EnemyEzreals;
    public UILabel BattleScore;
    public UISprite TierIcon;
    public GameObject TierUp_Panel;
    public UISprite TierUp_Tier;
    public UILabel TierUp_Promote;
    public GameObject Skip;
    public UILabel SkipText;
    public GameObject SkipCheck;
    /// <summary>
    /// Index into both Enemy_Ezreal and ReadyPanel_EnemyEzreals, so the ready panel array needs at
    /// least as many entries as Enemy_Ezreal.
    /// </summary>
    public int enemyNum;
    public UIGrid QuestGrid;
    public GameObject Quest_1;
    public UILabel Quest_1_Text;
    public GameObject Quest_2;
    public UILabel Quest_2_Text;
    public GameObject AD_Coin;
    public GameObject LetterBox;
    public bool bAvailableGoldAD = true;

    public bool isTest = false;

    void Start()
    {
        // Assigned before anything else because the quest code below and other scripts reach the
        // engine through this static.
        engine = this;
        audio = GetComponent<AudioSource>();
        // Statics keep their values across SceneManager.LoadScene, so the run state left by the
        // previous scene is reset here.
        StageLevel = 1;
        QStack = 0;
        PlayTime = 0f;
        bGameStart = false;
        bGameOver = false;
        bPause = false;
        bReadyPlayer_1 = false;
        bReadyPlayer_2 = false;
        bContinue = false;
        SoloModeShop.bElixer = false;
        SoloModeShop.ElixerStat = 1f;
        SoloModeShop.bBanshee = false;
        Bullets.Clear();
        Labels.Clear();
        HitEffects.Clear();
        // Each pool starts with four inactive objects and grows on demand in HitEffectPool and
        // LabelPool.
        CreateLabels();
        CreateHitEffects();
        // Runs before RestartScene, while bRestart is still true on a restart reload, so the rank
        // check inside it is skipped on that path.
        CheckBattleScore();
        Global.AD.ShowBanner();
        if (PlayerData.Sound == 0)
        {
            audio.clip = Global.LobbySound;
            audio.Play();
        }
        SetSkipText();
        // Only acts when bRestart is set; otherwise no run is started here.
        RestartScene();
        if (PlayerData.Quest_1 == 1)
        {
            engine.Quest_1.SetActive(false);
            engine.QuestGrid.enabled = true;
        }
        if (PlayerData.Quest_2 >= 3)
        {
            engine.Quest_2.SetActive(false);
            engine.QuestGrid.enabled = true;
        }
        Quest_1_Text.text = Global.Strings[3][102] + Global.Strings[3][104];
        Quest_2_Text.text = Global.Strings[3][103] + "(" + PlayerData.ShowRewardAD + "/" + 20 + ")" + Global.Strings[3][104];

        // Offered only for a Korean system language, before the coin reward was claimed, and once
        // while Global.bShownCoinAD stays true; the panel is pushed onto UIManager.loadedObjects.
        if(Application.systemLanguage == SystemLanguage.Korean&&!PlayerData.bDownloadCoin && !Global.bShownCoinAD)
        {
            Global.bShownCoinAD = true;
            AD_Coin.SetActive(true);
            UIManager.loadedObjects.Add(AD_Coin);
            Global.global.CheckingCoinADTime();
        }
    }

    /// <summary>
    /// Grants 4000 persistent gold and records the claim; bDownloadCoin then keeps Start from
    /// showing the panel again, and it is saved as the bool's string form "True".
    /// </summary>
    public void GoToCoin()
    {
        Global.bGetRewardCoin = true;
        Application.OpenURL("market://details?id=com.Brisavio.Coin");
        PlayerData.Gold += 4000;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);
        PlayerData.bDownloadCoin = true;
        PlayerPrefs.SetString("CoinAD", PlayerData.bDownloadCoin.ToString());
    }

    /// <summary>
    /// Overwrites progress with fixed values; the skin loop starts at 1 so Skin[0] keeps its value,
    /// and Skin must already be allocated.
    /// </summary>
    void TempForScreenshot()
    {
        PlayerData.Gold = 10000;
        for (int i = 1; i < PlayerData.Skin.Length; i++)
        {
            PlayerData.Skin[i] = 1;
        }
        PlayerData.TotalDead = 92;
        PlayerData.TotalKill = 1344;
        PlayerData.HighScore = 25;
        PlayerData.TearStack = 2000;


    }

	/// <summary>
	/// Shows the skip option with the stage it jumps to: rank n gives 2n+1, matching SoloGameStart,
	/// so rank 3 reads 7. Language 0 puts the number before the text, other languages after it.
	/// Rank 0 hides the option, and a rank outside 0 to 7 leaves Skip and its text as they were.
	/// </summary>
	void SetSkipText()
    {
        if(PlayerData.bCheckSkip == 1)
        {
            SkipCheck.SetActive(true);
        }
        else
        {
            SkipCheck.SetActive(false);
        }
        switch (PlayerData.Tier)
        {
            case 0:
                Skip.SetActive(false);
                break;
            case 1:
                Skip.SetActive(true);
                if (PlayerData.Language == 0)
                {
                    SkipText.text = 3 + Global.Strings[3][96];
                }
                else
                {
                    SkipText.text = Global.Strings[3][96] + "3";
                }
                break;
            case 2:
                Skip.SetActive(true);
                if (PlayerData.Language == 0)
                {
                    SkipText.text = 5 + Global.Strings[3][96];
                }
                else
                {
                    SkipText.text = Global.Strings[3][96] + "5";
                }
                break;
            case 3:
                Skip.SetActive(true);
                if (PlayerData.Language == 0)
                {
                    SkipText.text = 7 + Global.Strings[3][96];
                }
                else
                {
                    SkipText.text = Global.Strings[3][96] + "7";
                }
                break;
            case 4:
                Skip.SetActive(true);
                if (PlayerData.Language == 0)
                {
                    SkipText.text = 9 + Global.Strings[3][96];
                }
                else
                {
                    SkipText.text = Global.Strings[3][96] + "9";
                }
                break;
            case 5:
                Skip.SetActive(true);
                if (PlayerData.Language == 0)
                {
                    SkipText.text = 11 + Global.Strings[3][96];
                }
                else
                {
                    SkipText.text = Global.Strings[3][96] + "11";
                }
                break;
            case 6:
                Skip.SetActive(true);
                if (PlayerData.Language == 0)
                {
                    SkipText.text = 13 + Global.Strings[3][96];
                }
                else
                {
                    SkipText.text = Global.Strings[3][96] + "13";
                }
                break;
            case 7:
                Skip.SetActive(true);
                if (PlayerData.Language == 0)
                {
                    SkipText.text = 15 + Global.Strings[3][96];
                }
                else
                {
                    SkipText.text = Global.Strings[3][96] + "15";
                }
                break;


        }
        QuestGrid.enabled = true;
	}

    /// <summary>
    /// Builds the score label, updates the rank, then reports leaderboards and achievements.
    /// </summary>
    public void CheckBattleScore()
    {
        // Float division by zero does not throw; it yields infinity, or NaN for 0/0, and the next
        // line replaces that with the kill count. Example: 1344 kills and 92 deaths show about
        // 14.6.
        float winLoss = (float)PlayerData.TotalKill / (float)PlayerData.TotalDead;
        if (PlayerData.TotalDead == 0) winLoss = PlayerData.TotalKill;
        BattleScore.text = PlayerData.TotalKill + Global.Strings[3][11] + PlayerData.TotalDead + Global.Strings[3][12] + PlayerData.HighScore + Global.Strings[3][13] + "\n" + Global.Strings[3][106] + winLoss;
        // Skipped during a restart reload, so no rank-up panel appears while a run is being
        // relaunched.
        if (!bRestart)
        {
            // Thresholds are tested from highest to lowest and the first met wins; kills and best
            // stage must both reach it. Tier is overwritten with that rank even if it is below the
            // stored one, while the panel opens only when the rank rises. If none is met, Tier
            // stays as it was. Example: 250 kills with best stage 15 miss diamond's 17 and land on
            // platinum, rank 4.
            if ((PlayerData.TotalKill >= 1500) && (PlayerData.HighScore >= 30))
            {
                if (PlayerData.Tier < 7)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_challenger";
                    TierUp_Promote.text = Global.Strings[3][69];
                }
                PlayerData.Tier = 7;
                TierIcon.spriteName = "tier_challenger";


            }
            else if ((PlayerData.TotalKill >= 800) && (PlayerData.HighScore >= 23))
            {
                if (PlayerData.Tier < 6)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_master";
                    TierUp_Promote.text = Global.Strings[3][70];
                }
                PlayerData.Tier = 6;
                TierIcon.spriteName = "tier_master";

            }
            else if ((PlayerData.TotalKill >= 400) && (PlayerData.HighScore >= 17))
            {
                if (PlayerData.Tier < 5)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_diamond";
                    TierUp_Promote.text = Global.Strings[3][71];
                }
                PlayerData.Tier = 5;
                TierIcon.spriteName = "tier_diamond";

            }
            else if ((PlayerData.TotalKill >= 200) && (PlayerData.HighScore >= 12))
            {
                if (PlayerData.Tier < 4)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_platinum";
                    TierUp_Promote.text = Global.Strings[3][72];
                }
                PlayerData.Tier = 4;
                TierIcon.spriteName = "tier_platinum";

            }
            else if ((PlayerData.TotalKill >= 100) && (PlayerData.HighScore >= 8))
            {
                if (PlayerData.Tier < 3)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_gold";
                    TierUp_Promote.text = Global.Strings[3][73];
                }
                PlayerData.Tier = 3;
                TierIcon.spriteName = "tier_gold";
            }
            else if ((PlayerData.TotalKill >= 50) && (PlayerData.HighScore >= 5))
            {
                if (PlayerData.Tier < 2)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_silver";
                    TierUp_Promote.text = Global.Strings[3][74];
                }
                PlayerData.Tier = 2;
                TierIcon.spriteName = "tier_silver";

            }
            else if ((PlayerData.TotalKill >= 20) && (PlayerData.HighScore >= 3))
            {
                if (PlayerData.Tier < 1)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_bronze";
                    TierUp_Promote.text = Global.Strings[3][75];
                }
                PlayerData.Tier = 1;
                TierIcon.spriteName = "tier_bronze";

            }

            // Saved on every non-restart call, even when the rank did not change.
            PlayerPrefs.SetInt("Tier", PlayerData.Tier);
        }



        // Sent on every call, restart included, to boards 0, 1 and 2.
        Global.GPS.SendLeaderBoardScore(PlayerData.HighScore, 0);
        Global.GPS.SendLeaderBoardScore(PlayerData.TotalKill, 1);
        Global.GPS.SendLeaderBoardScore(PlayerData.TotalDead, 2);

        Achivement();
    }

    /// <summary>
    /// Uses the same thresholds as the rank check but tests each on its own, so a player at the top
    /// level reports all seven achievements on every call.
    /// </summary>
    void Achivement()
    {
        if ((PlayerData.TotalKill >= 1500) && (PlayerData.HighScore >= 30))
        {
            Global.GPS.SendAchievementScore("ACHIEVEMENT_ID_CHALLENGER", 100);
        }
        if ((PlayerData.TotalKill >= 800) && (PlayerData.HighScore >= 23))
        {
            Global.GPS.SendAchievementScore("ACHIEVEMENT_ID_MASTER", 100);
        }
        if ((PlayerData.TotalKill >= 400) && (PlayerData.HighScore >= 17))
        {
            Global.GPS.SendAchievementScore("ACHIEVEMENT_ID_DIAMOND", 100);
        }
        if ((PlayerData.TotalKill >= 200) && (PlayerData.HighScore >= 12))
        {
            Global.GPS.SendAchievementScore("ACHIEVEMENT_ID_PLATINUM", 100);
        }
        if ((PlayerData.TotalKill >= 100) && (PlayerData.HighScore >= 8))
        {
            Global.GPS.SendAchievementScore("ACHIEVEMENT_ID_GOLD", 100);
        }
        if ((PlayerData.TotalKill >= 50) && (PlayerData.HighScore >= 5))
        {
            Global.GPS.SendAchievementScore("ACHIEVEMENT_ID_SILVER", 100);
        }
        if ((PlayerData.TotalKill >= 20) && (PlayerData.HighScore >= 3))
        {
            Global.GPS.SendAchievementScore("ACHIEVEMENT_ID_BRONZE", 100);
        }
    }

    /// <summary>
    /// Labels are parented to the object named "Camera"; if none exists, Find returns null and
    /// reading its transform throws.
    /// </summary>
    public void CreateLabels()
    {
        for (int i = 0; i < 4; i++)
        {

            GameObject Label = GameObject.Instantiate(Resources.Load("Prefabs/DamageLabel")) as GameObject;
            Label.transform.SetParent(GameObject.Find("Camera").transform);
            Labels.Add(Label.GetComponent<DamageLabel>());
            Label.SetActive(false);
        }
    }

    /// <summary>
    /// Hit effects are left unparented at the scene root.
    /// </summary>
    public void CreateHitEffects()
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject HitEffect = GameObject.Instantiate(Resources.Load("Prefabs/HitEffect")) as GameObject;
            HitEffects.Add(HitEffect);
            HitEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Reuses the first inactive effect; if all are active it appends a new one, so the pool grows
    /// to the peak number on screen. An empty list does nothing. Example: with four effects all
    /// playing, a fifth is created and placed at pos.
    /// </summary>
    public void HitEffectPool(Vector3 pos)
    {
        if (HitEffects.Count > 0)
        {
            for (int i = 0; i < HitEffects.Count; i++)
            {
                if (!HitEffects[i].activeInHierarchy)
                {
                    HitEffects[i].SetActive(true);
                    HitEffects[i].transform.position = pos;

                    return;
                }
            }

            if (HitEffects[HitEffects.Count - 1].gameObject.activeInHierarchy)
            {



                GameObject HitEffect = GameObject.Instantiate(Resources.Load("Prefabs/HitEffect")) as GameObject;
                HitEffects.Add(HitEffect);



                HitEffects[HitEffects.Count - 1].SetActive(true);
                HitEffects[HitEffects.Count - 1].transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Same reuse and growth rule as HitEffectPool; every field is assigned before Setting() is
    /// called, so a reused label carries this call's values rather than its previous ones.
    /// </summary>
    public void LabelPool(bool bCrit, bool bHeal, bool bGold, bool bMagicDamage, float status, Vector3 pos, int type)
    {
        if (Labels.Count > 0)
        {
            for (int i = 0; i < Labels.Count; i++)
            {
                if (!Labels[i].gameObject.activeInHierarchy)
                {
                    Labels[i].gameObject.SetActive(true);
                    Labels[i].transform.position = pos;
                    Labels[i].Status = status;
                    Labels[i].bCritical = bCrit;
                    Labels[i].bHeal = bHeal;
                    Labels[i].bGold = bGold;
                    Labels[i].bMagicDamage = bMagicDamage;
                    Labels[i].Type = type;
                    Labels[i].Setting();

                    return;
                }
            }

            if (Labels[Labels.Count - 1].gameObject.activeInHierarchy)
            {
                // A new label gets the same camera parent as those made by CreateLabels.
                GameObject Label = GameObject.Instantiate(Resources.Load("Prefabs/DamageLabel")) as GameObject;
                Label.transform.SetParent(GameObject.Find("Camera").transform);
                Labels.Add(Label.GetComponent<DamageLabel>());

                Labels[Labels.Count - 1].gameObject.SetActive(true);
                Labels[Labels.Count - 1].transform.position = pos;
                Labels[Labels.Count - 1].Status = status;
                Labels[Labels.Count - 1].bCritical = bCrit;
                Labels[Labels.Count - 1].bHeal = bHeal;
                Labels[Labels.Count - 1].bGold = bGold;
                Labels[Labels.Count - 1].bMagicDamage = bMagicDamage;
                Labels[Labels.Count - 1].Type = type;
                Labels[Labels.Count - 1].Setting();
            }
        }
    }


    /// <summary>
    /// Time.timeScale is forced every frame, so a value set elsewhere lasts at most until the next
    /// Update; PlayTime uses scaled deltaTime, so it stops growing while paused.
    /// </summary>
    void Update()
    {
        if (bGameStart)
        {
            PlayTime += Time.deltaTime;
        }

        if (bPause)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }



    /// <summary>
    /// Starts a solo run: picks the starting stage and gold, spawns the chosen skin and a random
    /// enemy, makes two bullets and opens the solo shop.
    /// </summary>
    public void SoloGameStart()
    {
        Background.SetActive(true);
        Mode = GameMode.Solo;

        if (PlayerData.bCheckSkip == 1)
        {
            // With skip checked, the run starts at stage 2 * Tier + 1 with the gold the skipped
            // stages pay; a run from stage 1 starts with none. Tier 0 has no case, so StageLevel
            // and Gold keep their current values.
            switch (PlayerData.Tier)
            {
                case 1:
                    StageLevel = 3;
                    // Example: rank 1 gives stage 3 and 300*2 + 2*50 = 700, times 1 + GoldRune_LV
                    // * Global.GoldRune_Increase; at rune level 0 that stays 700.
                    Gold = (int)((300 * (StageLevel - 1) + ((StageLevel - 1) * 50)) * (1 + (PlayerData.GoldRune_LV * Global.GoldRune_Increase)));
                    break;
                case 2:
                    StageLevel = 5;
                    Gold = (int)((300 * (StageLevel - 1) + ((StageLevel - 1) * 50)) * (1 + (PlayerData.GoldRune_LV * Global.GoldRune_Increase)));
                    break;
                case 3:
                    StageLevel = 7;
                    Gold = (int)((300 * (StageLevel - 1) + ((StageLevel - 1) * 50)) * (1 + (PlayerData.GoldRune_LV * Global.GoldRune_Increase)));
                    break;
                case 4:
                    StageLevel = 9;
                    Gold = (int)((300 * (StageLevel - 1) + ((StageLevel - 1) * 50)) * (1 + (PlayerData.GoldRune_LV * Global.GoldRune_Increase)));
                    break;
                case 5:
                    StageLevel = 11;
                    Gold = (int)((300 * (StageLevel - 1) + ((StageLevel - 1) * 50)) * (1 + (PlayerData.GoldRune_LV * Global.GoldRune_Increase)));
                    break;
                case 6:
                    StageLevel = 13;
                    Gold = (int)((300 * (StageLevel - 1) + ((StageLevel - 1) * 50)) * (1 + (PlayerData.GoldRune_LV * Global.GoldRune_Increase)));
                    break;
                case 7:
                    StageLevel = 15;
                    Gold = (int)((300 * (StageLevel - 1) + ((StageLevel - 1) * 50)) * (1 + (PlayerData.GoldRune_LV * Global.GoldRune_Increase)));
                    break;
            }
        }
        else
        {
            StageLevel = 1;
            Gold = 0;
        }


        Solo_PauseButton.SetActive(true);
        PVP_PauseButton.SetActive(false);
        // selectedSkin indexes Player_Ezreal, so it must be below that array's length.
        Player_1 = Instantiate(Player_Ezreal[PlayerData.selectedSkin]);
        // Player goes on layer 8 at the bottom, y -6.5; the enemy is placed opposite at y 6.5.
        Player_1.layer = 8;
        Player_1.transform.position = new Vector3(0f, -6.5f, 0f);
        Player_1.transform.localScale = new Vector3(Player_1.transform.localScale.x, Player_1.transform.localScale.y, Player_1.transform.localScale.z);

        // When bRestart is true, enemyNum keeps its current value instead of being rolled.
        if (!bRestart)
        {
            // The enemy pool widens with the stage: integer Random.Range excludes its max, so
            // stage 2 picks index 0 or 1, and from stage Enemy_Ezreal.Length on any entry can
            // appear.
            if (StageLevel >= Enemy_Ezreal.Length)
            {
                enemyNum = Random.Range(0, (Enemy_Ezreal.Length));
            }
            else
            {
                enemyNum = Random.Range(0, StageLevel);
            }
        }
        Enemy = Instantiate(Enemy_Ezreal[enemyNum]);
        Enemy.transform.position = new Vector3(0f, 6.5f, 0f);
        Enemy.GetComponent<Enemy>().StartSetting();



        // Only the chosen enemy's portrait stays on in the ready panel.
        for (int i = 0; i < ReadyPanel_EnemyEzreals.Length; i++)
        {
            ReadyPanel_EnemyEzreals[i].SetActive(false);
        }
        ReadyPanel_EnemyEzreals[enemyNum].SetActive(true);

        Player_1_UI.SetActive(true);
        Player_2_UI.SetActive(false);

        Player_2_BuyUI.SetActive(false);


        // Two bullets are appended to the list and entries 0 and 1 are deactivated.
        for (int i = 0; i < 2; i++)
        {
            Bullets.Add((GameObject.Instantiate(Resources.Load("Prefabs/Bullet")) as GameObject));
            Bullets[i].SetActive(false);
        }

        // Solo has no second player, so player 2 counts as ready from the start.
        bReadyPlayer_2 = true;
        SelectModePanel.SetActive(false);

        // Replaces the top entry of UIManager.loadedObjects with the shop; RemoveAt throws if the
        // list is empty.
        UIManager.loadedObjects.RemoveAt(UIManager.loadedObjects.Count - 1);
        BuyPanel_Solo.SetActive(true);
        UIManager.loadedObjects.Add(BuyPanel_Solo);


        bRestart = false;
    }

    /// <summary>
    /// Starts a PVP match: hides the banner and its line, gives 10000 PVP_Gold, shows both players'
    /// UIs and opens the shared BuyPanel in place of the top loaded object.
    /// </summary>
    public void PVPGameStart()
    {
        Background.SetActive(true);
        BannerAD_Line.SetActive(false);
        Global.AD.HideBanner();
        Solo_PauseButton.SetActive(false);
        PVP_PauseButton.SetActive(true);
        Mode = GameMode.PVP;
        PVP_Gold= 10000;

        Player_1_UI.SetActive(true);
        Player_2_UI.SetActive(true);

        for (int i = 0; i < 2; i++)
        {
            Bullets.Add((GameObject.Instantiate(Resources.Load("Prefabs/Bullet")) as GameObject));
            Bullets[i].SetActive(false);
        }
        SelectModePanel.SetActive(false);
        UIManager.loadedObjects.RemoveAt(UIManager.loadedObjects.Count - 1);
        BuyPanel.SetActive(true);
        UIManager.loadedObjects.Add(BuyPanel);
    }

    /// <summary>
    /// Dispatches on the pressed button's name; any other name does nothing.
    /// </summary>
    public void ModeSelect(GameObject press)
    {
        if (press.gameObject.name == "btn_Solo")
        {
            SoloGameStart();
        }
        else if (press.gameObject.name == "btn_PVP")
        {
            PVPGameStart();
        }

    }

    /// <summary>
    /// Ends a won stage: clears run flags, pays in-run and persistent gold and banks QStack.
    /// </summary>
    public void StageClear()
    {
        PVP_PauseButton.SetActive(false);
        Solo_PauseButton.SetActive(false);
        bGameStart = false;
        bGameOver = false;
        bReadyPlayer_1 = false;
        // Example: stage 5 at rune level 0 adds 300 + 4*50 = 500.
        Gold += (int)((300 + ((StageLevel - 1) * 50)) * (1 + (PlayerData.GoldRune_LV * Global.GoldRune_Increase)));
        SaveTearStack();
        // Persistent gold: stage 5 after 40 s of play adds 10 + 15 + 20 = 45; PlayTime * 0.5 is
        // truncated.
        PlayerData.Gold += 10 + StageLevel * 3 + (int)(PlayTime * 0.5f);
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);

    }

    public void NextStage()
    {
        Destroy(Enemy);

        // Each panel is hidden and its tweens rewound and re-enabled, so they play from the start
        // the next time it shows.
        UIManager.uiManager.Victory_Panel.SetActive(false);
        UIManager.uiManager.Victory_Panel.GetComponent<UIPanel>().alpha = 0f;
        UIManager.uiManager.Victory_Panel.GetComponent<TweenAlpha>().ResetToBeginning();
        UIManager.uiManager.Victory_Panel.GetComponent<TweenAlpha>().enabled = true;
        UIManager.uiManager.Victory_Panel.transform.localPosition = new Vector3(0f, -50f, 0f);
        UIManager.uiManager.Victory_Panel.GetComponent<TweenPosition>().ResetToBeginning();
        UIManager.uiManager.Victory_Panel.GetComponent<TweenPosition>().enabled = true;

        UIManager.uiManager.Victory_ButtonPanel.GetComponent<UIPanel>().alpha = 0f;
        UIManager.uiManager.Victory_ButtonPanel.GetComponent<TweenAlpha>().ResetToBeginning();
        UIManager.uiManager.Victory_ButtonPanel.GetComponent<TweenAlpha>().enabled = true;

        UIManager.uiManager.Victory_Reward.GetComponent<TweenScale>().ResetToBeginning();
        UIManager.uiManager.Victory_Reward.transform.localScale = new Vector3(1f, 0f, 1f);
        UIManager.uiManager.Victory_Reward.GetComponent<TweenScale>().enabled = true;

        BuyPanel_Solo.GetComponent<SoloModeShop>().Btn_AD.enabled = true;
        BuyPanel_Solo.GetComponent<SoloModeShop>().Btn_AD.GetComponent<UISprite>().alpha = 1f;

        // Uses StageLevel before the increment below, so leaving stage 5 shows 1000.
        UIManager.uiManager.SoloModeShopLabels[2].text = (500 + StageLevel * 100) + " " + Global.Strings[3][57];

        Player_1_UI.GetComponent<UIPanel>().alpha = 1f;
        Solo_PauseButton.SetActive(true);

        Destroy(Creature);
        // QStack was already added to TearStack by StageClear, so it starts over for the new
        // stage.
        StageLevel += 1;
        PlayTime = 0f;
        QStack = 0;

        Player_1.transform.position = new Vector3(0f, -6.5f, 0f);
        // Player is moved back to the start position and set to scale 2.
        Player_1.transform.localScale = new Vector3(2f, 2f, 2f);

        if (StageLevel >= Enemy_Ezreal.Length)
        {
            enemyNum = Random.Range(0, (Enemy_Ezreal.Length));
        }
        else
        {
            enemyNum = Random.Range(0, StageLevel);
        }
        

        Enemy = Instantiate(Enemy_Ezreal[enemyNum]);
        Enemy.transform.position = new Vector3(0f, 6.5f, 0f);
        Enemy.GetComponent<Enemy>().StartSetting();

        for (int i = 0; i < ReadyPanel_EnemyEzreals.Length; i++)
        {
            ReadyPanel_EnemyEzreals[i].SetActive(false);
        }
        ReadyPanel_EnemyEzreals[enemyNum].SetActive(true);

        BuyPanel_Solo.SetActive(true);
        BannerAD_Line.SetActive(true);
        Global.AD.ShowBanner();
        if (PlayerData.Sound == 0)
        {
            audio.clip = Global.LobbySound;
            audio.Play();
        }

    }

    /// <summary>
    /// Only clears run flags; rewards and saving happen in ExitGame or RestartScene.
    /// </summary>
    public void GameOver()
    {
        bGameOver = true;
        
        bGameStart = false;
    }

    /// <summary>
    /// bRestart is set before the scene loads so the new scene's Start relaunches the same mode.
    /// </summary>
    public void RestartGame()
    {
        bRestart = true;
        Global.AD.InterstitialShow();
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// On a solo restart the payout runs after SoloGameStart, so it uses the StageLevel that set
    /// and PlayTime, which Start reset to 0: restarting at stage 1 pays 10 + 3 + 0 = 13. QStack was
    /// also zeroed in Start, so SaveTearStack adds nothing here.
    /// </summary>
    public void RestartScene()
    {
        if (bRestart)
        {
            bRestart = false;
            if (Mode == GameMode.Solo)
            {
				SoloGameStart();
                SaveTearStack();
                PlayerData.Gold += 10 + StageLevel * 3 + (int)(PlayTime * 0.5f);
                PlayerPrefs.SetInt("Gold", PlayerData.Gold);
            }
            else if (Mode == GameMode.PVP)
            {
                PVPGameStart();
            }

        }
    }

    /// <summary>
    /// Resumes the current solo stage after a defeat: unpauses, clears the enemy's static charge,
    /// rewinds the defeat panel tweens, hides both fighters at their start positions and reopens
    /// the solo shop. LetterBox is hidden only on long-aspect screens.
    /// </summary>
    public void ContinueGame()
    {
        if (Global.bLongAspect)
        {
            engine.LetterBox.SetActive(false);
        }
        bContinue = true;
        bPreventEnemyItemSetting = true;
        bPause = false;
        Enemy.GetComponent<Enemy>().bChargingStatic = false;
        Enemy.GetComponent<Enemy>().StaticEffect.SetActive(Enemy.GetComponent<Enemy>().bChargingStatic);
        Enemy.GetComponent<Enemy>().Charging();
        UIManager.uiManager.Defeat_Panel.SetActive(false);
        UIManager.uiManager.Defeat_Panel.transform.localPosition = new Vector3(0f, -50f, 0f);

        UIManager.uiManager.Defeat_Panel.GetComponent<UIPanel>().alpha = 0f;
        UIManager.uiManager.Defeat_Panel.GetComponent<TweenPosition>().ResetToBeginning();
        UIManager.uiManager.Defeat_Panel.GetComponent<TweenPosition>().enabled = true;
        UIManager.uiManager.Defeat_Panel.GetComponent<TweenAlpha>().ResetToBeginning();
        UIManager.uiManager.Defeat_Panel.GetComponent<TweenAlpha>().enabled = true;

        Enemy.SetActive(false);
        Enemy.GetComponent<Enemy>().StartSetting();
        Enemy.transform.position = new Vector3(0f, 6.5f, 0f);

        Player_1.SetActive(false);
        Player_1.transform.position = new Vector3(0f, -6.5f, 0f);

        BuyPanel_Solo.SetActive(true);
        BannerAD_Line.SetActive(true);
        Global.AD.ShowBanner();
        Player_1_UI.GetComponent<UIPanel>().alpha = 1f;
        Solo_PauseButton.SetActive(true);
    }

    /// <summary>
    /// HighScore becomes StageLevel - 1, the last stage cleared, only when StageLevel exceeds the
    /// stored best; e.g. stage 10 over a best of 8 saves 9. The scene reloads without setting
    /// bRestart, so its Start does not relaunch a run.
    /// </summary>
    public void ExitGame()
    {
        SaveTearStack();

        if (StageLevel > PlayerData.HighScore)
        {
            PlayerData.HighScore = (StageLevel - 1);
            PlayerPrefs.SetInt("HighScore", PlayerData.HighScore);
            
        }


        Global.AD.InterstitialShow();
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Adds QStack and clamps to Global.TearStackMax; with a max of 100, 95 plus 10 saves 100. Once
    /// at the max, nothing is added or saved.
    /// </summary>
    private void SaveTearStack()
    {
        if (PlayerData.TearStack < Global.TearStackMax)
        {
            PlayerData.TearStack += QStack;
            if (PlayerData.TearStack >= Global.TearStackMax)
            {
                PlayerData.TearStack = Global.TearStackMax;
            }
            PlayerPrefs.SetInt("TearStack", PlayerData.TearStack);
        }
    }

    public void Testing()
    {
        // Does nothing unless isTest is set.
        if (!isTest) return;
        StartCoroutine(Test());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so while bPause holds timeScale at 0 the kill waits for
    /// unpause.
    /// </summary>
    IEnumerator Test()
    {
        yield return new WaitForSeconds(0.1f);
        Enemy.GetComponent<Enemy>().Dead();
    }
}
