/*
 * Checks the lobby's record, tiers, menus, skin shop, badges and runes in two ways. The facts
 * above the in-process section run the built game as its own process through Run.Game: they feed
 * it a script of wait, tap, key and show commands, then match the printed object trees, the saved
 * prefs.txt and an empty stderr. The facts below it, and the second half of MenuTabsAndTheBackKey,
 * run in this process. They build small inactive object trees or load the lobby with Scene.Lobby,
 * then call the game's scripts directly. Those facts change static state (PlayerData, Global,
 * GameEngine.bRestart, the PlayerPrefs folder), so they restore it in finally blocks. They also
 * rely on the assembly-wide setting that turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Record and tier, menus, skin shop, badges and runes, and the rules they rest on.</summary>
public class LobbyTests
{
    /// <summary>
    /// Column 1 of the language table holds the text an en_US run prints. The Korean run below
    /// reads column 0 instead.
    /// </summary>
    static readonly string[] En = Assets.Scripts.StringReader.LoadCSV("Text/Language", 1);

    /// <summary>The printed trees of each `show NAME`, in order.</summary>
    static string[] Shown(Run run, string name) => ("\n" + run.Out).Split("\n" + name + "\n").Skip(1).ToArray();

    /// <summary>
    /// A save with 25 kills and best stage 3 starts at tier 0. As the CheckBattleScore cases show,
    /// 20 kills at stage 3 already reach bronze, so loading the lobby must promote it to tier 1 and
    /// show the promotion panel.
    /// </summary>
    [Fact]
    public void SavedRecordPromotesToBronze()
    {
        // The second argument becomes prefs.txt in the fresh save folder. Tapping btn_OK should
        // remove the panel from the later UIManager tree.
        Run run = Run.Game("wait 2.5\nshow Panel_TierUp\nshow TierIcon\nshow Skip\ntap Panel_TierUp/btn_OK\nshow UIManager\n",
            "TotalKill=25\nHighScore=3\n");
        Assert.Equal("", run.Err);
        Assert.Contains("Panel_TierUp\n  Tier [tier_bronze]\n  txt_Promote \"" + En[75] + "\"", run.Out);
        Assert.Contains("TierIcon [tier_bronze]", run.Out);
        // In English the number follows row 96. The Korean run at the end expects the number
        // before that row's text.
        Assert.Contains("SkipText \"" + En[96] + "3\"", run.Out);
        Assert.Equal("1", run.Pref("Tier"));
        // After the promotion, the three leaderboards receive 3 (the best stage), 25 (the kills)
        // and 0, in that order, and then the bronze achievement.
        Assert.Contains("Report score 3 to YOUR_LEADERBOARD_ID_1\nReport score 25 to YOUR_LEADERBOARD_ID_2\nReport score 0 to YOUR_LEADERBOARD_ID_3\nReport achievement ACHIEVEMENT_ID_BRONZE", run.Out);
        Assert.DoesNotContain("Panel_TierUp", Shown(run, "UIManager").Single());

        Run korean = Run.Game("wait 2.5\nshow Skip\n", "TotalKill=25\nHighScore=3\n", "ko_KR.UTF-8");
        Assert.Contains("SkipText \"3" + Assets.Scripts.StringReader.LoadCSV("Text/Language", 0)[96] + "\"", korean.Out);
    }

    [Fact]
    public void MenuTabsAndTheBackKey()
    {
        // The taps go through every menu tab in turn. Escape on the Shop tab goes back to Main.
        // Escape on Main opens ExitPopup, btn_No closes it, and btn_Yes ends the program, so that
        // run prints nothing for the last show.
        Run run = Run.Game("wait 2.5\n" +
            "tap btn_Upgrade\nshow UIManager\ntap btn_Shop\nshow UIManager\ntap btn_OtherGame\nshow UIManager\ntap btn_Setting\nshow UIManager\n" +
            "tap btn_Main\nshow UIManager\ntap btn_Shop\nkey Escape\nshow UIManager\nwait 0.1\nkey Escape\nshow UIManager\n" +
            "tap ExitPopup/btn_No\nshow UIManager\nwait 0.1\nkey Escape\ntap ExitPopup/btn_Yes\nshow UIManager\n");
        Assert.Equal("", run.Err);
        string[] trees = Shown(run, "UIManager");
        Assert.Equal(8, trees.Length); // the last show comes after the program ended
        string[] tabs = { "Upgrade", "Shop", "Event", "Settings", "Main", "Main", "Main", "Main" };
        string[] buttons = { "btn_Upgrade", "btn_Shop", "btn_OtherGame", "btn_Setting", "btn_Main", "btn_Main", "btn_Main", "btn_Main" };
        for (int i = 0; i < trees.Length; i++)
        {
            // Each tree must contain exactly one of the five tab panels as a direct child, the one
            // expected for that step. For example, tapping btn_OtherGame shows Event and tapping
            // btn_Setting shows Settings.
            foreach (string tab in new[] { "Main", "Upgrade", "Shop", "Event", "Settings" })
                Assert.Equal(tab == tabs[i], trees[i].Contains("\n  " + tab + "\n"));
            // The button of the open tab carries a SelectUI child directly under it.
            Assert.Matches("    " + buttons[i] + " \"[^\"]*\"\n      SelectUI", trees[i]);
        }
        Assert.Contains("  ExitPopup\n    txt_Message \"" + En[67] + "\"\n    btn_Yes []\n      Label \"" + En[60] + "\"\n    btn_No []\n      Label \"" + En[61] + "\"", trees[6]);
        Assert.DoesNotContain("ExitPopup", trees[5] + trees[7]);
        // One promotion card of the five, with row 85 and the description row of its game.
        Match card = Regex.Match(trees[6], "\n    NativeAd\n      (btn_\\w+) \\[\\]\n        txt_AdTitle \"" + Regex.Escape(En[85]) + "\"\n        txt_AdDescript \"(.*)\"\n");
        Assert.Equal(En[new[] { 92, 91, 86, 90, 93 }[Array.IndexOf(Games, card.Groups[1].Value)]], card.Groups[2].Value);
        // Only one card of the five may be visible at a time.
        Assert.Single(Regex.Matches(trees[6], "txt_AdTitle"));

        // Tapping it opens its store page and pays once, as the Event tab's entry, whose prompt hides.
        Scene.Lobby();
        // Holding Escape for one frame in the lobby opens ExitPopup, the state in which trees[6]
        // showed the card.
        Input.HeldKeys.Add(KeyCode.Escape);
        EngineHost.Frame();
        Input.HeldKeys.Clear();
        GameObject shown = GameObject.Find("NativeAd").transform.Cast<Transform>().Single(t => t.gameObject.activeSelf).gameObject;
        // Clearing all five claimed flags makes the first tap count as a first claim, whichever
        // card is showing.
        PlayerData.bGetStellarFox = PlayerData.bGetColorDash = PlayerData.bGetGrab = PlayerData.bGetSyndra = PlayerData.bGetKarthus = 0;
        int gold = PlayerData.Gold;
        string printed = RewardTests.Printed(() => { shown.SendMessage("OnClick"); shown.SendMessage("OnClick"); });
        Assert.Equal(2, Regex.Matches(printed, "OpenURL https://play\\.google\\.com/").Count);
        // Both taps open the store page, but the 1000 gold is paid only once.
        Assert.Equal(gold + 1000, PlayerData.Gold);
        // The prefs key is the button name without "btn_", so btn_Grab saves Grab=1.
        Assert.Equal(1, PlayerPrefs.GetInt(shown.name.Substring(4)));
        // The Event tab's entry with the same Games index must be hidden once the reward is
        // claimed.
        Assert.False(UIManager.uiManager.Event.GetComponent<EventPage>().Text[Array.IndexOf(Games, shown.name)].activeSelf);
    }

    /// <summary>The promoted games, in EventPage's index order.</summary>
    internal static readonly string[] Games = { "btn_StellarFox", "btn_ColorDash", "btn_Grab", "btn_Syndra", "btn_Karthus" };

    [Fact]
    public void SkinShopBuysAndSelects()
    {
        // Skin_4 is tapped before Skin_2 so that an unaffordable purchase is checked first. The
        // fresh save's gold covers Skin_2 at 500 but not Skin_4 at 750, so Skin_4's tap changes
        // nothing.
        Run run = Run.Game("wait 2.5\ntap btn_Shop\nshow Shop\ntap Skin_4/btn_Buy\ntap Skin_2/btn_Buy\nshow Shop/txt_IP\nshow Skin_2\n" +
            "tap Skin_2/btn_Select\nshow Skin_2\nshow Skin_1\n");
        Assert.Equal("", run.Err);
        // The name rows for the thirteen skins, in order; the last two come from rows 98 and 99.
        // The prices match the table that AlarmBadgePriceAndLevelTenRules falls back to.
        int[] rows = { 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 98, 99 };
        int[] prices = { 0, 500, 500, 750, 750, 1000, 1000, 1000, 1500, 2000, 2000, 1500, 1500 };
        for (int i = 0; i < 13; i++)
            Assert.Contains($"  Skin_{i + 1}\n    txt_Name \"{En[rows[i]]}\"\n    txt_Price \"{prices[i]}\"\n", run.Out);
        Assert.Contains("  Skin_2\n    txt_Name \"" + En[29] + "\"\n    txt_Price \"500\"\n    btn_Buy []\n", run.Out);
        Assert.Contains("  Skin_4\n    txt_Name \"" + En[31] + "\"\n    txt_Price \"750\"\n    btn_Buy [] (off)\n", run.Out);
        string[] skin2 = Shown(run, "Skin_2");
        Assert.Contains("btn_Select", skin2[0]);
        Assert.Contains("Selected [selected]", skin2[1]);
        Assert.Contains("txt_IP \"0\"", run.Out);
        // Selecting Skin_2 turns the previously selected Skin_1 back into a skin with a Select
        // button.
        Assert.Contains("btn_Select", Shown(run, "Skin_1").Single());
        // Pref keys count skins from 0, so buying Skin_2 saves Skin1=1 and selecting it saves
        // SelectedSkin=1. No Skin3 key means the Skin_4 tap bought nothing.
        Assert.Equal("0", run.Pref("Gold"));
        Assert.Equal("1", run.Pref("Skin1"));
        Assert.Null(run.Pref("Skin3"));
        Assert.Equal("1", run.Pref("SelectedSkin"));
    }

    [Fact]
    public void BadgesShowUntilTheirTabOpens()
    {
        // A new save shows both badges. Opening a tab clears only that tab's badge, and the badges
        // are checked again after each tap.
        Run run = Run.Game("wait 2.5\nshow MenuButtons\ntap btn_Upgrade\nshow MenuButtons\ntap btn_Shop\nshow MenuButtons\n");
        Assert.Equal("", run.Err);
        string[] menus = Shown(run, "MenuButtons");
        // A badge counts only as an Image_Alarm printed directly under the button's line.
        bool Badge(int i, string button) => Regex.IsMatch(menus[i], "  " + button + " \"[^\"]*\"\n    Image_Alarm");
        Assert.True(Badge(0, "btn_Upgrade") && Badge(0, "btn_Shop"));
        Assert.True(!Badge(1, "btn_Upgrade") && Badge(1, "btn_Shop"));
        Assert.True(!Badge(2, "btn_Upgrade") && !Badge(2, "btn_Shop"));
    }

    [Fact]
    public void RuneUpgradeAndRandomRune()
    {
        // In a fresh save, the attack rune costs 100 at level 0 and the gold rune costs 200. After
        // one attack upgrade, the gold drops from 500 to 400 and the next level costs 200.
        Run run = Run.Game("wait 2.5\ntap btn_Upgrade\nshow Upgrade\ntap AttackUpgrade/btn_RuneUp\nshow AttackUpgrade\nshow Upgrade/txt_IP\n");
        Assert.Equal("", run.Err);
        Assert.Contains("  AttackUpgrade\n    txt_Level \"0\"\n    txt_Price \"100\"\n    btn_RuneUp []\n", run.Out);
        Assert.Contains("  GoldUpgrade\n    txt_Level \"0\"\n    txt_Price \"200\"\n    btn_RuneUp []\n", run.Out);
        Assert.Contains("  btn_RandomRune [] (off)", run.Out);
        Assert.Contains("AttackUpgrade\n  txt_Level \"1\"\n  txt_Price \"200\"\n  btn_RuneUp []\n", run.Out);
        Assert.Contains("txt_IP \"400\"", run.Out);
        Assert.Equal("400", run.Pref("Gold"));
        Assert.Equal("1", run.Pref("AttackRune_LV"));

        // Starting with 2100 gold and the HP rune at 10, the HP row shows a price of 1100, which
        // is (1 + 10) × 100, with its button off. The random rune then takes 2000, leaving 100.
        run = Run.Game("wait 2.5\ntap btn_Upgrade\nshow HPUpgrade\ntap btn_RandomRune\nshow AlarmPopup(Clone)\nshow btn_RandomRune\n" +
            "tap AlarmPopup(Clone)/btn_OK\nshow Camera\n", "Gold=2100\nHPRune_LV=10\n");
        Assert.Equal("", run.Err);
        Assert.Contains("HPUpgrade\n  txt_Level \"10\"\n  txt_Price \"1100\"\n  btn_RuneUp [] (off)\n", run.Out);
        Assert.Equal("100", run.Pref("Gold"));
        Assert.Contains("btn_RandomRune [] (off)", run.Out);
        string[] keys = { "AttackRune_LV", "DefenceRune_LV", "HPRune_LV", "SpeedRune_LV", "CritRune_LV", "CritDMGRune_LV", "GoldRune_LV" };
        int[] rows = { 17, 18, 19, 20, 22, 24, 95 };
        // This finds the rune whose saved level differs from its start: "10" for HP, no key for
        // the others. Exactly one rune must have changed.
        int[] up = Enumerable.Range(0, 7).Where(i => run.Pref(keys[i]) != (i == 2 ? "10" : null)).ToArray();
        int rune = Assert.Single(up);
        // The random rune can raise HP past level 10, to 11. Every other rune goes from 0 to 1.
        Assert.Equal(rune == 2 ? "11" : "1", run.Pref(keys[rune]));
        // The popup text joins the chosen rune's name row, row 25 and row 84 inside a colour tag.
        Assert.Contains($"txt_Descript \"[90EDFFFF]{En[rows[rune]]} {En[25]} [-] {En[84]}\"", run.Out);
        Assert.DoesNotContain("AlarmPopup", Shown(run, "Camera").Single());
    }

    // ---- in-process rules ----

    static string prefsDir;
    /// <summary>
    /// A new empty folder, plus a reload, gives the in-process facts saves that no earlier run has
    /// touched.
    /// </summary>
    static void FreshPrefs()
    {
        prefsDir = Path.Combine(Path.GetTempPath(), "lobby-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(prefsDir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", prefsDir);
        PlayerPrefs.Reload();
    }

    /// <summary>
    /// This points PlayerPrefs back at the folder that was in use before. Destroying a GameObject
    /// only queues it, so the frame that follows carries out the removal.
    /// </summary>
    static void Done(GameObject root, string savedPath)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", savedPath);
        PlayerPrefs.Reload();
        root.SetActive(false);
        UnityEngine.Object.Destroy(root);
        EngineHost.Frame();
    }

    static GameObject Obj(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// The helper objects hang under an inactive root. AddComponent therefore does not wake the new
    /// component, so its Awake, OnEnable and Start never run, and the facts call its methods
    /// directly.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component, new() => Obj(parent, name).AddComponent<T>();

    static void SetRunes(int attack, int defence, int hp, int speed, int crit, int critDmg, int gold)
    {
        PlayerData.AttackRune_LV = attack; PlayerData.DefenceRune_LV = defence; PlayerData.HPRune_LV = hp;
        PlayerData.SpeedRune_LV = speed; PlayerData.CritRune_LV = crit; PlayerData.CritDMGRune_LV = critDmg; PlayerData.GoldRune_LV = gold;
    }

    /// <summary>
    /// This saves the static state the fact overwrites: the prefs folder, Global.GPS and the
    /// restart flag. A ThirdParty_GPS under the inactive root replaces Global.GPS for the duration.
    /// </summary>
    [Fact]
    public void CheckBattleScoreTiersAndRestart()
    {
        if (Global.Strings == null) Global.LoadStrings();
        string savedPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        ThirdParty_GPS savedGps = Global.GPS;
        bool savedRestart = GameEngine.bRestart;
        FreshPrefs();
        var root = new GameObject("BattleScoreTest");
        root.SetActive(false);
        GameEngine engine = Child<GameEngine>(root, "GameEngine");
        engine.BattleScore = Child<UILabel>(root, "BattleScore");
        engine.TierIcon = Child<UISprite>(root, "TierIcon");
        engine.TierUp_Panel = Obj(root, "Panel_TierUp");
        engine.TierUp_Tier = Child<UISprite>(root, "Tier");
        engine.TierUp_Promote = Child<UILabel>(root, "txt_Promote");
        Global.GPS = Child<ThirdParty_GPS>(root, "GPS");
        // The loadedObjects count is recorded so that whatever CheckBattleScore pushes can be
        // trimmed off afterwards.
        int stack = UIManager.loadedObjects.Count;
        try
        {
            // kills, best stage, tier before, tier after, sprite, promote row (0: no panel)
            var cases = new (int kills, int stage, int before, int tier, string sprite, int row)[]
            {
                (20, 3, 0, 1, "tier_bronze", 75), (19, 30, 0, 0, "", 0), (50, 5, 1, 2, "tier_silver", 74),
                (100, 8, 0, 3, "tier_gold", 73), (450, 15, 0, 4, "tier_platinum", 72), (400, 17, 0, 5, "tier_diamond", 71),
                (800, 22, 0, 5, "tier_diamond", 71), (800, 23, 0, 6, "tier_master", 70), (1500, 30, 0, 7, "tier_challenger", 69),
                (1500, 29, 6, 6, "tier_master", 0), (0, 0, 3, 3, "", 0),
            };
            GameEngine.bRestart = false;
            // Notable cases: 19 kills stays at tier 0 even at stage 30, and 800 kills needs stage
            // 23 rather than 22 for master. When the tier does not change, as with 1500/29 from
            // master, no panel opens. A saved tier 3 with no kills stays at 3 and leaves the icon
            // blank.
            foreach (var c in cases)
            {
                PlayerData.TotalKill = c.kills; PlayerData.HighScore = c.stage; PlayerData.TotalDead = 0; PlayerData.Tier = c.before;
                engine.TierIcon.spriteName = ""; engine.TierUp_Tier.spriteName = ""; engine.TierUp_Panel.SetActive(false);
                engine.CheckBattleScore();
                string at = $"{c.kills}/{c.stage}";
                Assert.True(c.tier == PlayerData.Tier, at);
                Assert.True(c.tier == PlayerPrefs.GetInt("Tier", -1), at);
                Assert.True(c.sprite == engine.TierIcon.spriteName, at);
                // With no deaths the ratio after row 106 equals the kill count. The restart case
                // below shows 30 kills over 20 deaths printed as 1.5.
                Assert.EndsWith(Global.Strings[3][106] + c.kills, engine.BattleScore.text);
                Assert.True((c.row != 0) == engine.TierUp_Panel.activeSelf, at);
                if (c.row != 0) Assert.True(engine.TierUp_Promote.text == Global.Strings[3][c.row] && engine.TierUp_Tier.spriteName == c.sprite, at);
            }

            PlayerData.TotalKill = 30; PlayerData.TotalDead = 20; PlayerData.HighScore = 3; PlayerData.Tier = 0;
            engine.TierUp_Panel.SetActive(false); engine.TierIcon.spriteName = "";
            // A new folder clears the Tier key that the loop saved, so the -1 check below can only
            // pass if nothing was written.
            FreshPrefs();
            GameEngine.bRestart = true;
            // With bRestart set, the whole score line is still written, but the tier step is
            // skipped. The 30 kills at stage 3 would otherwise reach bronze, yet the tier stays 0
            // and is not saved, no panel opens and the icon stays blank.
            engine.CheckBattleScore();
            Assert.Equal("30" + Global.Strings[3][11] + "20" + Global.Strings[3][12] + "3" + Global.Strings[3][13] + "\n" + Global.Strings[3][106] + "1.5", engine.BattleScore.text);
            Assert.Equal(0, PlayerData.Tier);
            Assert.Equal(-1, PlayerPrefs.GetInt("Tier", -1));
            Assert.False(engine.TierUp_Panel.activeSelf);
            Assert.Equal("", engine.TierIcon.spriteName);
        }
        finally
        {
            GameEngine.bRestart = savedRestart;
            Global.GPS = savedGps;
            // Removes only the entries added during this fact and keeps the ones that were already
            // there.
            UIManager.loadedObjects.RemoveRange(stack, UIManager.loadedObjects.Count - stack);
            Done(root, savedPath);
        }
    }

    [Fact]
    public void AlarmBadgePriceAndLevelTenRules()
    {
        var root = new GameObject("AlarmTest");
        root.SetActive(false);
        Alarm upgrade = Child<Alarm>(root, "btn_Upgrade");
        Alarm shop = Child<Alarm>(root, "btn_Shop");
        upgrade.Image_Alarm = Obj(upgrade.gameObject, "Image_Alarm");
        shop.Image_Alarm = Obj(shop.gameObject, "Image_Alarm");
        int[] savedSkins = PlayerData.Skin;
        // SkinPrice is filled only when no scene has loaded it yet, using the same prices the shop
        // shows.
        if (Global.SkinPrice == null) Global.SkinPrice = new[] { 0, 500, 500, 750, 750, 1000, 1000, 1000, 1500, 2000, 2000, 1500, 1500 };
        // The helper hides the badge before each check, because CheckAlarm only ever turns it on.
        bool Check(Alarm alarm, int gold)
        {
            PlayerData.Gold = gold;
            alarm.Image_Alarm.SetActive(false);
            alarm.CheckAlarm();
            return alarm.Image_Alarm.activeSelf;
        }
        try
        {
            // Upgrade: a rune's price is (1 + level) × its base (100 for these six); the gold rune is not counted.
            SetRunes(0, 0, 0, 0, 0, 0, 0);
            // At level 0 the price is (1 + 0) × 100 = 100, so 100 gold shows the badge and 99 does
            // not.
            Assert.True(Check(upgrade, 100));
            Assert.False(Check(upgrade, 99));
            SetRunes(10, 10, 10, 10, 10, 10, 0);
            Assert.False(Check(upgrade, 100000)); // every rune at 10: nothing to buy
            // Crit at level 9 costs (1 + 9) × 100 = 1000, the only rune that can still be bought.
            SetRunes(10, 10, 10, 10, 9, 10, 0);
            Assert.True(Check(upgrade, 1000));
            Assert.False(Check(upgrade, 999));
            SetRunes(11, 11, 11, 11, 11, 11, 0);
            Assert.True(Check(upgrade, 100)); // above 10 counts as level 0, price 100
            // CheckAlarm never hides a badge; OnEnable hides it first.
            upgrade.Image_Alarm.SetActive(true);
            SetRunes(10, 10, 10, 10, 10, 10, 0);
            PlayerData.Gold = 0;
            upgrade.CheckAlarm();
            Assert.True(upgrade.Image_Alarm.activeSelf);

            // Shop: an unowned skin (from index 1) that the gold covers.
            PlayerData.Skin = new int[13];
            // The cheapest skin is 500, and index 0 at price 0 is ignored.
            Assert.True(Check(shop, 500));
            Assert.False(Check(shop, 499));
            // With every skin owned except index 0, no amount of gold shows the badge.
            PlayerData.Skin = Enumerable.Repeat(1, 13).ToArray();
            PlayerData.Skin[0] = 0;
            Assert.False(Check(shop, 100000));
            // Leaving index 12 unowned makes its 1500 price the threshold.
            PlayerData.Skin[12] = 0;
            Assert.False(Check(shop, 1499));
            Assert.True(Check(shop, 1500));
        }
        finally
        {
            PlayerData.Skin = savedSkins;
            SetRunes(0, 0, 0, 0, 0, 0, 0);
            Done(root, Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"));
        }
    }

    [Fact]
    public void UpgradeManagerPriceLimitAndSavedUpgrade()
    {
        string savedPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        FreshPrefs();
        var root = new GameObject("UpgradeTest");
        root.SetActive(false);
        UpgradeManager Row(string name)
        {
            UpgradeManager row = Child<UpgradeManager>(root, name);
            row.txt_Level = Child<UILabel>(row.gameObject, "txt_Level");
            row.txt_Price = Child<UILabel>(row.gameObject, "txt_Price");
            row.btn_RuneUp = Child<UIButton>(row.gameObject, "btn_RuneUp");
            row.btn_RuneUp.gameObject.AddComponent<UISprite>();
            return row;
        }
        // The gold rune's base price is 200 and crit's is 100. With 599 gold, gold at level 2
        // costs (1 + 2) × 200 = 600 and is off, while crit at level 4 costs 500 and is on.
        UpgradeManager gold = Row("GoldUpgrade"), crit = Row("CritUpgrade");
        try
        {
            SetRunes(0, 0, 0, 0, 4, 0, 2);
            PlayerData.Gold = 599;
            gold.CheckButtonStatus();
            crit.CheckButtonStatus();
            Assert.Equal(("2", "600", false), (gold.txt_Level.text, gold.txt_Price.text, gold.btn_RuneUp.enabled));
            Assert.Equal(("4", "500", true), (crit.txt_Level.text, crit.txt_Price.text, crit.btn_RuneUp.enabled));

            PlayerData.Gold = 600;
            gold.CheckButtonStatus();
            Assert.True(gold.btn_RuneUp.enabled);
            // The upgrade spends exactly 600, saves both Gold and GoldRune_LV, and refreshes the
            // row. The next price is 800, which 0 gold cannot pay.
            gold.Upgrade();
            Assert.Equal((0, 3), (PlayerData.Gold, PlayerData.GoldRune_LV));
            Assert.Equal((0, 3), (PlayerPrefs.GetInt("Gold", -1), PlayerPrefs.GetInt("GoldRune_LV", -1)));
            Assert.Equal(("3", "800", false), (gold.txt_Level.text, gold.txt_Price.text, gold.btn_RuneUp.enabled));

            PlayerData.CritRune_LV = 10;
            PlayerData.Gold = 100000;
            crit.CheckButtonStatus();
            // At level 10 the price still shows 1100, but the button stays off however much gold
            // there is.
            Assert.Equal(("10", "1100", false), (crit.txt_Level.text, crit.txt_Price.text, crit.btn_RuneUp.enabled));
            PlayerData.CritRune_LV = 9;
            // Upgrading crit from 9 costs 1000 and reaches 10, which turns the button off. The
            // saved prefs are checked here, not PlayerData.
            crit.Upgrade();
            Assert.Equal((100000 - 1000, 10), (PlayerPrefs.GetInt("Gold", -1), PlayerPrefs.GetInt("CritRune_LV", -1)));
            Assert.False(crit.btn_RuneUp.enabled);
        }
        finally
        {
            SetRunes(0, 0, 0, 0, 0, 0, 0);
            PlayerData.Gold = 0;
            Done(root, savedPath);
        }
    }

    [Fact]
    public void TheSignInServiceWakingAgainWhileSignedInStillReports()
    {
        Scene.Lobby();
        EngineHost.RunSeconds(0.1f);
        Assert.True(Social.localUser.authenticated);
        // The lobby's root objects are active, so AddComponent wakes this second instance at once.
        // It must report that the player is signed in right after creation, without waiting for
        // another sign-in.
        var again = new GameObject("GPS").AddComponent<ThirdParty_GPS>();
        Assert.True(again.isLogin);
        UnityEngine.Object.Destroy(again.gameObject);
    }
}
