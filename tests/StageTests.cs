using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StageTests
{
    const string Solo = "wait 2.5\ntap btn_GameStart\ntap btn_Solo\nwait 0.5\n";

    /// <summary>A run starts with no gold: saved tear stacks (+300 attack) and HP runes make the hero strong.</summary>
    const string Strong = "TearStack=3000\nTearTier=9\nHPRune_LV=10\n";

    /// <summary>
    /// The second start press passes the empty warning. The bolt flies straight up, so the hero
    /// sweeps the whole width and fires every 0.65 s until the opponent (which wanders at random)
    /// is hit; with watch, the scene is shown every 0.325 s so the half-second coin label is caught.
    /// </summary>
    static string Fight(bool watch)
    {
        var s = new StringBuilder("tap ItemBuy_Solo/btn_StartGame\ntap ItemBuy_Solo/btn_StartGame\npress Player_1_Joystick\ndrag Player_1_Joystick 100 0\nwait 2\n");
        string wait = watch ? "wait 0.325\nshow Camera\nwait 0.325\nshow Camera\n" : "wait 0.65\n";
        for (int i = 0; i < 20; i++)
        {
            s.Append("drag Player_1_Joystick " + (i % 2 == 0 ? -200 : 200) + " 0\n");
            for (int j = 0; j < 7; j++) s.Append("press Player_1_Q_Skill\nrelease Player_1_Q_Skill\n" + wait);
        }
        return s + "release Player_1_Joystick\nshow Victory_Panel\n";
    }

    static int Num(string output, string pattern, Index n) => int.Parse(Regex.Matches(output, pattern)[n].Groups[1].Value);

    [Fact]
    public void StageWonPaysRewardsThenNextStageOrHome()
    {
        Run run = Run.Game(Solo + "show ItemBuy_Solo/txt_Gold\n" + Fight(true) +
            "tap Victory_Panel/ButtonPanel/btn_Next\nshow ItemBuy_Solo/txt_Gold\nshow ItemBuy_Solo/EnemyInfo\n" +
            Fight(false) + "tap Victory_Panel/ButtonPanel/btn_Home\nwait 0.2\nshow Main\n", Strong);
        Assert.Equal("", run.Err);
        Assert.Contains("DamageLabel(Clone)\n    Gold []\n    text \"+300\"", run.Out); // the coin label
        // Rewards 10 + 3·stage + playtime/2, saved; run gold +300 after stage 1.
        int first = Num(run.Out, @"txt_RewardIP ""\+(\d+)""", 0), second = Num(run.Out, @"txt_RewardIP ""\+(\d+)""", ^1);
        Assert.InRange(first, 13, 13 + 50);
        Assert.InRange(second, 16, 16 + 50);
        Assert.Equal((500 + first + second).ToString(), run.Pref("Gold"));
        Assert.Equal(Num(run.Out, @"txt_Gold ""(\d+)""", 0) + 300, Num(run.Out, @"txt_Gold ""(\d+)""", 1));
        // Stage 2's shop: a new opponent with two items.
        Assert.Contains("txt_StageLevel \"Stage 2\"", run.Out);
        Assert.Matches(@"EnemyItem_2 \[Item_\d\]\n\s+EnemyItem_3 \[\]", run.Out);
        // Home after stage 2: HighScore 1, back in the lobby.
        Assert.Equal("2", run.Pref("TotalKill"));
        Assert.Equal("1", run.Pref("HighScore"));
        Assert.Contains("BattleScore \"2 Wins / 0 Losses / 1 Stages Cleared", run.Out);
    }

    /// <summary>Tier 7 with skip starts at stage 15, whose opponent fells the unarmed hero within a few of its bolts.</summary>
    const string Skip15 = "Tier=7\nbCheckSkip=1\n";
    const string Lose = "tap ItemBuy_Solo/btn_StartGame\ntap ItemBuy_Solo/btn_StartGame\nwait 30\nshow Defeat_Panel\n";

    [Fact]
    public void StageLostOffersOneContinueThenUpgradeOrRestart()
    {
        // Gold continue (1000 saved): −500, back to the shop; the second defeat has no continue.
        Run run = Run.Game(Solo + Lose + "tap Defeat_Panel/Continue_Grid/btn_GoldContinue\nshow ItemBuy_Solo/EnemyInfo/txt_StageLevel\n" +
            Lose + "tap Defeat_Panel/btn_GoUpgrade\nwait 0.2\nshow MenuButtons\nshow Upgrade/txt_IP\n", Skip15 + "Gold=1000\n");
        Assert.Equal("", run.Err);
        Assert.Contains("  Continue_Grid\n    btn_ADContinue []\n      Label \"Continue\"\n    btn_GoldContinue []\n", run.Out);
        Assert.Contains("txt_StageLevel \"Stage 15\"", run.Out);
        Assert.Contains("  Continue_Grid\n  btn_GoUpgrade []", run.Out);
        Assert.Equal(("2", "500", "14"), (run.Pref("TotalDead"), run.Pref("Gold"), run.Pref("HighScore")));
        Assert.Contains("btn_Upgrade \"Upgrade\"\n    SelectUI []", run.Out);
        Assert.Contains("txt_IP \"500\"", run.Out);

        // Under 500 gold the gold continue is off; the video continue reserves a video that plays
        // at the next interstitial call (here the restart), which starts the run anew.
        run = Run.Game(Solo + Lose + "tap Defeat_Panel/Continue_Grid/btn_GoldContinue\n" +
            "tap Defeat_Panel/Continue_Grid/btn_ADContinue\nshow ItemBuy_Solo/EnemyInfo/txt_StageLevel\n" +
            "tap Solo_PauseButton\ntap PausePopup/btn_Restart\nwait 0.5\nshow ItemBuy_Solo/EnemyInfo/txt_StageLevel\n", Skip15 + "Gold=400\n");
        Assert.Equal("", run.Err);
        Assert.Contains("btn_GoldContinue [] (off)", run.Out);
        // Nothing taken; the restart pays 10 + 3·15 as RestartScene does.
        Assert.Equal(("1", "455"), (run.Pref("TotalDead"), run.Pref("Gold")));
        string[] lines = run.Out.Split('\n');
        int shop = Array.IndexOf(lines, "txt_StageLevel \"Stage 15\""), video = Array.IndexOf(lines, "Ad video shown");
        Assert.True(shop >= 0 && video > shop, "the video plays after the continue, at the restart");
        Assert.Equal(2, lines.Count(l => l == "txt_StageLevel \"Stage 15\""));
    }

    // ---- in-process rules ----

    /// <summary>An opponent built outside a scene (inactive, so OnEnable waits), set up for the stage.</summary>
    static Enemy NewEnemy(int stage, bool keepItems, params int[] items)
    {
        if (Global.ItemList.Count != 43) Global.ItemList = Global.ItemRead("XML/Items");
        GameEngine.StageLevel = stage;
        GameEngine.bPreventEnemyItemSetting = keepItems;
        var go = new GameObject("TestEnemy");
        go.SetActive(false);
        Enemy e = go.AddComponent<Enemy>();
        var own = (System.Collections.Generic.List<Item>)typeof(Enemy).GetField("OwnItems", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(e);
        foreach (int i in items) own.Add(Global.ItemList[i]);
        for (int i = 0; i < 43; i++) e.OwnedSpecialItem.Add(false);
        UnityEngine.Object.Destroy(go);
        return e;
    }

    [Fact]
    public void EnemyStartSettingScalesWithTheStageAndCapsSpeedCritAndCooldown()
    {
        try
        {
            var cases = new (int stage, int[] items, int attack, int hp, int defence, float speed)[]
            {
                (1, new int[0], 30, 100, 0, 0.15f),
                (4, new int[0], 35, 208, 3, 0.15f * 1.066f),     // attack +(int)6 − 1; HP (int)36 a level
                (10, new int[0], 44, 505, 9, 0.18375f),
                (1, new[] { 0, 2, 3, 4 }, 42, 160, 20, 0.15f * 1.35f), // items add on top
                (200, new int[0], 30 + 299, 100 + 330 * 199, 199, 0.75f), // speed capped
            };
            foreach (var c in cases)
            {
                Enemy e = NewEnemy(c.stage, true, c.items);
                e.StartSetting();
                Assert.Equal((c.attack, c.hp, c.defence, c.hp), (e.Attack, e.HPMax, e.Defence, e.CurrentHP));
                Assert.Equal(c.speed, e.Speed, 4);
                Assert.Empty(e.ownItemsIndex); // kept items: none drawn
            }
            // Crit: the gloves' 25 each, capped at 100; item 28 doubles before the cap.
            Enemy g = NewEnemy(1, true, 1, 1, 1);
            g.StartSetting();
            Assert.Equal(75f, g.Crit);
            g = NewEnemy(1, true, 1, 1, 1, 1, 1);
            g.StartSetting();
            Assert.Equal(100f, g.Crit);
            g = NewEnemy(1, true, 1, 1, 1);
            g.OwnedSpecialItem[28] = true;
            g.StartSetting();
            Assert.Equal(100f, g.Crit);
            // Cooldown reduction: 0.2 a Cold Core, capped at 0.4.
            g = NewEnemy(1, true, 34);
            g.StartSetting();
            Assert.Equal(0.2f, g.TotalCooldown, 4);
            g = NewEnemy(1, true, 34, 34, 34);
            g.StartSetting();
            Assert.Equal(0.4f, g.TotalCooldown, 4);
        }
        finally { GameEngine.bPreventEnemyItemSetting = false; GameEngine.StageLevel = 1; }
    }

    [Fact]
    public void EnemyItemCreateDrawsCountAndTierByStage()
    {
        try
        {
            foreach (int stage in new[] { 1, 3, 6, 7, 9, 14, 15, 22, 23, 30 })
            {
                var drawn = new System.Collections.Generic.List<int>();
                for (int n = 0; n < 30; n++)
                {
                    Enemy e = NewEnemy(stage, false);
                    e.StartSetting();
                    var idx = e.ownItemsIndex;
                    Assert.Equal(Math.Min(stage, 6), idx.Count);
                    for (int i = 0; i < idx.Count; i++)
                    {
                        Assert.True(e.OwnedSpecialItem[idx[i]]);
                        // Under 7: basics 0–4; 7–14: the first stage−6 from 5–20, the rest basics;
                        // 15–22: 5–42; from 23: 21–42.
                        (int lo, int hi) = stage < 7 ? (0, 4) : stage < 15 ? (i < stage - 6 ? (5, 20) : (0, 4)) : stage < 23 ? (5, 42) : (21, 42);
                        Assert.InRange(idx[i], lo, hi);
                    }
                    drawn.AddRange(idx);
                }
                if (stage >= 15 && stage < 23) Assert.Contains(drawn, i => i < 21);
            }
        }
        finally { GameEngine.StageLevel = 1; }
    }

    static bool built;

    /// <summary>The solo shop of a running scene, emptied, with no runes, tears or elixir.</summary>
    static SoloModeShop Shop()
    {
        if (!built || SoloModeShop.soloShop == null || GameEngine.engine == null || GameEngine.Player_1 == null)
        {
            built = true;
            Scene.Lobby("btn_GameStart", "btn_Solo");
        }
        SoloModeShop shop = SoloModeShop.soloShop;
        foreach (ItemInfo slot in shop.buyList) slot.gameObject.SetActive(false);
        shop.OwnItems.Clear();
        var owned = GameEngine.Player_1.GetComponent<Player>().OwnedSpecialItem;
        for (int i = 0; i < owned.Count; i++) owned[i] = false;
        shop.BonusAttackLv = shop.BonusDefenceLv = shop.BonusHealthLv = 0;
        PlayerData.AttackRune_LV = PlayerData.DefenceRune_LV = PlayerData.HPRune_LV = PlayerData.SpeedRune_LV = PlayerData.CritRune_LV = 0;
        PlayerData.TearStack = PlayerData.TearTier = 0;
        PlayerData.BuyItemCapacity = 6;
        SoloModeShop.ElixerStat = 1f;
        SoloModeShop.bElixer = false;
        GameEngine.Gold = 1000000;
        return shop;
    }

    static void Buy(SoloModeShop shop, params int[] positions)
    {
        foreach (int i in positions) { shop.ItemSelect(i); shop.BuyItem(); }
    }

    static string Stats(SoloModeShop s)
    {
        s.CheckStatus();
        return string.Join(" ", s.Stat_Attack.text, s.Stat_Defence.text, s.Stat_HP.text, s.Stat_Crit.text, s.Stat_Cool.text);
    }

    [Fact]
    public void SoloShopCheckStatusAppliesRunesTearsElixirAndCaps()
    {
        SoloModeShop shop = Shop();
        try
        {
            Assert.Equal("30 0 100 0% 0%", Stats(shop));
            // Runes: attack and defence +3 %, HP +5 % a level, crit +2 a level.
            Buy(shop, 2);
            PlayerData.AttackRune_LV = PlayerData.DefenceRune_LV = PlayerData.HPRune_LV = 10;
            PlayerData.CritRune_LV = 5;
            Assert.Equal("39 26 150 10% 0%", Stats(shop));
            // Tear stacks: +stack/100 × (tier + 1) before the rune: (30 + 5) × 1.3.
            PlayerData.TearStack = 250; PlayerData.TearTier = 1;
            Assert.Equal("45 26 150 10% 0%", Stats(shop));
            // Elixir: everything × 1.1, shown green.
            SoloModeShop.ElixerStat = 1.1f; SoloModeShop.bElixer = true;
            Assert.Equal("49 28 165 11% 0%", Stats(shop));
            Assert.Equal(new Color(0f, 1f, 0f), shop.Stat_Attack.color);

            // Crit capped at 100; item 28 doubles after the cap and is capped again.
            shop = Shop();
            Buy(shop, 1);
            Assert.Equal("25%", Stats(shop).Split(' ')[3]);
            Buy(shop, 1, 1, 1, 1);
            Assert.Equal("100%", Stats(shop).Split(' ')[3]);
            shop = Shop();
            Buy(shop, 1, 1);
            GameEngine.Player_1.GetComponent<Player>().OwnedSpecialItem[28] = true;
            Assert.Equal("100%", Stats(shop).Split(' ')[3]);
            // Cooldown: 0.2 a Cold Core, capped at 40 %.
            shop = Shop();
            Buy(shop, 34);
            Assert.Equal("20%", Stats(shop).Split(' ')[4]);
            Buy(shop, 34, 34);
            Assert.Equal("40%", Stats(shop).Split(' ')[4]);
        }
        finally { Shop(); }
    }

    [Fact]
    public void SoloShopBuyItemNeedsGoldAndAFreeSlot()
    {
        SoloModeShop shop = Shop();
        try
        {
            GameEngine.Gold = 349;
            Buy(shop, 0);
            Assert.Equal((349, 0), (GameEngine.Gold, shop.OwnItems.Count));
            GameEngine.Gold = 350;
            Buy(shop, 0);
            Assert.Equal((0, 1, "BuySlot_1"), (GameEngine.Gold, shop.OwnItems.Count, shop.OwnItems[0].name));
            Assert.True(GameEngine.Player_1.GetComponent<Player>().OwnedSpecialItem[0]);
            Assert.Equal("42", shop.Stat_Attack.text);
            // Capacity 1: a second buy with gold enough changes nothing.
            PlayerData.BuyItemCapacity = 1;
            GameEngine.Gold = 1000;
            Buy(shop, 3);
            Assert.Equal((1000, 1), (GameEngine.Gold, shop.OwnItems.Count));
        }
        finally { Shop(); }
    }

    [Fact]
    public void StageClearPaysRunAndSavedGoldAndTearStacksStopAt3000()
    {
        Shop();
        int gold = PlayerData.Gold, rune = PlayerData.GoldRune_LV;
        try
        {
            // Stage 3, gold rune 2 (×1.1), 41 s: run gold +(300 + 2·50)·1.1, saved gold +10 + 9 + 20.
            GameEngine.StageLevel = 3; PlayerData.GoldRune_LV = 2; GameEngine.PlayTime = 41f;
            GameEngine.Gold = 0; PlayerData.Gold = 100; GameEngine.QStack = 80; PlayerData.TearStack = 100;
            GameEngine.bGameStart = true;
            GameEngine.engine.StageClear();
            Assert.Equal((440, 139, false), (GameEngine.Gold, PlayerData.Gold, GameEngine.bGameStart));
            Assert.Equal((139, 180), (PlayerPrefs.GetInt("Gold", 0), PlayerPrefs.GetInt("TearStack", 0)));
            // 2950 + 80 is capped at 3000; at the cap nothing is added or saved.
            PlayerData.TearStack = 2950;
            GameEngine.engine.StageClear();
            Assert.Equal((3000, 3000), (PlayerData.TearStack, PlayerPrefs.GetInt("TearStack", 0)));
            PlayerPrefs.SetInt("TearStack", 5);
            GameEngine.engine.StageClear();
            Assert.Equal((3000, 5), (PlayerData.TearStack, PlayerPrefs.GetInt("TearStack", 0)));
        }
        finally
        {
            PlayerData.Gold = gold; PlayerData.GoldRune_LV = rune; PlayerData.TearStack = 0;
            GameEngine.StageLevel = 1; GameEngine.QStack = 0; GameEngine.PlayTime = 0f;
        }
    }
}
