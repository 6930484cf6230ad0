/*
 * Checks the reward features two ways: Run.Game plays a scripted session whose printed lines (ad
 * events, OpenURL, sounds, shown objects) and saved prefs via run.Pref are searched, and
 * in-process tests load the lobby with Scene.Lobby and call UIManager, ThirdParty_AD and EventPage
 * directly, capturing console output with Printed. Expected texts are assembled from rows of the
 * Language CSV held in En and Ko. The in-process tests set the static PlayerData, Global,
 * GameEngine and ThirdParty_AD values they depend on before acting, since static fields can keep
 * values left by earlier tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Heyzap;
using UnityEngine;
using Xunit;

/// <summary>Reward video, other games, settings and the share quest, skip and coin offer, and the rules they rest on.</summary>
public class RewardTests
{
    /// <summary>
    /// Column 1 (English) and column 0 (Korean) of Text/Language; a row number is a string id, so
    /// expected popups are built from rows instead of literals.
    /// </summary>
    static readonly string[] En = Assets.Scripts.StringReader.LoadCSV("Text/Language", 1);
    static readonly string[] Ko = Assets.Scripts.StringReader.LoadCSV("Text/Language", 0);
    /// <summary>
    /// The seven saved rune-level keys, summed to count rune rewards.
    /// </summary>
    static readonly string[] Runes = { "AttackRune_LV", "DefenceRune_LV", "HPRune_LV", "SpeedRune_LV", "CritRune_LV", "CritDMGRune_LV", "GoldRune_LV" };
    /// <summary>
    /// One solo start and back again: Escape opens the leave prompt and Yes confirms it, giving one
    /// scene load per repeat.
    /// </summary>
    const string SceneLoad = "tap btn_GameStart\ntap btn_Solo\nkey Escape\ntap NoticePopup/btn_Yes\nwait 0.1\n";

    /// <summary>
    /// Counts non-overlapping literal matches of part.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void RewardVideosPayAndTheTwentiethAddsASlot()
    {
        Run run = Run.Game("wait 2.5\ntap btn_ShowAds\nwait 0.2\nshow Quest_2\nshow AlarmPopup(Clone)\ntap AlarmPopup(Clone)/btn_OK\n" +
            "tap btn_ShowAds\nwait 0.2\nshow Quest_2\nshow Camera\n" + string.Concat(Enumerable.Repeat(SceneLoad, 5)), "ShowRewardAD=18\n");
        Assert.Equal("", run.Err);
        Assert.Equal(2, Count(run.Out, "Ad video shown"));
        Assert.Contains("Quest_2_Text \"" + En[103] + "(19/20)" + En[104] + "\"", run.Out);
        Assert.Contains("Quest_2_Text \"" + En[103] + "(0/20)" + En[104] + "\"", run.Out);
        Assert.Contains("txt_Descript \"" + En[105] + "\"", run.Out);
        Assert.Equal("7", run.Pref("BuyItemCapacity"));
        Assert.Equal("1", run.Pref("Quest_2"));
        Assert.Equal("0", run.Pref("ShowRewardAD"));

        // Each video: 300–500 IP, a rune level or an unowned skin, each with its popup.
        var popups = Regex.Matches(run.Out, "txt_Descript \"(.*)\"").Select(m => m.Groups[1].Value).Where(t => t != En[105]).ToList();
        Assert.Equal(2, popups.Count);
        int ip = 0, runes = 0, skins = 0;
        foreach (string p in popups)
        {
            Match gold = Regex.Match(p, @"^\[FFEDBFFF\](\d+) IP\[-\] " + Regex.Escape(En[84]) + "$");
            if (gold.Success) { int n = int.Parse(gold.Groups[1].Value); Assert.InRange(n, 300, 500); ip += n; }
            else if (p.StartsWith("[90EDFFFF]")) { Assert.Contains(En[25], p); runes++; }
            else { Assert.StartsWith("[00FF2CFF]", p); skins++; }
        }
        // Gold starts at 500; with no gold prize ip is 0, and the ?? "500" covers a run that never
        // saved Gold.
        Assert.Equal((500 + ip).ToString(), run.Pref("Gold") ?? "500");
        // Missing rune keys count as 0.
        Assert.Equal(runes, Runes.Sum(k => int.Parse(run.Pref(k) ?? "0")));
        // The number of skins 1 to 12 saved as owned must match the number of skin popups.
        Assert.Equal(skins, Enumerable.Range(1, 12).Count(i => run.Pref("Skin" + i) == "1"));

        // Interstitials: the first scene change after the video is skipped, then the 4th eligible one shows
        // (before the 5th load's lobby: 2 banners at start, one per earlier load).
        Assert.Equal(1, Count(run.Out, "Ad interstitial shown"));
        Assert.Equal(6, Count(run.Out.Substring(0, run.Out.IndexOf("Ad interstitial shown")), "Ad banner shown"));
    }

    [Fact]
    public void OtherGamesPayOnce()
    {
        // Each btn_Grab tap opens the store page and is followed by focus false then true, so the
        // app loses and regains focus; the second tap comes after the popup is closed.
        Run run = Run.Game("wait 2.5\ntap btn_OtherGame\nshow Event\ntap btn_Grab\nfocus false\nfocus true\nshow AlarmPopup(Clone)\nshow btn_Grab\n" +
            "tap AlarmPopup(Clone)/btn_OK\ntap btn_Grab\nfocus false\nfocus true\n");
        Assert.Equal("", run.Err);
        for (int row = 40; row <= 49; row++) Assert.Contains("\"" + En[row] + "\"", run.Out);
        // Before the popup, the reward prompt En[50] is shown five times, once per listed game.
        Assert.Equal(5, Count(run.Out.Substring(0, run.Out.IndexOf("\nAlarmPopup(Clone)\n")), "txt_Descript \"" + En[50] + "\""));
        var urls = Regex.Matches(run.Out, @"OpenURL https://play\.google\.com/store/apps/details\?id=\S+").Select(m => m.Value).ToList();
        Assert.Equal(2, urls.Count);
        // Both store opens come from the two btn_Grab taps, so they share one URL.
        Assert.Single(urls.Distinct());
        Assert.Equal(1, Count(run.Out, "txt_Descript \"[FFEDBFFF]1000 IP[-] " + En[84] + "\""));
        Assert.Contains("btn_Grab []\n  txt_Name \"" + En[42] + "\"\n  txt_Descript", run.Out); // its prompt hidden
        // 500 starting gold + 1000 from the one paid visit.
        Assert.Equal("1500", run.Pref("Gold"));
        Assert.Equal("1", run.Pref("Grab"));
    }

    [Fact]
    public void SettingsAndTheShareQuest()
    {
        // Taps Skin_4's buy button without enough gold, toggles sound and joystick, opens each
        // outside link, then shares twice with a focus return after each.
        Run run = Run.Game("wait 2.5\ntap btn_Shop\ntap Skin_4/btn_Buy\ntap btn_Setting\nshow Settings\ntap btn_Sound\ntap btn_Joystick\nshow Settings\n" +
            "tap btn_Rate\ntap btn_Facebook\ntap btn_MasterOfGrab\ntap btn_Ranking\ntap btn_Achievement\ntap btn_Setting\n" +
            "tap btn_Share\nfocus false\nfocus true\nshow Camera\ntap btn_Share\nfocus false\nfocus true\ntap btn_Main\nshow QuestGrid\n");
        Assert.Equal("", run.Err);
        Assert.Contains("btn_Sound [Icon_SoundOn]\n  btn_Joystick [Joystick_Lock]", run.Out);
        Assert.Contains("btn_Sound [Icon_SoundOff]\n  btn_Joystick [Joystick_Move]", run.Out);
        // Both toggles end saved as 1 after one tap each.
        Assert.Equal("1", run.Pref("Sound"));
        Assert.Equal("1", run.Pref("JoystickLock"));
        Assert.DoesNotContain("Sound GetGoldAD", run.Out); // sound off: the reward popups are silent
        // The click sound: btn_Shop and btn_Setting; not the unaffordable Skin_4/btn_Buy, nor any tap with sound off.
        Assert.Equal(2, Count(run.Out, "Sound Click\n"));
        Assert.Contains("Sound Click\nSettings\n", run.Out);
        // The outside opens come in tap order, one per button.
        Assert.Matches("OpenURL market://details\\?id=\\S+\nOpenURL https://www\\.facebook\\.com/\\S+\nOpenURL https://play\\.google\\.com/\\S+\nLeaderboard shown\nAchievements shown\n", run.Out);
        // Each btn_Share tap sends one plain-text share chooser.
        Assert.Equal(2, Count(run.Out, "startActivity chooser \"Share\" Intent action=android.intent.action.SEND type=text/plain android.intent.extra.SUBJECT=\""));
        Assert.Contains("android.intent.extra.TEXT=\"Download the game on play store at\n", run.Out);
        // The slot popup En[105] appears once although Share ran twice, and capacity ends at 7, so
        // the share quest pays a single time.
        Assert.Equal(1, Count(run.Out, "txt_Descript \"" + En[105] + "\""));
        Assert.Contains("txt_Descript \"[FFEDBFFF]1000 IP[-] ", run.Out); // the linked game's reward
        // Quest_2 is now the first listed child of QuestGrid.
        Assert.Contains("QuestGrid\n  Quest_2\n", run.Out);
        Assert.Equal("1", run.Pref("Quest_1"));
        Assert.Equal("7", run.Pref("BuyItemCapacity"));

        // The lang argument runs the same share under a Korean locale, which changes the shared
        // text.
        Run korean = Run.Game("wait 2.5\ntap btn_Setting\ntap btn_Share\n", lang: "ko_KR.UTF-8");
        Assert.Contains("android.intent.extra.TEXT=\"구글플레이에서 다운로드 받으세요!\n", korean.Out);
    }

    [Fact]
    public void SkipStartsAtTwiceTheTierPlusOne()
    {
        // Tier=2 gives a skip start of 2·2 + 1 = 5, shown in the skip text and then as the solo
        // stage number.
        Run run = Run.Game("wait 2.5\nshow Skip\ntap Skip\nshow Skip\ntap btn_GameStart\ntap btn_Solo\nshow txt_StageLevel\n", "Tier=2\n");
        Assert.Equal("", run.Err);
        Assert.Contains("Skip []\n  SkipText \"" + En[96] + "5\"\n", run.Out);
        Assert.Contains("Skip []\n  SkipCheck []\n  SkipText", run.Out);
        // Tapping Skip shows SkipCheck and saves the choice.
        Assert.Equal("1", run.Pref("bCheckSkip"));
        Assert.Contains("txt_StageLevel \"" + En[56] + " 5\"", run.Out);
    }

    [Fact]
    public void KoreanCoinOffer()
    {
        Run run = Run.Game("wait 2.5\nshow AD_Coin\ntap AD_Coin\nfocus false\nfocus true\nshow Camera\n", lang: "ko_KR.UTF-8");
        Assert.Equal("", run.Err);
        Assert.StartsWith("AD_Coin []", run.Out.Substring(run.Out.IndexOf("AD_Coin")));
        Assert.Matches("OpenURL market://details\\?id=\\S+\n", run.Out);
        Assert.Equal("4500", run.Pref("Gold"));
        // The flag is saved as the text True, not as 1.
        Assert.Equal("True", run.Pref("CoinAD"));
        string after = run.Out.Substring(run.Out.IndexOf("\nCamera\n"));
        // Once paid, the offer is gone from the lobby, and the popup shows 3000 IP with the Korean
        // suffix.
        Assert.DoesNotContain("AD_Coin", after);
        Assert.Contains("txt_Descript \"[FFEDBFFF]3000 IP[-] " + Ko[84] + "\"", after);
    }

    // ---- in-process rules, on the lobby scene ----

    internal static string Printed(Action action)
    {
        // Swaps the console writer for a StringWriter, runs the action, restores the old writer in
        // finally even when the action throws, and returns what was printed.
        TextWriter old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { action(); } finally { Console.SetOut(old); }
        return sw.ToString();
    }

    /// <summary>
    /// Text of the last active AlarmPopup clone; Last throws if none is active.
    /// </summary>
    static string LastPopup() => EngineHost.ActiveObjects.Last(o => o.name == "AlarmPopup(Clone)").GetComponent<AlarmPopup>().txt_Descript.text;

    [Fact]
    public void GachaDrawsGoldRuneOrSkinNeverASkinOnceAllAreOwnedAndEachOutcomePays()
    {
        UIManager ui = Scene.Lobby();
        string[] t = Global.Strings[3];
        // Thirteen entries, all 1, so every skin counts as owned.
        PlayerData.Skin = Enumerable.Repeat(1, 13).ToArray();
        // 3000 draws; Global.ADType holds each draw's outcome.
        var all = Enumerable.Range(0, 3000).Select(_ => { ui.Gacha(); return Global.ADType; }).ToList();
        // With every skin owned, the skin outcome 6 never comes.
        Assert.Equal(new[] { 1, 5 }, all.Distinct().OrderBy(x => x));
        // 1950–2250 is 65–75 % of 3000.
        Assert.InRange(all.Count(x => x == 1), 1950, 2250); // about 70 %
        PlayerData.Skin[7] = 0;
        var some = Enumerable.Range(0, 3000).Select(_ => { ui.Gacha(); return Global.ADType; }).ToList();
        Assert.Equal(new[] { 1, 5, 6 }, some.Distinct().OrderBy(x => x));
        // 150–450 is 5–15 % of the 3000 draws.
        Assert.InRange(some.Count(x => x == 6), 150, 450); // about 10 %

        PlayerData.Quest_2 = 3; // the quest counter aside
        ui.RewardType(6); // the one unowned skin
        Assert.Equal(1, PlayerData.Skin[7]);
        Assert.Equal(1, PlayerPrefs.GetInt("Skin7"));
        Assert.Equal("[00FF2CFF]" + t[35] + " [-] " + t[84], LastPopup());

        // Sum of all seven rune levels, so one rune reward raises it by exactly 1 whichever rune
        // is drawn.
        int runes() => PlayerData.AttackRune_LV + PlayerData.DefenceRune_LV + PlayerData.HPRune_LV + PlayerData.SpeedRune_LV + PlayerData.CritRune_LV + PlayerData.CritDMGRune_LV + PlayerData.GoldRune_LV;
        int before = runes();
        ui.RewardType(5);
        Assert.Equal(before + 1, runes());
        // Exactly one rune key is saved non-zero: the one just raised.
        Assert.Equal(1, Runes.Count(k => PlayerPrefs.GetInt(k) != 0));
        Assert.StartsWith("[90EDFFFF]", LastPopup());

        PlayerData.Gold = 100;
        ui.RewardType(1);
        // 100 plus a 300–500 prize gives 400–600, and the popup shows only the prize.
        Assert.InRange(PlayerData.Gold, 400, 600);
        Assert.Equal(PlayerData.Gold, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("[FFEDBFFF]" + (PlayerData.Gold - 100) + " IP[-] " + t[84], LastPopup());
    }

    [Fact]
    public void EveryTwentiethVideoAddsAnItemSlotUntilTheQuestsThirdCompletion()
    {
        PlayerData.Quest_2 = 0; // before the lobby, which hides a finished quest
        UIManager ui = Scene.Lobby();
        string[] t = Global.Strings[3];
        GameEngine engine = GameEngine.engine;
        // Capacity 6 and count 18 put the next two videos at 19 and 20.
        PlayerData.BuyItemCapacity = 6;
        PlayerData.ShowRewardAD = 18;
        ui.RewardType(3); // a continue video: counted, nothing granted
        Assert.Equal(19, PlayerPrefs.GetInt("ShowRewardAD"));
        Assert.Equal(t[103] + "(19/20)" + t[104], engine.Quest_2_Text.text);
        Assert.Null(EngineHost.ActiveObjects.LastOrDefault(o => o.name == "AlarmPopup(Clone)"));
        ui.RewardType(3);
        // The 20th video: count back to 0, Quest_2 to 1, capacity 6 → 7, all read from saved
        // prefs.
        Assert.Equal((0, 1, 7), (PlayerPrefs.GetInt("ShowRewardAD"), PlayerPrefs.GetInt("Quest_2"), PlayerPrefs.GetInt("BuyItemCapacity")));
        Assert.Equal(t[103] + "(0/20)" + t[104], engine.Quest_2_Text.text);
        Assert.Equal(t[105], LastPopup());
        // The quest stays visible after its first completion.
        Assert.True(engine.Quest_2.activeSelf);

        PlayerData.Quest_2 = 2;
        PlayerData.ShowRewardAD = 19;
        ui.RewardType(3); // the third completion hides the quest
        Assert.Equal((3, 8), (PlayerData.Quest_2, PlayerData.BuyItemCapacity));
        Assert.False(engine.Quest_2.activeSelf);
        ui.RewardType(3); // and later videos count no more
        Assert.Equal((0, 3, 8), (PlayerData.ShowRewardAD, PlayerData.Quest_2, PlayerData.BuyItemCapacity));
    }

    [Fact]
    public void InterstitialsComeEveryFewCallsSkipOneAfterAVideoAndAReservedVideoTakesTheirTurn()
    {
        UIManager ui = Scene.Lobby();
        ThirdParty_AD ad = Global.AD;
        GameEngine.bReservAD = false;
        Global.nShowRewardAD = false;
        // ShowAD is the threshold the count must pass: with 3, calls 1–3 print nothing and the 4th
        // shows.
        ThirdParty_AD.ShowAD = 3;
        ThirdParty_AD.ShowADCount = 0;
        string shown = "Ad interstitial shown\n";
        for (int call = 1; call <= 3; call++) Assert.Equal("", Printed(ad.InterstitialShow));
        Assert.Equal(shown, Printed(ad.InterstitialShow)); // the 4th
        Assert.Equal(0, ThirdParty_AD.ShowADCount);
        // After showing, the count is 0 and a new threshold of 3 to 5 is drawn.
        Assert.InRange(ThirdParty_AD.ShowAD, 3, 5);
        // Each gap counts calls up to and including the next interstitial; 200 gaps must cover
        // exactly 4, 5 and 6, which is the threshold plus one for each drawn value.
        var gaps = Enumerable.Range(0, 200).Select(_ =>
        {
            int calls = 1;
            while (Printed(ad.InterstitialShow) == "") calls++;
            return calls;
        }).ToList();
        Assert.Equal(new[] { 4, 5, 6 }, gaps.Distinct().OrderBy(x => x));

        // A reward video resets the count and skips the next call.
        ThirdParty_AD.ShowADCount = 2;
        // Loads a video so ShowRewardIP has one to show.
        HZIncentivizedAd.Fetch();
        Assert.Equal("Ad video shown\n", Printed(ui.ShowRewardIP));
        Assert.Equal(0, ThirdParty_AD.ShowADCount);
        PlayerData.Gold = 0;
        // Total videos counted, with each finished Quest_2 cycle worth 20.
        int rewards = PlayerData.ShowRewardAD + PlayerData.Quest_2 * 20;
        Printed(EngineHost.Frame); // the video ends: its reward comes
        // The finished video counts once, unless Quest_2 has reached 3 and counting has stopped.
        Assert.True(PlayerData.ShowRewardAD + PlayerData.Quest_2 * 20 == rewards + 1 || PlayerData.Quest_2 >= 3);
        // The first interstitial call after the video is skipped and clears nShowRewardAD, leaving
        // the count at 0.
        Assert.Equal("", Printed(ad.InterstitialShow));
        Assert.False(Global.nShowRewardAD);
        Assert.Equal(0, ThirdParty_AD.ShowADCount);

        // A reserved video (continue) plays at the next call instead of an interstitial, and the call after is skipped.
        GameEngine.bReservAD = true;
        Global.ADType = 3;
        // The count is at the threshold, so this call would otherwise be an interstitial's turn.
        ThirdParty_AD.ShowADCount = ThirdParty_AD.ShowAD;
        Assert.Equal("Ad video shown\n", Printed(ad.InterstitialShow));
        Assert.False(GameEngine.bReservAD);
        Assert.Equal("", Printed(ad.InterstitialShow));
        // The call after the skip shows an interstitial at once.
        Assert.Equal(shown, Printed(ad.InterstitialShow));
        // A frame ends the reserved video.
        Printed(EngineHost.Frame);
    }

    [Fact]
    public void EachOtherGamePaysOnce()
    {
        UIManager ui = Scene.Lobby();
        EventPage page = ui.Event.GetComponent<EventPage>();
        ui.MainMenuTab(GameObject.Find("btn_OtherGame"));
        // Zeroes all five bGet flags so every game pays in this run.
        PlayerData.bGetStellarFox = PlayerData.bGetColorDash = PlayerData.bGetGrab = PlayerData.bGetSyndra = PlayerData.bGetKarthus = 0;
        PlayerData.Gold = 0;
        string[] games = LobbyTests.Games;
        string[] keys = { "StellarFox", "ColorDash", "Grab", "Syndra", "Karthus" };
        var urls = games.Select(g => Printed(() => page.GetReward(GameObject.Find(g)))).ToList();
        // Five games × 1000 = 5000 from zero, saved to prefs too.
        Assert.Equal(5000, PlayerData.Gold);
        Assert.Equal(5000, PlayerPrefs.GetInt("Gold"));
        Assert.All(keys, k => Assert.Equal(1, PlayerPrefs.GetInt(k)));
        Assert.All(page.Text, prompt => Assert.False(prompt.activeSelf));
        Assert.True(Global.bGetReward);
        Assert.All(urls, u => Assert.Matches("^OpenURL https://play\\.google\\.com/store/apps/details\\?id=\\S+\n$", u));
        // Each game opens its own store page.
        Assert.Equal(5, urls.Distinct().Count());

        // Cleared so the repeat round can show that no new payment sets it again.
        Global.bGetReward = false;
        var again = games.Select(g => Printed(() => page.GetReward(GameObject.Find(g)))).ToList();
        Assert.Equal(urls, again); // the store page opens again, nothing is paid
        Assert.Equal(5000, PlayerData.Gold);
        Assert.False(Global.bGetReward);
    }
}
