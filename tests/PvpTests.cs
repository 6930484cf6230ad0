/*
 * Drives the two-player mode two ways: one test feeds Run.Game a whole scripted session and
 * searches its printed output, and the others load the lobby in-process through PvpShop and call
 * ReadyPanel.GameReady directly. Each in-process test presses every panel's ready button twice
 * before it reads GameEngine.Player_1, Player_2 or their joysticks. Item effects come from each
 * panel's OwnedSpecialItem flags, and the item-38 bonus is reached through a private Bullet method
 * by reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class PvpTests
{
    [Fact]
    public void TwoPlayersShopReadyFightRestartAndGoHome()
    {
        // P1 prefixes paths inside player 1's shop panel, and fight is three Q-skill taps with
        // waits that are reused per round; its Player_2_Q copy, played twice, makes player 2 the
        // shooter in the second round.
        string P1 = "ItemBuy_PVP/Player_1_Panel/", fight = "wait 1\ntap Player_1_Q_Skill\nwait 1\ntap Player_1_Q_Skill\nwait 1\ntap Player_1_Q_Skill\nwait 2\n";
        // The second argument presets the saved value Skin1 to 1 before the script runs.
        Run run = Run.Game("wait 2.5\ntap btn_GameStart\ntap btn_PVP\nshow ItemBuy_PVP/Player_2_Panel/txt_Gold\n"
            + $"tap {P1}ListItem(Clone)#38\ntap {P1}btn_Buy\ntap {P1}ListItem(Clone)#1\ntap {P1}btn_Buy\ntap {P1}BuySlot_2\nshow {P1}txt_Gold\nshow {P1}BuyListGrid\nshow {P1}Status\n"
            + $"tap btn_Ready_Player_1\nshow {P1}SelectSkin\ntap {P1}btn_Next\ntap {P1}btn_Back\nshow ItemBuy_PVP/Player_1_Panel\n"
            + $"tap btn_Ready_Player_1\nshow {P1}SelectSkin\ntap btn_Ready_Player_1\nshow {P1}Ready\ntap btn_Ready_Player_2\ntap btn_Ready_Player_2\n"
            + "show Ezreal_2(Clone)\nshow Ezreal_1(Clone)\nshow Player_1_UI\nshow Player_2_UI\n" + fight
            + "show Defeat_Panel_PVP\ntap Defeat_Panel_PVP/btn_Restart\nwait 0.2\nshow ItemBuy_PVP/Player_1_Panel/txt_Gold\n"
            + "tap btn_Ready_Player_1\ntap btn_Ready_Player_1\ntap btn_Ready_Player_2\ntap btn_Ready_Player_2\n" + fight.Replace("Player_1_Q", "Player_2_Q") + fight.Replace("Player_1_Q", "Player_2_Q")
            + "show Defeat_Panel_PVP\ntap Defeat_Panel_PVP/btn_Home\nwait 0.5\nshow btn_GameStart\n", "Skin1=1\n");
        Assert.Equal("", run.Err);
        string o = run.Out;
        Assert.Contains("txt_Gold \"10000\"", o);
        // Worked: 10000 − 7000 leaves 3000 spent, which is the price of item 38.
        Assert.Contains("txt_Gold \"7000\"", o);    // 350 back for the sold Long Sword
        // Only item 38 stays in the grid: the Status line follows slot 1 directly, so no second
        // slot is listed.
        Assert.Contains("BuyListGrid\n  BuySlot_1 [Item_38]\nStatus", o);
        Assert.Contains("txt_Attack \"100\"", o);
        Assert.Contains("SelectSkin\n  btn_Back []\n  btn_Next []\n  Ezreal_1\n", o);
        // btn_Back hid the choice; the next press shows it again at the skin picked with btn_Next
        Assert.Contains("\n  btn_Ready_Player_1 []\n    txt_Ready \"Ready\"\nSound Click\nSelectSkin\n  btn_Back []\n  btn_Prev []\n  Ezreal_2\nSound Click\nReady\n", o);
        Assert.Contains("Ezreal_2(Clone) @0,-6.5", o); // player 1's chosen skin below, player 2 above
        Assert.Contains("Ezreal_1(Clone) @0,6.5", o);
        Assert.Contains("Player_1_UI\n  Player_1_Joystick", o);
        Assert.Contains("Player_2_UI\n  Player_2_Joystick", o);
        Assert.Contains("Sound Ezreal_Q_Hit", o);
        // IndexOf gives −1 when a result is missing, so win1 > 0 proves player 1 won and win2 >
        // win1 proves player 2's win came in the later round; the full output is the failure
        // message.
        int win1 = o.IndexOf("txt_Result \"[1EFF00FF]Player1[-] Win!\""), win2 = o.IndexOf("txt_Result \"[1EFF00FF]Player2[-] Win!\"");
        Assert.True(win1 > 0 && win2 > win1, o);
        // Searched only after the first win, so the 10000 must come from the restarted round's
        // shop, not the opening one.
        Assert.Contains("txt_Gold \"10000\"", o.Substring(win1));   // the new round's shop
        Assert.Contains("btn_GameStart []\n  Label \"Game Start\"", o.Substring(win2));
    }
    [Fact]
    public void AMovingJoystickIsReleasedByItsOwnFingerAfterTheOtherLifts()
    {
        var (p1, p2) = PvpShop();
        foreach (ReadyPanel panel in new[] { p1, p2 })
            for (int press = 0; press < 2; press++)
                panel.GameReady(panel.transform.Find("btn_Ready_Player_" + (panel == p1 ? 1 : 2)).gameObject);
        // Player 2's joystick, which the test expects back at localPosition (400, −90, 0) once it
        // is released.
        Transform two = GameObject.Find("Player_2_Joystick").transform;
        // JoystickLock is static and outlives this test, so it is saved here and restored in
        // finally.
        int lockWas = PlayerData.JoystickLock;
        PlayerData.JoystickLock = 1;
        Touch a = new Touch { position = new Vector2(100, 100), fingerId = 0 }, b = new Touch { position = new Vector2(1180, 620), fingerId = 1 };
        // Each call replaces the simulated touch list and advances exactly one engine frame with
        // those touches.
        void Fingers(params Touch[] touches) { Input.Touches.Clear(); Input.Touches.AddRange(touches); EngineHost.Frame(); }
        try
        {
            // Player 1's finger (lower left) comes first, player 2's (upper right) second.
            a.phase = TouchPhase.Began; Fingers(a);
            a.phase = TouchPhase.Stationary; b.phase = TouchPhase.Began; Fingers(a, b);
            // Player 2's finger has moved its joystick off the rest position while player 1's
            // finger is still down.
            Assert.NotEqual(new Vector3(400, -90, 0), two.localPosition);
            // Player 1 lifts while player 2 holds; from the next frame only b is listed, so b
            // becomes the first touch.
            a.phase = TouchPhase.Ended; b.phase = TouchPhase.Stationary; Fingers(a, b);
            Fingers(b);
            // Player 2's finger is now the first touch; its lift still releases its joystick.
            b.phase = TouchPhase.Ended; Fingers(b);
            Assert.Equal(new Vector3(400, -90, 0), two.localPosition);
        }
        finally { PlayerData.JoystickLock = lockWas; Input.Touches.Clear(); }
    }

    /// <summary>The GameScene lobby (loading the first scene once per process), then btn_GameStart, btn_PVP.</summary>
    static (ReadyPanel, ReadyPanel) PvpShop()
    {
        Scene.Lobby("btn_GameStart", "btn_PVP");
        return (GameObject.Find("Player_1_Panel").GetComponent<ReadyPanel>(), GameObject.Find("Player_2_Panel").GetComponent<ReadyPanel>());
    }

    [Fact]
    public void EachPlayersThornsPierceAndDamageReductionFollowItsOwnItemsWhicheverPanelReadiesLast()
    {
        // Runs twice, readying player 2's panel last and then player 1's, so the stats can't
        // depend on which panel starts the match.
        foreach (int last in new[] { 1, 2 })
        {
            var (p1, p2) = PvpShop();
            foreach (int i in new[] { 33, 38, 32, 10 }) p1.OwnedSpecialItem[i] = true;   // thorns; pierce 0.35 + 0.1; 0.05
            foreach (int i in new[] { 42, 24 }) p2.OwnedSpecialItem[i] = true;           // pierce 0.25; 0.12
            foreach (ReadyPanel panel in last == 2 ? new[] { p1, p2 } : new[] { p2, p1 })
                for (int press = 0; press < 2; press++)
                    panel.GameReady(panel.transform.Find("btn_Ready_Player_" + (panel == p1 ? 1 : 2)).gameObject);
            Player one = GameEngine.Player_1.GetComponent<Player>(), two = GameEngine.Player_2.GetComponent<Player>();
            Assert.True(GameEngine.bGameStart);
            Assert.True(one.transform.localScale.y > 0 && two.transform.localScale.y < 0);   // facing each other
            Assert.True(one.bThornsDamage);
            Assert.False(two.bThornsDamage);
            // Expected values are the sums of the flags set above, compared to four decimals: 0.35
            // + 0.1 = 0.45 for player 1 and 0.25 alone for player 2.
            Assert.Equal(0.45f, one.Pierce, 4);
            Assert.Equal(0.25f, two.Pierce, 4);
            Assert.Equal(0.05f, one.DamageReduce, 4);
            Assert.Equal(0.12f, two.DamageReduce, 4);
        }
    }

    [Fact]
    public void Item38AddsTwentyPercentInPvpOnlyWhenTheOtherPlayerHasMoreHP()
    {
        var (p1, p2) = PvpShop();
        p1.GameReady(p1.transform.Find("btn_Ready_Player_1").gameObject);
        p1.GameReady(p1.transform.Find("btn_Ready_Player_1").gameObject);
        p2.GameReady(p2.transform.Find("btn_Ready_Player_2").gameObject);
        p2.GameReady(p2.transform.Find("btn_Ready_Player_2").gameObject);
        Player one = GameEngine.Player_1.GetComponent<Player>(), two = GameEngine.Player_2.GetComponent<Player>();
        // A bare Bullet on a new GameObject, used only as the receiver of the private effect
        // method and destroyed at the end.
        Bullet bullet = new GameObject("TestBullet").AddComponent<Bullet>();
        MethodInfo effect = typeof(Bullet).GetMethod("SpecialItemEffect_Player", BindingFlags.NonPublic | BindingFlags.Instance);
        // Sets the shooter's and the other player's HPMax and the shooter's bDominic flag, resets
        // Damage to 100, runs the effect once and returns the changed damage.
        int Hit(Player shooter, int shooterHP, int otherHP, bool dominic)
        {
            shooter.HPMax = shooterHP;
            (shooter == one ? two : one).HPMax = otherHP;
            shooter.bDominic = dominic;
            bullet.Damage = 100;
            effect.Invoke(bullet, new object[] { shooter });
            return bullet.Damage;
        }
        // 100 against 200 with the flag gives 120 for either shooter; a higher shooter HPMax (200
        // vs 100) or the flag off leaves 100.
        Assert.Equal(120, Hit(one, 100, 200, true));
        Assert.Equal(120, Hit(two, 100, 200, true));
        Assert.Equal(100, Hit(two, 200, 100, true));
        Assert.Equal(100, Hit(one, 100, 200, false));
        Object.Destroy(bullet.gameObject);
    }
}
