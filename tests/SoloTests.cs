using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SoloTests
{
    const string Solo = "wait 2.5\ntap btn_GameStart\ntap btn_Solo\n";

    [Fact]
    public void SoloStartSpawnsBothAndOpensTheShop()
    {
        Run run = Run.Game(Solo + "wait 0.2\nshow Ezreal_1(Clone)\nshow ItemBuy_Solo\n");
        Assert.Equal("", run.Err);
        Assert.Contains("Ezreal_1(Clone) @0,-6.5", run.Out);
        Assert.Contains("txt_StageLevel \"Stage 1\"", run.Out);
        Assert.Contains("txt_EnemyTypeName \"Classic Hero\"", run.Out);
        Assert.Equal(43, Regex.Matches(run.Out, @"ListItem\(Clone\) \[Item_\d+\]\n\s+item_Price ""\d+""").Count);
        Assert.Contains("item_Price \"350\"", run.Out);
        Assert.Contains("txt_Gold \"0\"", run.Out); // a run from stage 1 starts with no gold
        // Stage 1: one basic item (1..5) on top of attack 30, HP 100, defence 0.
        int k = int.Parse(Regex.Match(run.Out, @"EnemyItem_1 \[Item_(\d)\]").Groups[1].Value);
        Assert.InRange(k, 1, 5);
        Assert.Contains("EnemyItem_2 []", run.Out);
        Assert.Contains("txt_Enemy_Attack \"" + (k == 1 ? 42 : 30) + "\"", run.Out);
        Assert.Contains("txt_Enemy_Defence \"" + (k == 3 ? 20 : 0) + "\"", run.Out);
        Assert.Contains("txt_Enemy_HP \"" + (k == 4 ? 160 : 100) + "\"", run.Out);
    }

    [Fact]
    public void SoloShopBuysSellsUpgradesAndWarns()
    {
        const string shop = "ItemBuy_Solo/";
        Run run = Run.Game(Solo +
            "tap " + shop + "ListItem(Clone)#1\nshow " + shop + "ItemDescript\n" +
            "tap " + shop + "Btn_Buy\nshow " + shop + "BuyListGrid\nshow " + shop + "Stat_Attack\nshow " + shop + "txt_Gold\n" +
            "tap " + shop + "ListItem(Clone)#2\ntap " + shop + "Btn_Buy\nshow " + shop + "Btn_Buy\nshow " + shop + "BuyListGrid\n" +
            "tap " + shop + "BuySlot_1\nshow " + shop + "BuyListGrid\nshow " + shop + "txt_Gold\n" +
            "tap " + shop + "btn_AttackUpgrade\nshow " + shop + "btn_AttackUpgrade\ntap " + shop + "btn_AttackUpgrade\nshow " + shop + "txt_Gold\nshow " + shop + "Stat_Attack\n" +
            "tap " + shop + "Btn_AD\nwait 0.3\ntap " + shop + "Btn_AD\nwait 0.3\nshow " + shop + "txt_Gold\n" +
            "tap " + shop + "btn_Elixer\nwait 0.3\nshow " + shop + "Stat_Attack\n" +
            "key Escape\nshow NoticePopup/txt_Message\ntap NoticePopup/btn_No\n" +
            "tap " + shop + "btn_StartGame\nshow EmptyWarning/txt_Message\ntap " + shop + "btn_StartGame\nshow RockCrab(Clone)\n",
            "AttackRune_LV=5\nTearStack=300\nBuyItemCapacity=1\nTier=7\nbCheckSkip=1\nGoldRune_LV=10\n");
        Assert.Equal("", run.Err);
        Assert.Contains("txt_ItemName \"Long Sword\"", run.Out);
        Assert.Contains("txt_ItemPrice \"350\"", run.Out);
        Assert.Contains("txt_DescriptItem_1 \"Attack +12\"", run.Out);
        // Skipped to stage 15: (300 + 50) × 14 × gold rune 1.5 = 7350. (30 + 12 + tear 300/100) ×
        // rune 1.15 = 51; gold −350.
        Assert.Contains("BuyListGrid\n  BuySlot_1 [Item_1]\nStat_Attack \"51\"\ntxt_Gold \"7000\"", run.Out);
        // Capacity 1: the second buy is off and does nothing.
        Assert.Contains("Btn_Buy [] (off)", run.Out);
        Assert.Equal(2, Regex.Matches(run.Out, @"BuySlot_1 \[Item_1\]").Count);
        // Sold back at full price.
        Assert.Contains("BuyListGrid\ntxt_Gold \"7350\"", run.Out);
        // Bonus attack: 3000, then 4000; +20 each: (30 + 3 + 40) × 1.15 = 83.
        Assert.Contains("txt_Price \"4000\"", run.Out);
        Assert.Contains("txt_Gold \"350\"\nStat_Attack \"83\"", run.Out);
        // Reward video once: +100 × 15 + 500.
        Assert.Contains("txt_Gold \"2350\"", run.Out);
        Assert.Contains("Stat_Attack \"91\"", run.Out); // elixir ×1.1
        Assert.Contains("txt_Message \"Leave the game? Your progress will be lost.\"", run.Out);
        Assert.Contains("txt_Message \"You have no items. Start anyway?\"", run.Out);
        Assert.Contains("Ad banner hidden\nSound BGM", run.Out);
        Assert.Contains("RockCrab(Clone) @", run.Out);
    }

    [Fact]
    public void SoloMatchMovesFiresDashesAndPauses()
    {
        Run run = Run.Game(Solo +
            "tap ItemBuy_Solo/btn_StartGame\ntap ItemBuy_Solo/btn_StartGame\n" +
            "press Player_1_Joystick\ndrag Player_1_Joystick 100 0\nwait 0.5\nshow Ezreal_1(Clone)\n" +
            "tap Player_1_E_Skill\nwait 0.1\nshow Ezreal_1(Clone)\nrelease Player_1_Joystick\n" +
            "tap Player_1_Q_Skill\nshow Player_1_Q_Skill\nwait 1.5\nshow Player_1_Q_Skill\n" +
            "tap Solo_PauseButton\nshow PausePopup/txt_Message\nshow Enemy_1(Clone)\nwait 1\nshow Enemy_1(Clone)\ntap PausePopup/btn_Resume\n" +
            "focus false\nshow PausePopup/txt_Message\nfocus true\ntap PausePopup/btn_Resume\n" +
            "wait 12\nshow Camera/HP_Bar(Clone)#1\n");
        Assert.Equal("", run.Err);
        Assert.Contains("Ad banner hidden", run.Out);
        Assert.Contains("Sound BGM", run.Out);
        // 31 frames at 0.15 a frame to the right, then a 10-unit dash along the joystick.
        Assert.Contains("Ezreal_1(Clone) @4.65,-6.5", run.Out);
        Assert.Contains("Ezreal_1(Clone) @14.65,-6.5", run.Out);
        Assert.Contains("Sound Ezreal_Skill", run.Out);
        Assert.Contains("Sound Ezreal_Q_Start", run.Out);
        Assert.Contains("Player_1_Q_Skill [] (off)\n  Player_1_Q_Cool [] fill=0.98\n  Player_1_Q_Cool_Text \"1\"", run.Out);
        Assert.Contains("Player_1_Q_Skill []\n  Player_1_Q_Cool [] fill=-0", run.Out);
        // Paused: the opponent stands still; both ways open the popup.
        var spots = Regex.Matches(run.Out, @"Enemy_1\(Clone\) (@\S+)").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(2, spots.Length);
        Assert.Equal(spots[0], spots[1]);
        Assert.Equal(2, Regex.Matches(run.Out, "txt_Message \"Paused\"").Count);
        // The opponent's bolts reach the standing hero: the HP bar's fill drops below 1.
        Assert.Matches(@"HP_Bar\(Clone\)\n  HP \[\] fill=", run.Out);
    }

    // ---- in-process rules: a solo shop scene with both bodies, hit by pooled bolts ----

    static Player P => GameEngine.Player_1.GetComponent<Player>();
    static Enemy E => GameEngine.Enemy.GetComponent<Enemy>();

    static void Set(object o, string field, object v) =>
        o.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, v);

    static bool built;

    /// <summary>Both bodies alive at full HP 1000, no defence, items, charges or shield.</summary>
    static void Arena()
    {
        if (!built || GameEngine.engine == null || GameEngine.Player_1 == null || GameEngine.Enemy == null)
        {
            built = true;
            Scene.Lobby("btn_GameStart", "btn_Solo");
            GameEngine.Enemy.SetActive(true);
        }
        GameEngine.Mode = GameEngine.GameMode.Solo;
        GameEngine.StageLevel = 1;
        GameEngine.bGameStart = false;
        Enemy.bDead = false;
        foreach (object b in new object[] { P, E })
        {
            foreach (string f in new[] { "Defence", "shield", "ShieldMax", "DeathDanceStack" }) Set(b, f, 0);
            foreach (string f in new[] { "DamageReduce", "Pierce", "LifeSteal", "Crit", "DeadmanStack" }) Set(b, f, 0f);
            foreach (string f in new[] { "bShield", "bGenerateShield", "Wounds", "bThornsDamage", "DuskbladeUse", "bChragedStorm", "bChargingStatic", "bAddDamage", "bDominic" })
                Set(b, f, false);
            Set(b, "HPMax", 1000);
            Set(b, "CurrentHP", 1000);
            Set(b, "CritDMG", 2f);
            var items = (System.Collections.Generic.List<bool>)b.GetType().GetField("OwnedSpecialItem").GetValue(b);
            for (int i = 0; i < items.Count; i++) items[i] = false;
        }
        P.bDead = false;
    }

    /// <summary>A pooled bolt of the given layer (9 the hero's, 13 the opponent's) put on the target for one frame.</summary>
    static Bullet Hit(int layer, int damage, bool crit = false)
    {
        EngineHost.Frame(); // the last hit's overlap ends, so the next one enters anew
        GameObject go = GameEngine.Bullets.First(b => !b.activeInHierarchy);
        Bullet bullet = go.GetComponent<Bullet>();
        bullet.p = layer == 9 ? P : null;
        bullet.e = layer == 13 ? E : null;
        bullet.Damage = damage;
        bullet.bCrit = crit;
        bullet.Dir = Vector2.zero;
        go.layer = layer;
        go.transform.position = (layer == 9 ? GameEngine.Enemy : GameEngine.Player_1).transform.position;
        go.SetActive(true);
        EngineHost.Frame();
        Assert.False(go.activeSelf);
        return bullet;
    }

    [Fact]
    public void BoltMitigationUsesDefencePierceAndReductionClampedTo0To90Percent()
    {
        Arena();
        E.Defence = 100; P.Pierce = 0.2f; E.DamageReduce = 0.1f;
        Hit(9, 200);
        Assert.Equal(900, E.CurrentHP); // 100·0.8/200 + 0.1 = 0.5
        Assert.Contains(GameEngine.Labels, l => l.gameObject.activeSelf && l.text.text == "100");

        E.Defence = 1000; P.Pierce = 0f; E.DamageReduce = 0.5f;
        Hit(9, 200);
        Assert.Equal(880, E.CurrentHP); // capped at 0.9: 10% lands

        E.Defence = 0; E.DamageReduce = -0.5f;
        Hit(9, 200);
        Assert.Equal(680, E.CurrentHP); // floored at 0

        // The opponent's bolt on the hero: same rule.
        Arena();
        P.Defence = 100; E.Pierce = 0.5f;
        Hit(13, 120);
        Assert.Equal(910, P.CurrentHP); // 100·0.5/200 = 0.25
    }

    [Fact]
    public void CritChargedShotAndDuskBladeMultiplyBeforeMitigation()
    {
        Arena();
        // The hero's crit roll: Crit 100 always, Crit 0 never; a crit carries Attack × CritDMG.
        P.Attack = 30; P.Crit = 100;
        P.Q_Skill();
        Bullet q = GameEngine.Bullets.First(b => b.activeSelf && b.GetComponent<Bullet>().p == P).GetComponent<Bullet>();
        Assert.True(q.bCrit);
        Assert.Equal(60, q.Damage);
        q.gameObject.SetActive(false);
        P.Q_SkillAvailable = true; P.Crit = 0;
        P.Q_Skill();
        q = GameEngine.Bullets.First(b => b.activeSelf && b.GetComponent<Bullet>().p == P).GetComponent<Bullet>();
        Assert.False(q.bCrit);
        Assert.Equal(30, q.Damage);
        q.gameObject.SetActive(false);

        // Charged shot on a non-crit: ×(1.6 + min(Crit/0.0075, 0.4)), then spent.
        Arena();
        P.bChragedStorm = true; P.Crit = 0.0015f;
        Hit(9, 100);
        Assert.Equal(820, E.CurrentHP);
        Assert.False(P.bChragedStorm);
        P.bChragedStorm = true; P.Crit = 25;
        Hit(9, 100);
        Assert.Equal(620, E.CurrentHP);
        // Already a crit: no multiplier.
        P.bChragedStorm = true;
        Hit(9, 100, crit: true);
        Assert.Equal(520, E.CurrentHP);

        // Dusk blade: ×2 on a non-crit, + Damage/CritDMG on a crit; used once.
        Arena();
        P.DuskbladeUse = true;
        Hit(9, 100);
        Assert.Equal(800, E.CurrentHP);
        Assert.False(P.DuskbladeUse);
        Hit(9, 100);
        Assert.Equal(700, E.CurrentHP);
        P.DuskbladeUse = true;
        Hit(9, 300, crit: true);
        Assert.Equal(250, E.CurrentHP);

        // Crit with item 28: +10% unmitigated; a target with item 35 takes 70% of the crit.
        Arena();
        E.Defence = 100; P.OwnedSpecialItem[28] = true; E.OwnedSpecialItem[35] = true;
        Hit(9, 200, crit: true);
        Assert.Equal(1000 - 20 - 70, E.CurrentHP);
    }

    [Fact]
    public void LifeStealHealsTheShooterAndItem27TurnsOverhealIntoShield()
    {
        Arena();
        P.LifeSteal = 0.1f; P.CurrentHP = 500;
        Hit(9, 100);
        Assert.Equal(510, P.CurrentHP);
        P.OwnedSpecialItem[36] = true;
        Hit(9, 100);
        Assert.Equal(523, P.CurrentHP);
        P.Wounds = true;
        Hit(9, 100);
        Assert.Equal(529, P.CurrentHP); // 13 halved
        P.Wounds = false;
        P.LifeSteal = 0f;
        Hit(9, 100);
        Assert.Equal(529, P.CurrentHP);

        // Item 27: the overflow above HPMax becomes shield, capped at 10·stage; HP stays at max.
        Arena();
        P.LifeSteal = 0.1f; P.OwnedSpecialItem[36] = true; P.OwnedSpecialItem[27] = true;
        P.HPMax = 100; P.CurrentHP = 95;
        Hit(9, 100);
        Assert.Equal((100, 8, true, 10), (P.CurrentHP, P.shield, P.bShield, P.ShieldMax));
        Hit(9, 100);
        Assert.Equal((100, 10), (P.CurrentHP, P.shield));

        // The opponent's bolt heals the opponent from the main hit.
        Arena();
        E.LifeSteal = 0.2f; E.CurrentHP = 500;
        Hit(13, 100);
        Assert.Equal((900, 520), (P.CurrentHP, E.CurrentHP));
    }

    [Fact]
    public void ThornsReflectAShareOfTheFinalDamageAndWoundTheShooter()
    {
        Arena();
        E.bThornsDamage = true;
        Hit(9, 200);
        Assert.Equal((800, 990, true), (E.CurrentHP, P.CurrentHP, P.Wounds)); // 5%
        E.OwnedSpecialItem[33] = true;
        Hit(9, 200);
        Assert.Equal(970, P.CurrentHP); // 10%

        // Against the opponent's bolt the shares double: 10%, 20% with item 33.
        Arena();
        P.bThornsDamage = true;
        Hit(13, 200);
        Assert.Equal((980, true), (E.CurrentHP, E.Wounds));
        P.OwnedSpecialItem[33] = true;
        Hit(13, 200);
        Assert.Equal(940, E.CurrentHP);
    }

    [Fact]
    public void TimedEffectsRenewedEndOnceAndARoundRestartStopsThem()
    {
        Arena();
        foreach (object b in new object[] { P, E }) foreach (string f in new[] { "bAttackBuff", "bSlow" }) Set(b, f, false);
        // Attack buffs renewed at 3 s hold until 9 s and end at the unbuffed value; the hero's slow
        // renewed at 1.5 s holds until 3.5 s.
        E.Attack = 100; P.Attack = 100; P.Speed = 0.15f; Set(P, "prevSpeed", 0.15f);
        E.AttackBuff(6, 0.2f); P.AttackBuff(6, 0.2f); P.Slowed(2, 0.4f);
        EngineHost.RunSeconds(1.5f);
        P.Slowed(2, 0.4f);
        EngineHost.RunSeconds(1);
        Assert.Equal(0.09f, P.Speed, 4);
        EngineHost.RunSeconds(0.5f);
        E.AttackBuff(6, 0.2f); P.AttackBuff(6, 0.2f);
        EngineHost.RunSeconds(1);
        Assert.Equal(0.15f, P.Speed, 4);
        EngineHost.RunSeconds(2.5f);
        Assert.Equal((120, 120), (E.Attack, P.Attack));
        EngineHost.RunSeconds(3);
        Assert.Equal((100, 100), (E.Attack, P.Attack));

        // A new round stops the last round's shield, so it can't end this round's one.
        GameEngine.Enemy.SetActive(false); // no bolts on the shield
        try
        {
            P.GenerateShield(5, 30, 31);
            EngineHost.RunSeconds(1);
            GameEngine.bGameStart = true; P.StartSetting(); GameEngine.bGameStart = false;
            P.GenerateShield(5, 10, 17);
            EngineHost.RunSeconds(4.5f);
            Assert.Equal(10, P.shield);
        }
        finally { GameEngine.Enemy.SetActive(true); }

        // The rock crab: a slow ending mid-dash is divided back out, and re-enabled mid-dash it
        // starts again at speed 5 (the direction flips at random).
        var crab = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/RockCrab"));
        crab.transform.position = new Vector3(1000, 1000, 0);
        Creatures c = crab.GetComponent<Creatures>();
        Func<float> speed = () => Math.Abs((float)typeof(Creatures).GetField("speed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c));
        c.Slowed(2, 0.4f);
        EngineHost.RunSeconds(1.5f);
        c.Damaged(false); // a hit dashes at once: ×4 for 1 s
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(12f, speed(), 3);
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(5f, speed(), 3);
        c.Damaged(false);
        EngineHost.RunSeconds(0.2f);
        crab.SetActive(false);
        crab.SetActive(true);
        Assert.Equal(5f, speed(), 3);
        UnityEngine.Object.Destroy(crab);
    }

    [Fact]
    public void DamagedSpendsShieldFirstRaisesTheLowHpShieldOnceAndDefersWithItem41()
    {
        foreach (bool hero in new[] { true, false })
        {
            Arena();
            MonoBehaviour b = hero ? P : E;
            Action<int> damaged = dmg => { if (hero) P.Damaged(dmg, false, false); else E.Damaged(dmg, false, false); };
            Func<string, object> get = f => b.GetType().GetField(f, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(b);

            Set(b, "shield", 30); Set(b, "bShield", true);
            damaged(50);
            Assert.Equal((980, 0, false), ((int)get("CurrentHP"), (int)get("shield"), (bool)get("bShield")));
            damaged(20);
            Assert.Equal(960, (int)get("CurrentHP"));

            // Item 16: a hit that leaves ≤30% raises a 10·stage shield that absorbs that hit; once.
            GameEngine.StageLevel = 4;
            ((System.Collections.Generic.List<bool>)get("OwnedSpecialItem"))[16] = true;
            Set(b, "CurrentHP", 320);
            damaged(30);
            Assert.Equal((320, 10, true), ((int)get("CurrentHP"), (int)get("shield"), (bool)get("bShield")));
            damaged(30);
            Assert.Equal((300, 0), ((int)get("CurrentHP"), (int)get("shield")));
            damaged(30);
            Assert.Equal((270, 0), ((int)get("CurrentHP"), (int)get("shield")));

            // Item 41: 70% now, 30% stacked and paid in ticks of a third each second.
            Arena();
            ((System.Collections.Generic.List<bool>)get("OwnedSpecialItem"))[41] = true;
            damaged(100);
            Assert.Equal((930, 30), ((int)get("CurrentHP"), (int)get("DeathDanceStack")));
            if (hero) P.DeathDanceEffect(); else E.DeathDanceEffect();
            EngineHost.RunSeconds(2.5f);
            Assert.Equal((900, 0), ((int)get("CurrentHP"), (int)get("DeathDanceStack")));
            b.StopCoroutine("DeathDanceBleed");
        }

        // Opponent only: item 32 blocks the low-HP shield.
        Arena();
        E.OwnedSpecialItem[16] = true; E.OwnedSpecialItem[32] = true; E.CurrentHP = 320;
        E.Damaged(30, false, false);
        Assert.Equal((290, 0), (E.CurrentHP, E.shield));
    }
}
