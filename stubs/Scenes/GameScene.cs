// Stand-in for the Unity scene file "GameScene", built in code as the editor would have saved it:
// the cameras, GameEngine and UIManager with every object they link, the lobby (menu buttons and
// the Main, Upgrade, Shop, Event and Settings tabs), the popups, the result panels and the in-game
// UIs of both players. The two shop panels come from Shops.cs, the prefabs from Prefabs.cs.
using UnityEngine;

namespace Scenes
{
    public static partial class SceneBook
    {
        /// <summary>The 6 MenuButtons, in UIManager.MenuButtons order (rows 3..8 name them).</summary>
        static readonly string[] MenuTabs = { "btn_Main", "btn_Upgrade", "btn_Shop", "btn_OtherGame", "btn_Setting", "btn_Ranking" };

        /// <summary>The rune rows of the Upgrade tab; UpgradeManager picks the rune by this name.</summary>
        static readonly string[] RuneRows = { "AttackUpgrade", "DefenceUpgrade", "HPUpgrade", "SpeedUpgrade", "CritUpgrade", "CritDMGUpgrade", "GoldUpgrade" };

        /// <summary>The event tab's games, in EventPage's index order (Text, Descript, Strings).</summary>
        static readonly string[] EventGames = { "btn_StellarFox", "btn_ColorDash", "btn_Grab", "btn_Syndra", "btn_Karthus" };

        static void BuildGameScene()
        {
            // ---- cameras ----
            // "Camera" is the UI camera: GameObject.Find("Camera") hangs popups, labels and bars under it.
            GameObject uiCamera = Obj("Camera");
            uiCamera.AddComponent<Camera>();
            GameObject mainCamera = Obj("Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.transform.position = new Vector3(0f, 0f, -10f);
            mainCamera.AddComponent<Camera>().orthographicSize = 11.25f; // 40 units wide at 16:9
            ScalableCamera scalable = mainCamera.AddComponent<ScalableCamera>();
            scalable.baseWidth = 1280f;
            scalable.baseHeight = 720f;

            // ---- GameEngine before UIManager: UIManager.Start reads GameEngine.audio ----
            GameObject engineObject = Obj("GameEngine");
            GameEngine engine = engineObject.AddComponent<GameEngine>();
            engineObject.AddComponent<AudioSource>();
            UIManager ui = Add<UIManager>("UIManager", uiCamera);
            GameObject lobby = ui.gameObject;

            engine.Player_Ezreal = new GameObject[SkinCount];
            engine.Enemy_Ezreal = new GameObject[SkinCount];
            for (int i = 0; i < SkinCount; i++)
            {
                engine.Player_Ezreal[i] = Resources.Load<GameObject>("Prefabs/" + HeroPrefix + (i + 1));
                engine.Enemy_Ezreal[i] = Resources.Load<GameObject>("Prefabs/" + OpponentPrefix + (i + 1));
            }

            // The arena: background, the coin burst of a beaten opponent, the aim arrows.
            engine.Background = Obj("Background", null, false);
            engine.CoinParticle = Obj("CoinParticle", null, false);
            engine.Arrow_1 = Obj("Arrow_1", null, false);
            engine.Arrow_1.AddComponent<SpriteRenderer>();
            engine.Arrow_2 = Obj("Arrow_2", null, false);
            engine.Arrow_2.AddComponent<SpriteRenderer>();

            // ---- menu buttons: each is a UILabel + UIButton (MainMenuTab colours the label) ----
            GameObject menu = Obj("MenuButtons", lobby);
            ui.MenuButtons = new UILabel[MenuTabs.Length];
            for (int i = 0; i < MenuTabs.Length; i++)
            {
                GameObject tab = Obj(MenuTabs[i], menu);
                UILabel label = ui.MenuButtons[i] = tab.AddComponent<UILabel>();
                UIButton button = Clickable(tab);
                if (i > 0)
                {   // as MainMenuTab leaves the buttons that are not chosen
                    label.color = button.defaultColor = new Color(223f / 255f, 215f / 255f, 148f / 255f);
                    tab.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                }
                if (MenuTabs[i] == "btn_Ranking") EventDelegate.Add(button.onClick, ui.ShowRanking);
                else EventDelegate.Add(button.onClick, () => ui.MainMenuTab(tab));
                if (MenuTabs[i] == "btn_Upgrade" || MenuTabs[i] == "btn_Shop")
                    tab.AddComponent<Alarm>().Image_Alarm = Sprite("Image_Alarm", tab, "", false).gameObject;
            }
            ui.SelectUI = Sprite("SelectUI", ui.MenuButtons[0].gameObject).transform;

            // ---- Main tab ----
            GameObject main = ui.Main = Obj("Main", lobby);
            Label("txt_IP", main).gameObject.AddComponent<IPUpdate>();
            GameObject selectMode = engine.SelectModePanel = Obj("SelectModePanel", lobby, false);
            UIButton gameStart = Button("btn_GameStart", main, () =>
            {   // SoloGameStart / PVPGameStart drop this entry again
                selectMode.SetActive(true);
                UIManager.loadedObjects.Add(selectMode);
            });
            ui.MainLabels = new[] { Caption(gameStart), Label("txt_BattleRecord", main) };
            engine.BattleScore = Label("BattleScore", main);
            engine.TierIcon = Sprite("TierIcon", main);
            UIButton skip = Button("Skip", main, ui.CheckSkipBox, false); // shown from tier 1
            engine.Skip = skip.gameObject;
            engine.SkipCheck = Sprite("SkipCheck", engine.Skip, "", false).gameObject;
            engine.SkipText = Label("SkipText", engine.Skip);
            engine.QuestGrid = Add<UIGrid>("QuestGrid", main);
            engine.Quest_1 = Obj("Quest_1", engine.QuestGrid.gameObject);
            engine.Quest_1_Text = Label("Quest_1_Text", engine.Quest_1);
            engine.Quest_2 = Obj("Quest_2", engine.QuestGrid.gameObject);
            engine.Quest_2_Text = Label("Quest_2_Text", engine.Quest_2);
            ui.ShowAds = Caption(Button("btn_ShowAds", main, ui.ShowRewardIP));
            foreach (string mode in new[] { "btn_Solo", "btn_PVP" })
            {
                UIButton button = Button(mode, selectMode, null);
                EventDelegate.Add(button.onClick, () => engine.ModeSelect(button.gameObject));
            }
            engine.AD_Coin = Button("AD_Coin", lobby, engine.GoToCoin, false).gameObject;

            // ---- Upgrade tab: gold, the rune rows, the random rune ----
            GameObject upgrade = ui.Upgrade = Obj("Upgrade", lobby, false);
            ui.UpgradeLabels = new UILabel[4];
            ui.UpgradeLabels[0] = Label("txt_MyIP", upgrade);
            Label("txt_IP", upgrade).gameObject.AddComponent<IPUpdate>();
            ui.UpgradeLabels[1] = Label("txt_PriceTitle", upgrade);
            foreach (string rune in RuneRows)
            {
                GameObject row = Obj(rune, upgrade);
                UpgradeManager manager = row.AddComponent<UpgradeManager>();
                manager.txt_Level = Label("txt_Level", row);
                manager.txt_Price = Label("txt_Price", row);
                manager.btn_RuneUp = Button("btn_RuneUp", row, manager.Upgrade);
            }
            UIButton randomRune = ui.RandomRuneButton = Button("btn_RandomRune", upgrade, ui.BuyRandomRunes);
            ui.UpgradeLabels[2] = Caption(randomRune);
            ui.UpgradeLabels[3] = Label("txt_Descript", randomRune.gameObject);
            ui.RandomRunePriceText = Label("txt_Price", randomRune.gameObject);
            ui.RandomRunePriceText.text = ui.RandomRunePrice.ToString();

            // ---- Shop tab: gold and the 13 skins (Skin_N sells skin N-1) ----
            GameObject shop = ui.Shop = Obj("Shop", lobby, false);
            ui.ShopLabels = new[] { Label("txt_MyIP", shop), Label("txt_PriceTitle", shop) };
            Label("txt_IP", shop).gameObject.AddComponent<IPUpdate>();
            for (int i = 0; i < SkinCount; i++)
            {
                GameObject row = Obj("Skin_" + (i + 1), shop);
                ShopManager skin = row.AddComponent<ShopManager>();
                skin.skinNum = i;
                skin.txt_Name = Label("txt_Name", row);
                skin.txt_Price = Label("txt_Price", row);
                skin.buyButton = Button("btn_Buy", row, skin.Buy);
                skin.selectButton = Button("btn_Select", row, skin.SelectSkin, false);
                skin.selectedeButton = Sprite("Selected", row, "selected", false).gameObject;
            }

            // ---- Event tab: one entry per promoted game ----
            GameObject eventTab = ui.Event = Obj("Event", lobby, false);
            EventPage page = eventTab.AddComponent<EventPage>();
            page.Text = new GameObject[EventGames.Length];
            page.Descript = new GameObject[EventGames.Length];
            page.Strings = new UILabel[2 * EventGames.Length];
            for (int i = 0; i < EventGames.Length; i++)
            {
                UIButton button = Button(EventGames[i], eventTab, null);
                GameObject entry = button.gameObject;
                EventDelegate.Add(button.onClick, () => page.GetReward(entry));
                page.Strings[i] = Label("txt_Name", entry);                 // rows 40..44
                page.Strings[EventGames.Length + i] = Label("txt_Install", entry); // rows 45..49
                page.Text[i] = page.Strings[EventGames.Length + i].gameObject;   // hidden once paid
                page.Descript[i] = Label("txt_Descript", entry).gameObject;   // row 50
            }

            // ---- Settings tab ----
            GameObject settings = ui.Settings = Obj("Settings", lobby, false);
            ui.SoundButton = Button("btn_Sound", settings, ui.SounOnOff);
            ui.JoystickButton = Button("btn_Joystick", settings, ui.JoystickLock);
            // Slot 0 (the sound caption) is never written by the code.
            ui.SettingLabels = new[] { null, Caption(ui.JoystickButton), Label("txt_PVPRule", settings) };
            Button("btn_Rate", settings, ui.RateUs);
            Button("btn_Share", settings, ui.ShareGame);
            Button("btn_Facebook", settings, ui.FacebookLink);
            Button("btn_Achievement", settings, ui.QuestTab);
            Button("btn_MasterOfGrab", settings, ui.LinkMasterOfGrab);

            // ---- the shops (Shops.cs) ----
            GameObject soloShop = engine.BuyPanel_Solo = BuildSoloShop(uiCamera);
            GameObject pvpShop = engine.BuyPanel = BuildPvpShop(uiCamera);
            ui.SoloModeShopLabels = SoloModeShopLabels;
            engine.ReadyPanel_EnemyEzreals = ReadyPanel_EnemyEzreals;
            engine.Player_1_BuyUI = pvpShop.transform.Find("Player_1_Panel").gameObject;
            engine.Player_2_BuyUI = pvpShop.transform.Find("Player_2_Panel").gameObject;

            // ---- popups (inactive until opened; ClosePopup/Back close them) ----
            GameObject exit = ui.Exit = Obj("ExitPopup", lobby, false);
            ui.ExitPopupText = Label("txt_Message", exit);
            ui.ExitPopupYes = Caption(Button("btn_Yes", exit, ui.QuitGame));
            ui.ExitPopupNo = Caption(Button("btn_No", exit, () => ui.ClosePopup(exit)));
            // One promotion card of the five at each opening; a card does what its Event tab entry does.
            RandomAds nativeAd = Add<RandomAds>("NativeAd", exit);
            nativeAd.Ads = new GameObject[EventGames.Length];
            for (int i = 0; i < EventGames.Length; i++)
            {
                GameObject card = nativeAd.Ads[i] = Button(EventGames[i], nativeAd.gameObject, null).gameObject;
                EventDelegate.Add(card.GetComponent<UIButton>().onClick, () => page.GetReward(card));
                NativAds ad = card.AddComponent<NativAds>();
                ad.Title = Label("txt_AdTitle", card);
                ad.Descript = Label("txt_AdDescript", card);
            }

            GameObject notice = ui.NoticePopup = Obj("NoticePopup", lobby, false);
            ui.warningText = Label("txt_Message", notice);
            ui.WaringPopup_Yes = Caption(Button("btn_Yes", notice, ui.SceneLoad));
            ui.WaringPopup_No = Caption(Button("btn_No", notice, () => ui.ClosePopup(notice)));

            GameObject empty = ui.EmptyWarning = Obj("EmptyWarning", lobby, false);
            ui.EmptyWarning_Text = Label("txt_Message", empty);
            ui.EmptyWarning_Yes = Caption(Button("btn_Yes", empty, () => soloShop.GetComponent<SoloModeShop>().StartGame()));
            ui.EmptyWarning_No = Caption(Button("btn_No", empty, () => ui.ClosePopup(empty)));

            GameObject pause = ui.PausePopup = Obj("PausePopup", lobby, false);
            ui.Pause_text = Label("txt_Message", pause);
            Button("btn_Resume", pause, () => ui.ClosePopup(pause));
            Button("btn_Home", pause, engine.ExitGame);
            Button("btn_Restart", pause, engine.RestartGame);

            GameObject tierUp = engine.TierUp_Panel = Obj("Panel_TierUp", lobby, false);
            engine.TierUp_Tier = Sprite("Tier", tierUp);
            engine.TierUp_Promote = Label("txt_Promote", tierUp);
            ui.TierUp_OK = Caption(Button("btn_OK", tierUp, () => ui.ClosePopup(tierUp)));
            ui.TierUp_Share = Caption(Button("btn_Share", tierUp, () => ui.ShareScreenshotWithText(string.Empty)));

            // ---- result panels (NextStage/ContinueGame replay their tweens) ----
            GameObject victory = ui.Victory_Panel = ResultPanel("Victory_Panel", lobby);
            ui.Victory_Reward = Add<TweenScale>("Reward", victory);
            ui.Victory_Reward_IP = Label("txt_RewardIP", ui.Victory_Reward.gameObject);
            GameObject victoryButtons = Obj("ButtonPanel", victory);
            victoryButtons.AddComponent<UIPanel>();
            ui.Victory_ButtonPanel = victoryButtons.AddComponent<TweenAlpha>();
            ui.Victory_btn_Home = Caption(Button("btn_Home", victoryButtons, engine.ExitGame));
            ui.Victory_btn_Next = Caption(Button("btn_Next", victoryButtons, engine.NextStage));

            GameObject defeat = ui.Defeat_Panel = ResultPanel("Defeat_Panel", lobby);
            ui.Defeat_Tip_Text = Label("txt_Tip", defeat);
            ui.Defeat_btn_Home = Caption(Button("btn_Home", defeat, engine.ExitGame));
            ui.Continue_Grid = Add<UIGrid>("Continue_Grid", defeat);
            UIButton adContinue = Button("btn_ADContinue", ui.Continue_Grid.gameObject, ui.ShowRewardContinue);
            ui.AD_Con_Button = adContinue.gameObject;
            ui.Defeat_btn_AD_Continue = Caption(adContinue);
            UIButton goldContinue = Button("btn_GoldContinue", ui.Continue_Grid.gameObject, ui.ContinueGame_Gold);
            ui.Gold_Con_Button = goldContinue.gameObject;
            ui.Defeat_btn_Gold_Continue = Caption(goldContinue); // Player reads its parent's button
            Button("btn_GoUpgrade", defeat, ui.GoToUpgrade);

            GameObject defeatPvp = ui.Defeat_Panel_PVP = Obj("Defeat_Panel_PVP", lobby, false);
            ui.PVP_Result_Text_Win = Label("txt_Result", defeatPvp);
            Button("btn_Home", defeatPvp, ui.SceneLoad);
            Button("btn_Restart", defeatPvp, engine.RestartGame);

            // ---- in-game UIs. Player_1_UI starts active: SoloGameStart spawns the hero, whose
            // StartSetting finds these objects, before it shows the UI. ----
            engine.Player_1_UI = PlayerUI(uiCamera, 1, new Vector3(-400f, 90f, 0f), true);
            engine.Player_2_UI = PlayerUI(uiCamera, 2, new Vector3(400f, -90f, 0f), false);
            engine.Solo_PauseButton = Button("Solo_PauseButton", uiCamera, ui.Pause, false).gameObject;
            engine.PVP_PauseButton = Button("PVP_PauseButton", uiCamera, ui.Pause, false).gameObject;
            engine.LetterBox = Obj("LetterBox", uiCamera, false);  // long screens, during a match
            engine.BannerAD_Line = Obj("BannerAD_Line", uiCamera);  // the banner's frame, in the lobby
        }

        /// <summary>The caption of a button: a UILabel child named "Label", as NGUI names it.</summary>
        static UILabel Caption(UIButton button)
        {
            return Label("Label", button.gameObject);
        }

        /// <summary>A result panel (inactive) with the panel alpha and the tweens the code replays.</summary>
        static GameObject ResultPanel(string name, GameObject parent)
        {
            GameObject go = Obj(name, parent, false);
            go.AddComponent<UIPanel>();
            go.AddComponent<TweenAlpha>();
            go.AddComponent<TweenPosition>();
            return go;
        }

        /// <summary>
        /// "Player_N_UI" (UIPanel, faded by the code): the joystick "Player_N_Joystick" at its rest
        /// position with its "Thumb", and the Q and E skill buttons with their cool sprite and text,
        /// named as Player.StartSetting finds them.
        /// </summary>
        static GameObject PlayerUI(GameObject uiCamera, int n, Vector3 joystickRest, bool active)
        {
            string prefix = "Player_" + n + "_";
            GameObject go = Obj(prefix + "UI", uiCamera, active);
            go.AddComponent<UIPanel>();
            GameObject joystickObject = Obj(prefix + "Joystick", go);
            joystickObject.transform.localPosition = joystickRest;
            UIJoystick joystick = joystickObject.AddComponent<UIJoystick>();
            joystick.thumb = Sprite("Thumb", joystickObject).transform;
            joystick.radius = 100f;
            foreach (string skill in new[] { "Q", "E" })
            {
                GameObject button = Button(prefix + skill + "_Skill", go, null).gameObject;
                button.AddComponent<SkillButtons>();
                Sprite(prefix + skill + "_Cool", button).fillAmount = 0f;
                Label(prefix + skill + "_Cool_Text", button);
            }
            return go;
        }
    }
}
