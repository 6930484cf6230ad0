/*
 * Runs the menu and in-game UI of a Unity scene: switching bottom-menu tabs, opening and closing
 * popups, handling the back key, toggling sound and joystick settings, granting ad and shop
 * rewards, and starting native share, store and leaderboard actions. Open screens are tracked in
 * the static loadedObjects list, used as a stack whose last entry is the screen on top. The show
 * methods push onto it, ClosePopup and Back pop it, and Backbutton reads the top entry's
 * GameObject name to decide what the back key does. Player settings live in PlayerData and are
 * written to PlayerPrefs right after each change. Start publishes this instance in uiManager,
 * shows the main tab and fills in text, and Update polls the back key and the rune price every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.InteropServices;


public class UIManager : MonoBehaviour {

	/// <summary>
	/// Set in Start, so it refers to the most recently started instance; other code reaches this
	/// manager through it.
	/// </summary>
	public static UIManager uiManager;//유아이매니저 캐싱용 변수

	/// <summary>
	/// Selection marker that MainMenuTab reparents under the chosen bottom button, so it follows
	/// whichever tab is selected.
	/// </summary>
	public Transform SelectUI;//맨 아래 넘어갈수 있는 버튼에 마우스가 가까우면 변하는 그림의 위치정보를 가지고 있는 변수
	
	public GameObject Main;//메인탭
	public GameObject Upgrade;//강화탭
	public GameObject Shop;//상점탭
	public GameObject Event;//다른게임탭
	public GameObject Settings;//설정탭
	public GameObject PausePopup;//일시정지팝업
	public GameObject NoticePopup;//인게임에서 배틀모드인 1vs1에서나왔을때 나갈지안나갈지 물어보는 팝업이 나옵니다
	public GameObject Exit;//게임종료창
	public GameObject Tutorial_Solo;//튜토리얼 솔로버전
	public GameObject Tutorial_PVP;//튜토리얼 1vs1버전

	public UILabel txt_Gold;//골드로 구매 비싼 버튼 텍스트

	public UILabel ExitPopupText;//게임종료팝업 텍스트
	public UILabel ExitPopupYes;//"예" 텍스트
	public UILabel ExitPopupNo;//"아니오" 텍스트

	public UILabel warningText;//인게임 나갈때 나가면 해당스테이지가 아이템이초기화된다는 경고메시지 텍스트
	public UILabel WaringPopup_Yes;//"예" 텍스트
	public UILabel WaringPopup_No;//"아니오" 텍스트

	public GameObject EmptyWarning;//아이템슬롯이나 인벤토리가 가득찻을때 뜨는텍스트팝업
	public UILabel EmptyWarning_Text;
	public UILabel EmptyWarning_Yes;
	public UILabel EmptyWarning_No;

	public UILabel TierUp_OK;//티어달성팝업 확인버튼
	public UILabel TierUp_Share;//티어달성팝업 공유버튼

	public UILabel Pause_text;//일시정지팝업 텍스트

	public GameObject Victory_Panel;//1vs1에서 승리할시 뜨는 승리패널
	public TweenAlpha Victory_ButtonPanel;
	public TweenScale Victory_Reward;
	public UILabel Victory_btn_Home;
	public UILabel Victory_btn_Next;
	public UILabel Victory_Reward_IP;//보상IP텍스트
	
	public GameObject Defeat_Panel;//솔로에서 패배할시 뜨는패배팝업
	public GameObject Defeat_Panel_PVP;//1vs1에서 패배할시 뜨는패배팝업
	public TweenAlpha Defeat_ButtonPanel;
	public TweenScale Defeat_Tip;
	public UILabel Defeat_btn_Home;
	public UILabel Defeat_btn_AD_Continue;
	public UILabel Defeat_btn_Gold_Continue;
	public UILabel Defeat_Tip_Text;
	public UILabel Defeat_IP;//솔로에서 획득한 IP//1vs1에서는 해당사항 없음.
	public GameObject AD_Con_Button;//광고로 이어하기버튼
	public GameObject Gold_Con_Button;//골드로 이어하기 버튼
	public UIGrid Continue_Grid;

	public UILabel PVP_Result_Text_Win;//1vs1에서 획득한 IP//승자측에서만 보임

	public UILabel[] MenuButtons;//메인화면 아래쪽 이동버튼
	public UILabel[] MainLabels;//메인탭의 두개의 버튼 텍스트\\상점,게임시작
	public UILabel[] ShopLabels;//상점탭의 두개의 버튼 텍스트\\솔로모드상점,PVP모드상점
	public UILabel[] SettingLabels;//설정 버튼들\\사운드,조이스틱,PVP룰,제작,건의사항,랭킹,공유,별점,계정초기화
	public UILabel[] SoloModeShopLabels;//솔로모드상점의 텍스트들\\가격,보상버튼,보상보유가치텍스트,엘릭서,광고버튼
	public UILabel[] UpgradeLabels;//강화탭
	public UIButton SoundButton;//사운드 버튼
	public UIButton JoystickButton;//조이스틱 버튼
	public UILabel ShowAds;//광고보며 보상받기 텍스트

	/// <summary>
	/// Latch for the back key: Input.GetKey stays true every frame while the key is held, so this
	/// flag lets Backbutton act once per press and is cleared when the key is released.
	/// </summary>
	public bool bBackPressed;//백키를 눌럿는지 누르고있는지를 판단케하는 변수

	/// <summary>
	/// File name passed to ScreenCapture.CaptureScreenshot; ShareScreenshotWithText builds the
	/// shared path from persistentDataPath plus this name.
	/// </summary>
	public string ScreenshotName = "screenshot.png";

	/// <summary>
	/// Static so it survives SceneManager.LoadScene: GoToUpgrade sets it before reloading the
	/// scene, and the next Start reads it to open the upgrade tab and then clears it.
	/// </summary>
	private static bool bGoUpgrade = false;
	/// <summary>
	/// Stack of open screens and popups, last entry on top. Being static, it is shared by every
	/// instance and is not reset when a scene loads.
	/// </summary>
	public static List<GameObject> loadedObjects = new List<GameObject>();

	public UIButton RandomRuneButton;//랜덤룬강화버튼
	public UILabel RandomRunePriceText;
	/// <summary>
	/// Gold cost of one random rune; CheckRunePrice compares it to PlayerData.Gold and
	/// BuyRandomRunes subtracts it.
	/// </summary>
	public int RandomRunePrice = 2000;

	//공유기능use------------------------------------------------------------------------------------------
	public struct ConfigStruct
	{
		public string title;
		public string message;
	}

	/// <summary>
	/// "__Internal" binds to native code linked into the app binary, which is how Unity calls
	/// statically linked iOS plugins.
	/// </summary>
	[DllImport ("__Internal")]
	 private static extern void showAlertMessage(ref ConfigStruct conf); 

	/// <summary>
	/// Copies the title and message into a ConfigStruct and passes it by reference to the native
	/// alert call.
	/// </summary>
	public static void CallSocialShare(string title, string message)
	{
		ConfigStruct conf = new ConfigStruct();
		conf.title  = title;
		conf.message = message;
		showAlertMessage(ref conf);
	}


	/// <summary>
	/// Fields handed to the native sharing function; CallSocialShareAdvanced fills each one from
	/// its arguments.
	/// </summary>
	public struct SocialSharingStruct
	{
		public string text;
		public string url;
		public string image;
		public string subject;
	}

	[DllImport ("__Internal")]
	private static extern void showSocialSharing(ref SocialSharingStruct conf); 

	/// <summary>
	/// Same pattern as CallSocialShare, but with text, subject, url and image for the native share
	/// sheet.
	/// </summary>
	public static void CallSocialShareAdvanced(string defaultTxt, string subject, string url, string img)
	{
		SocialSharingStruct conf = new SocialSharingStruct();
		conf.text  = defaultTxt;
		conf.url = url;
		conf.image = img;
		conf.subject = subject;
		showSocialSharing(ref conf);
	}
	//공유기능------------------------------------------------------------------------------------------
	
	void Start () 
	{
		uiManager = this;
		
		// Clears the static enemy death flag at scene start, since statics keep their values
		// across scene loads.
		Enemy.bDead = false;
		Main.SetActive(true);//게임시작시 초기화면은 메인화면으로
		loadedObjects.Add (Main);
		// Main is shown first, so only the first bottom button gets the bright white colour and
		// full scale; MainMenuTab later dims the rest to 0.8.
		MenuButtons[0].GetComponent<UILabel>().color = new Color(1f,1f,1f);//초기에는 최하단 버튼중 뷰었는 오브젝트만 밝은색으로변경
		MenuButtons[0].transform.localScale = new Vector3(1f,1f,1f);//초기화면일때 최하단 버튼중 보이는 오브젝트만 크기변경
		//초기화면스펙은 초기에 다른 버튼들보다 크게 만든다
		if(bGoUpgrade)//인게임에서 배틀룬 부족시 강화창으로 왔을때
		{
			// Runs after Main has been pushed, so the upgrade tab replaces it as the visible tab
			// while Main stays below it in loadedObjects.
			MainMenuTab(MenuButtons[1].gameObject);
			bGoUpgrade = false;
		}
		
		// Runs last, after the tab setup, so every label and toggle icon is filled in whether the
		// start tab is Main or Upgrade.
		SetLanguage();//언어팩에 따른 글자변환
	}
	
	/// <summary>
	/// Fills labels from the language table Global.Strings[3] by fixed index, then makes the sound
	/// and joystick buttons match the saved PlayerData values. Several labels share one entry, for
	/// example index 60 and 61 serve as yes and no on three popups.
	/// </summary>
	void SetLanguage()
	{//언어팩에 따른 언어 세팅
		MenuButtons[0].text = Global.Strings[3][3];//아래의 버튼들은 뜰때 처음로딩될때 언어팩에서 가져온 텍스트로 바꿔준다.
		MenuButtons[1].text = Global.Strings[3][4];
		MenuButtons[2].text = Global.Strings[3][5];
		MenuButtons[3].text = Global.Strings[3][6];
		MenuButtons[4].text = Global.Strings[3][7];
		MenuButtons[5].text = Global.Strings[3][8];
		
		MainLabels[0].text = Global.Strings[3][9];
		MainLabels[1].text = Global.Strings[3][10];

		ShopLabels[0].text = Global.Strings[3][27];
		ShopLabels[1].text = Global.Strings[3][39];
		
		UpgradeLabels[0].text = Global.Strings[3][27];
		UpgradeLabels[1].text = Global.Strings[3][39];

		UpgradeLabels[2].text = Global.Strings[3][100];
		UpgradeLabels[3].text = Global.Strings[3][101];
		
		// Sound 0 means sound on: the button shows the on icon and both audio sources are enabled.
		// Any other value is treated as off here.
		if(PlayerData.Sound == 0)
		{
			SoundButton.normalSprite = "Icon_SoundOn";
			SoundButton.disabledSprite = "Icon_SoundOn";
			SoundButton.hoverSprite = "Icon_SoundOn";
			SoundButton.pressedSprite = "Icon_SoundOn";
			SoundButton.GetComponent<UISprite>().spriteName = "Icon_SoundOn";
			Global.soundAudio.enabled = true;
			GameEngine.audio.enabled = true;
		}
		else
		{
			SoundButton.normalSprite = "Icon_SoundOff";
			SoundButton.disabledSprite = "Icon_SoundOff";
			SoundButton.hoverSprite = "Icon_SoundOff";
			SoundButton.pressedSprite = "Icon_SoundOff";
			SoundButton.GetComponent<UISprite>().spriteName = "Icon_SoundOff";
			Global.soundAudio.enabled = false;
			GameEngine.audio.enabled = false;
		}
		
		// JoystickLock 0 shows the lock icon and any other value shows the move icon, matching
		// what JoystickLock() sets when it toggles.
		if(PlayerData.JoystickLock == 0)
		{
			JoystickButton.normalSprite = "Joystick_Lock";
			JoystickButton.disabledSprite = "Joystick_Lock";
			JoystickButton.hoverSprite = "Joystick_Lock";
			JoystickButton.pressedSprite = "Joystick_Lock";
			JoystickButton.GetComponent<UISprite>().spriteName = "Joystick_Lock";
		}
		else
		{
			JoystickButton.normalSprite = "Joystick_Move";
			JoystickButton.disabledSprite = "Joystick_Move";
			JoystickButton.hoverSprite = "Joystick_Move";
			JoystickButton.pressedSprite = "Joystick_Move";
			JoystickButton.GetComponent<UISprite>().spriteName = "Joystick_Move";
		}
		
		SettingLabels[1].text = Global.Strings[3][53];
		SettingLabels[2].text = Global.Strings[3][54];
		
		SoloModeShopLabels[0].text = Global.Strings[3][55];
		SoloModeShopLabels[3].text = Global.Strings[3][58];
		SoloModeShopLabels[4].text = Global.Strings[3][62];

		Victory_btn_Home.text = Global.Strings[3][80];//이하 승리패배 팝업 텍스트
		Victory_btn_Next.text = Global.Strings[3][83];
		Defeat_btn_Home.text = Global.Strings[3][80];
		Defeat_btn_AD_Continue.text = Global.Strings[3][82];
		Defeat_btn_Gold_Continue.text = Global.Strings[3][82];
		Defeat_Tip_Text.text = Global.Strings[3][78];
		
		warningText.text = Global.Strings[3][59];//게임시나가기팝업텍스트
		WaringPopup_Yes.text = Global.Strings[3][60];
		WaringPopup_No.text = Global.Strings[3][61];
		
		EmptyWarning_Text.text = Global.Strings[3][87];//아이템슬롯이나 아이템인벤토리가 가득차서 아이템을 받을수 없을때 뜨는 팝업텍스트
		EmptyWarning_Yes.text = Global.Strings[3][60];
		EmptyWarning_No.text = Global.Strings[3][61];

		ExitPopupText.text = Global.Strings[3][67];//가임종료하기팝업텍스트
		ExitPopupYes.text = Global.Strings[3][60];
		ExitPopupNo.text = Global.Strings[3][61];
		
		TierUp_OK.text = Global.Strings[3][76];//티어업 팝업 텍스트
		TierUp_Share.text = Global.Strings[3][77];
		
		Pause_text.text = Global.Strings[3][66];//일시정지팝업 텍스트
		
		ShowAds.text = Global.Strings[3][97];//벼락IP받기 텍스트
	}
	
	/// <summary>
	/// Runs every frame: the back-key check needs per-frame polling for its press latch, and the
	/// rune button state follows gold changes made anywhere.
	/// </summary>
	void Update () 
	{
		Backbutton();
		CheckRunePrice();//룬 강화상점 구매시 가격이되는지에 따라 변함.
	}
	
	//메인메뉴 탭이동
	public void MainMenuTab(GameObject tab)
	{
		Main.SetActive(false);
		Upgrade.SetActive(false);
		Shop.SetActive(false);
		Event.SetActive(false);
		Settings.SetActive(false);
		
		for(int i=0; i<MenuButtons.Length; i++)
		{
			MenuButtons[i].color = new Color(223f/255f, 215f/255f, 148f/255f);
			MenuButtons[i].transform.localScale = new Vector3(0.8f,0.8f,0.8f);
			// defaultColor is set as well as color so the button's hover and press tweens return
			// to the dimmed colour rather than an older one.
			MenuButtons[i].GetComponent<UIButton>().defaultColor = MenuButtons[i].color;
		}
		
		tab.GetComponent<UILabel>().color = new Color(1f,1f,1f);
		tab.GetComponent<UIButton>().defaultColor = new Color(1f,1f,1f);
		tab.transform.localScale = new Vector3(1f,1f,1f);
		
		// Reparenting and then zeroing local position and setting unit scale snaps the marker
		// exactly onto the new button.
		SelectUI.SetParent(tab.transform);
		SelectUI.transform.localPosition = Vector3.zero;
		SelectUI.transform.localScale = Vector3.one;
		
		switch(tab.name)
		{
		case "btn_Main":
			Main.SetActive(true);
			loadedObjects.Add (Main);
			break;
		case "btn_Upgrade":
			Upgrade.SetActive(true);
			loadedObjects.Add (Upgrade);
			// The Upgrade and Shop buttons carry an Alarm component; after CheckAlarm runs, the
			// alarm image is hidden because the tab is now open.
			tab.GetComponent<Alarm>().CheckAlarm();
			tab.GetComponent<Alarm>().Image_Alarm.SetActive(false);
			break;
		case "btn_Shop":
			Shop.SetActive(true);
			loadedObjects.Add (Shop);
			tab.GetComponent<Alarm>().CheckAlarm();
			tab.GetComponent<Alarm>().Image_Alarm.SetActive(false);
			break;
		case "btn_OtherGame":
			Event.SetActive(true);
			loadedObjects.Add (Event);
			break;
		case "btn_Setting":
			Settings.SetActive(true);
			loadedObjects.Add (Settings);
			break;
		}
	}

	//뒤로
	public void Back(GameObject popup)
	{
		if(loadedObjects[loadedObjects.Count-1].name != Main.name)
		{
			popup.SetActive(false);
			loadedObjects.RemoveAt(loadedObjects.Count-1);
			Main.SetActive(true);
			loadedObjects.Add(Main);
			MainMenuTab(MenuButtons[0].gameObject);
		}
	}

	//일시정지
	public void Pause()
	{
		GameEngine.bPause = true;
		PausePopup.SetActive(true);
		loadedObjects.Add (PausePopup);
	}

	//게임종료
	public void ExitPopup()
	{
		Exit.SetActive(true);
		loadedObjects.Add (Exit);
	}

	//팝업 닫기
	public void ClosePopup(GameObject popup)
	{
		if(loadedObjects[loadedObjects.Count-1].name == "PausePopup")
		{
			if(GameEngine.bPause)
			{
				GameEngine.bPause = false;
			}
		}
		popup.SetActive(false);
		loadedObjects.RemoveAt(loadedObjects.Count-1);
	}

	//강화하러가기 버튼
	public void GoToUpgrade()
	{
		bGoUpgrade = true;
		Global.AD.InterstitialShow();
		SceneManager.LoadScene("GameScene");
	}

	//안드로이드백키
	void Backbutton()
	{
		if(Input.GetKey(KeyCode.Escape))
		{
			if(!bBackPressed)
			{
				bBackPressed = true;
				if(loadedObjects.Count>0)
				{
					GameObject obj = loadedObjects[loadedObjects.Count-1];
					switch(obj.name)
					{
					case "Main":
						ExitPopup();
						break;
					case "ItemBuy_Solo":
						if(GameEngine.bGameStart)
						{
							Pause();
						}
						else
						{
							WarningPopup();
						}
						break;
					case "ItemBuy_PVP":
						if(GameEngine.bGameStart)
						{
							Pause();
						}
						else
						{
							WarningPopup();
						}
						break;
					case "NoticePopup":
						ClosePopup(obj);
						break;
					case "PausePopup":
						ClosePopup(obj);
						break;
					case "EmptyWarning":
						ClosePopup(obj);
						break;
					case "ExitPopup":
						ClosePopup(obj);
						break;
					case "Panel_TierUp":
						ClosePopup(obj);
						break;
					default:
						Back(obj);
						break;
					}
				}
			}	
		}
		else
		{
			bBackPressed = false;
		}
	}

	//기본팝업------------------------------------------------------------------------------------------
	//인게임 나갈때 나가면 해당스테이지가 아이템이초기화된다는 경고메시지 텍스트
	public void WarningPopup()
	{
		NoticePopup.SetActive(true);
		loadedObjects.Add (NoticePopup);
	}

	//아이템슬롯이나 인벤토리가 가득찻을때 뜨는텍스트팝업
	public void EmptyWarningPopup()
	{
		if(PlayerData.Sound == 0)
		{
			Global.soundAudio.PlayOneShot(Global.Warning);
		}
		EmptyWarning.SetActive(true);
		loadedObjects.Add (EmptyWarning);
	}
	//기본팝업------------------------------------------------------------------------------------------
	
	
	//씬로딩
	public void SceneLoad()
	{
		// Time.timeScale is global and kept across scene loads, so a value of 0 is reset to 1 to
		// keep the reloaded scene from starting frozen.
		if(Time.timeScale == 0)
		{
			Time.timeScale = 1;
		}		
		
		Global.AD.InterstitialShow();//씬로딩전 전면광고 재생
		SceneManager.LoadScene ("GameScene");
	}

	

	//보상IP 보기 광고요청
	public void ShowRewardIP()
	{
		Gacha();
		ThirdParty_AD.ShowADCount = 0;
		Global.AD.RewardShow ();
	}

	//확률
	public void Gacha()
	{
		int Chance = UnityEngine.Random.Range(0, 10001);
		if(Global.CheckAllSkin())
		{
			if(Chance < 7000)
			{
				Global.ADType = 1;
			}
			else
			{
				Global.ADType = 5; 
			}
		}
		else
		{
			if(Chance < 7000)
			{
				Global.ADType = 1;
			}
			else if(Chance >= 7000 && Chance < 9000)
			{
				Global.ADType = 5; 
			}
			else
			{
				Global.ADType = 6; 
			}
		}
	}

	//벼락 골드 보기 광고요청
	public void ShowRewardGold()
	{
		Global.ADType = 2;
		ThirdParty_AD.ShowADCount = 0;
		Global.AD.RewardShow ();
	}

	//이어하기 광고요청
	public void ShowRewardContinue()
	{
		ShowAds.transform.parent.gameObject.SetActive(true);
		GameEngine.bReservAD = true;
		Global.ADType = 3;
		ThirdParty_AD.ShowADCount = 0;
		GameEngine.engine.ContinueGame();
	}

	//이어하기 골드사용
	public void ContinueGame_Gold()
	{
		PlayerData.Gold -= 500;
		PlayerPrefs.SetInt("Gold", PlayerData.Gold);
		GameEngine.engine.ContinueGame();
	}

	//광고보고 보상을 획득시
	public void RewardType(int type)
	{
		if(PlayerData.Quest_2 < 3)
		{//2번업적을 달성하지 못했을때.
			PlayerData.ShowRewardAD++;
			PlayerPrefs.SetInt ("ShowRewardAD", PlayerData.ShowRewardAD);
			if(PlayerData.ShowRewardAD >= 20)
			{
				PlayerData.ShowRewardAD = 0;
				PlayerPrefs.SetInt ("ShowRewardAD", PlayerData.ShowRewardAD);
				PlayerData.Quest_2++;
				PlayerPrefs.SetInt ("Quest_2", PlayerData.Quest_2);
				PlayerData.BuyItemCapacity++;
				PlayerPrefs.SetInt ("BuyItemCapacity", PlayerData.BuyItemCapacity);

				GetItemSlot();

				if(PlayerData.Quest_2 >= 3)
				{
					GameEngine.engine.Quest_2.SetActive(false);
					GameEngine.engine.QuestGrid.enabled = true;
				}
			}
		}
		// Refreshes the quest progress text on every call, even after the quest is done, for
		// example "(7/20)" between the two language strings.
		GameEngine.engine.Quest_2_Text.text = Global.Strings[3][103] + "(" + PlayerData.ShowRewardAD + "/" + 20 + ")" + Global.Strings[3][104];
		switch(type)
		{
		case 1://광고보고 골드를 랜덤하게 받음.
			// Random.Range with ints excludes the upper bound, so 300..500 gold inclusive.
			int Reward = UnityEngine.Random.Range(300, 501);
			GetReward(Reward, 0, 0, 0);
			PlayerData.Gold += Reward;
			PlayerPrefs.SetInt("Gold", PlayerData.Gold);
			break;
		case 2://광고보고 명석한두뇌아이템 받을시
			// Match gold scales with the stage: at StageLevel 4 it is 4*100+500 = 900. The shop's
			// ad button is then disabled and dimmed so it can be used once.
			GetReward(GameEngine.StageLevel * 100 + 500, 1, 0, 0);
			GameEngine.Gold += GameEngine.StageLevel * 100 + 500;
			SoloModeShop.soloShop.Btn_AD.enabled = false;
			SoloModeShop.soloShop.Btn_AD.GetComponent<UISprite>().alpha = 0.5f;
			SoloModeShop.soloShop.GoldCheck();
			break;
		case 3://광고보고 이어하기
			break;
		case 4://엘릭서 광고보기
			SoloModeShop.bBanshee = true;
			SoloModeShop.bElixer = true;
			SoloModeShop.ElixerStat = 1.1f;
			SoloModeShop.soloShop.CheckStatus();
			SoloModeShop.soloShop.ElixerButton.SetActive(false);
			SoloModeShop.soloShop.BonusGrid.enabled = true;
			break;
		case 5://광고보고 랜덤 룬
			// Picks one of seven runes (0..6) and raises that level by one. The upgrade row is
			// refreshed only when the Upgrade tab is active, because GameObject.Find returns only
			// active objects.
			int rune = UnityEngine.Random.Range(0, 7);
			switch(rune)
			{
			case 0:
				PlayerData.AttackRune_LV++;
				PlayerPrefs.SetInt("AttackRune_LV", PlayerData.AttackRune_LV);
				if(Upgrade.activeInHierarchy)
				{
					GameObject.Find("AttackUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
				}
				break;
			case 1:
				PlayerData.DefenceRune_LV++;
				PlayerPrefs.SetInt("DefenceRune_LV", PlayerData.DefenceRune_LV);
				if(Upgrade.activeInHierarchy)
				{
					GameObject.Find("DefenceUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
				}
				break;
			case 2:
				PlayerData.HPRune_LV++;
				PlayerPrefs.SetInt("HPRune_LV", PlayerData.HPRune_LV);
				if(Upgrade.activeInHierarchy)
				{
					GameObject.Find("HPUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
				}
				break;
			case 3:
				PlayerData.SpeedRune_LV++;
				PlayerPrefs.SetInt("SpeedRune_LV", PlayerData.SpeedRune_LV);
				if(Upgrade.activeInHierarchy)
				{
					GameObject.Find("SpeedUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
				}
				break;
			case 4:
				PlayerData.CritRune_LV++;
				PlayerPrefs.SetInt("CritRune_LV", PlayerData.CritRune_LV);
				if(Upgrade.activeInHierarchy)
				{
					GameObject.Find("CritUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
				}
				break;
			case 5:
				PlayerData.CritDMGRune_LV++;
				PlayerPrefs.SetInt("CritDMGRune_LV", PlayerData.CritDMGRune_LV);
				if(Upgrade.activeInHierarchy)
				{
					GameObject.Find("CritDMGUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
				}
				break;
			case 6:
				PlayerData.GoldRune_LV++;
				PlayerPrefs.SetInt("GoldRune_LV", PlayerData.GoldRune_LV);
				if(Upgrade.activeInHierarchy)
				{
					GameObject.Find("GoldUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
				}
				break;
			}
			GetReward(1, 2, rune, 0);
			break;
		case 6:
			// Marks a random unowned skin as owned and saves it under "Skin" plus its index.
			int skinNum = CheckSkin();
			PlayerData.Skin[skinNum] = 1;
			PlayerPrefs.SetInt("Skin" + skinNum, PlayerData.Skin[skinNum]);
			GetReward(1, 3, 0, skinNum);
			break;
		}
	}
	
	/// <summary>
	/// Draws random indices into PlayerData.Skin, drawing again by recursion while the drawn entry
	/// is 1 (owned), and returns the first unowned index.
	/// </summary>
	int CheckSkin()
	{
		int random = UnityEngine.Random.Range(0, PlayerData.Skin.Length);
		if(PlayerData.Skin[random] == 1)
		{
			return CheckSkin();
		}
		return random;
	}
	
	//아이템슬롯 획득 알람
	public void GetItemSlot()
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/AlarmPopup"));
		obj.transform.SetParent(GameObject.Find("Camera").transform);
		// SetParent keeps the world position by default, so local position and scale are reset to
		// place the popup at the camera's origin at normal size.
		obj.transform.localPosition = new Vector3(0f, 0f, 0f);
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		obj.GetComponent<AlarmPopup>().ItemSlotGet();
	}
	
	//보상받기 알람뛰우기
	public void GetReward(int amount, int type, int runeNum, int skinNum)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/AlarmPopup"));
		obj.transform.SetParent(GameObject.Find("Camera").transform);
		obj.transform.localPosition = new Vector3(0f, 0f, 0f);
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		//파라미터 1. 보상양, 2.보상텍스트 ,3.보상텍스트에따른 룬종류, 4.보상텍스트에따른 스킨종류
		switch(type)
		{
		case 0:
			obj.GetComponent<AlarmPopup>().Popup(amount, true, 0, 0, 0);
			break;
		case 1:
			obj.GetComponent<AlarmPopup>().Popup(amount, true, 1, 0, 0);
			break;
		case 2:
			obj.GetComponent<AlarmPopup>().Popup(amount, true, 2, runeNum, 0);
			break;
		case 3:
			obj.GetComponent<AlarmPopup>().Popup(amount, false, 3, 0, skinNum);
			break;
		}
	}
	
	//마스터오브그랩 보상받기 및 구글플레이 연결
	public void LinkMasterOfGrab()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.Zalvovex.MasterOfGrab");//구글플레이스토어 연결
		if(PlayerData.bGetGrab == 0)
		{//아직 보상받지 않았으면
			Global.bGetReward = true;
			PlayerData.Gold += 1000;
			PlayerPrefs.SetInt("Gold", PlayerData.Gold);
			PlayerData.bGetGrab = 1;
			PlayerPrefs.SetInt("Grab",PlayerData.bGetGrab);
		}
	}

	/// <summary>
	/// Flips JoystickLock between 0 and 1, swaps all four button sprites and the shown sprite to
	/// match, and saves the new value.
	/// </summary>
	public void JoystickLock()
	{	//조이스틱 고정상태, 조이스틱 이동상태 변경
		if(PlayerData.JoystickLock == 0)
		{
			JoystickButton.normalSprite = "Joystick_Move";
			JoystickButton.disabledSprite = "Joystick_Move";
			JoystickButton.hoverSprite = "Joystick_Move";
			JoystickButton.pressedSprite = "Joystick_Move";
			JoystickButton.GetComponent<UISprite>().spriteName = "Joystick_Move";
			PlayerData.JoystickLock = 1;
			PlayerPrefs.SetInt("JoystickLock", PlayerData.JoystickLock);
		}
		else
		{
			JoystickButton.normalSprite = "Joystick_Lock";
			JoystickButton.disabledSprite = "Joystick_Lock";
			JoystickButton.hoverSprite = "Joystick_Lock";
			JoystickButton.pressedSprite = "Joystick_Lock";
			JoystickButton.GetComponent<UISprite>().spriteName = "Joystick_Lock";
			PlayerData.JoystickLock = 0;
			PlayerPrefs.SetInt("JoystickLock", PlayerData.JoystickLock);
		}
		
	}
	
	/// <summary>
	/// Flips Sound between 0 (on) and 1 (off), saves it, swaps the button icon and enables or
	/// disables both audio sources. A value other than 0 or 1 is left unchanged.
	/// </summary>
	public void SounOnOff()
	{//사운드 온오프 설정
		if(PlayerData.Sound == 0)
		{
			PlayerData.Sound = 1;
			PlayerPrefs.SetInt("Sound", PlayerData.Sound);
			SoundButton.normalSprite = "Icon_SoundOff";
			SoundButton.disabledSprite = "Icon_SoundOff";
			SoundButton.hoverSprite = "Icon_SoundOff";
			SoundButton.pressedSprite = "Icon_SoundOff";
			SoundButton.GetComponent<UISprite>().spriteName = "Icon_SoundOff";
			Global.soundAudio.enabled = false;
			GameEngine.audio.enabled = false;
		}
		else if(PlayerData.Sound == 1)
		{
			PlayerData.Sound = 0;
			PlayerPrefs.SetInt("Sound", PlayerData.Sound);
			SoundButton.normalSprite = "Icon_SoundOn";
			SoundButton.disabledSprite = "Icon_SoundOn";
			SoundButton.hoverSprite = "Icon_SoundOn";
			SoundButton.pressedSprite = "Icon_SoundOn";
			SoundButton.GetComponent<UISprite>().spriteName = "Icon_SoundOn";
			Global.soundAudio.enabled = true;
			GameEngine.audio.enabled = true;
		}
	}
	
	
	//페이스북 연결
	public void FacebookLink()
	{
		//페이스북앱으로 가기시도 앱이 있으면 페이스북앱, 없으면 웹으로 페이스북 페이지로 이동
		if(checkPackageAppIsPresent("com.facebook.katana"))
		{
			Application.OpenURL("fb://page/000000000000000");
		}
		else
		{
			Application.OpenURL("https://www.facebook.com/Zalvovex/");
		}
	}

	//특정앱설치 확인
	private bool checkPackageAppIsPresent(string package)
	{
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages",0);
		
		int size = appList.Call<int>("size");
		
		for (int i = 0; i < size; i++) 
		{
			AndroidJavaObject appInfo = appList.Call<AndroidJavaObject> ("get", i);  
			var packageNew = appInfo.Get<string>("packageName");
			if (packageNew.CompareTo(package) == 0)
			{
				return true;
			}
		}
		return false;
	}
	
	//게임 별점주기
	public void RateUs()
	{
		Application.OpenURL("market://details?id=com.Zalvovex.EzrealMirror");
	}
	
	//게임 공유하기
	public void ShareGame()
	{
		Global.bSharedGame = true;
		string Subject = string.Empty;
		string Text =  string.Empty;
		
		if(PlayerData.Language == 0)
		{
			Subject = "이즈리얼 미러전";
			Text = "구글플레이에서 다운로드 받으세요!" + "\n" +
				"https://play.google.com/store/apps/details?id=com.Zalvovex.EzrealMirror";
		}
		else
		{
			Subject = "Ezreal Mirror Match";
			Text = "Download the game on play store at"+ "\n" +
				"https://play.google.com/store/apps/details?id=com.Zalvovex.EzrealMirror";
		}
		
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction",intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType","text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_SUBJECT"),Subject);
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"),Text);
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share");
		currentActivity.Call ("startActivity", chooser);
	}
	
	//게임 종료
	public void QuitGame()
	{
		Application.Quit();	
	}
	
	//업적보기
	public void QuestTab()
	{
		Global.GPS.ShowAchieveBoard();
	}
	
	//랭킹보기
	public void ShowRanking()
	{
		Global.GPS.ShowLeaderBoard();
	}
	
	//스크린샷
	public void ShareScreenshotWithText(string text)
	{
		string filePath = string.Empty;
		
		filePath = Application.persistentDataPath + "/" + ScreenshotName;
		ScreenCapture.CaptureScreenshot(ScreenshotName);
		
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction",intentClass.GetStatic<string>("ACTION_SEND"));
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://" + filePath); 
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_STREAM"),uriObject);
		intentObject.Call<AndroidJavaObject>("setType","image/png");
		// The given text is the message and the chooser's title.
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"),text);
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, text);
		currentActivity.Call ("startActivity", chooser);
	}
	
	//스킵체크박스선택여부(닫기버튼에서 다음 챕터로 넘어갈지 아니면 건넛뛰고 가장 최근 레벨로 이동할지)
	public void CheckSkipBox()
	{
		if(PlayerData.bCheckSkip == 0)
		{//다음 챕터로
			PlayerData.bCheckSkip = 1;
			PlayerPrefs.SetInt("bCheckSkip", PlayerData.bCheckSkip);
			GameEngine.engine.SkipCheck.SetActive(true);
		}
		else
		{//건넛뛰고 가장 최근 레벨로
			PlayerData.bCheckSkip = 0;
			PlayerPrefs.SetInt("bCheckSkip", PlayerData.bCheckSkip);
			GameEngine.engine.SkipCheck.SetActive(false);
		}
	}
	
	//룬강화상점 구매버튼 -> 물어보지않고 랜덤하게 룬 골드로 구매
	public void BuyRandomRunes()
	{
		int rune = UnityEngine.Random.Range(0, 7);
		PlayerData.Gold -= RandomRunePrice;
		PlayerPrefs.SetInt("Gold", PlayerData.Gold);
		switch(rune)
		{
		case 0:
			PlayerData.AttackRune_LV++;
			PlayerPrefs.SetInt("AttackRune_LV", PlayerData.AttackRune_LV);
			if(Upgrade.activeInHierarchy)
			{
				GameObject.Find("AttackUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
			}
			break;
		case 1:
			PlayerData.DefenceRune_LV++;
			PlayerPrefs.SetInt("DefenceRune_LV", PlayerData.DefenceRune_LV);
			if(Upgrade.activeInHierarchy)
			{
				GameObject.Find("DefenceUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
			}
			break;
		case 2:
			PlayerData.HPRune_LV++;
			PlayerPrefs.SetInt("HPRune_LV", PlayerData.HPRune_LV);
			if(Upgrade.activeInHierarchy)
			{
				GameObject.Find("HPUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
			}
			break;
		case 3:
			PlayerData.SpeedRune_LV++;
			PlayerPrefs.SetInt("SpeedRune_LV", PlayerData.SpeedRune_LV);
			if(Upgrade.activeInHierarchy)
			{
				GameObject.Find("SpeedUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
			}
			break;
		case 4:
			PlayerData.CritRune_LV++;
			PlayerPrefs.SetInt("CritRune_LV", PlayerData.CritRune_LV);
			if(Upgrade.activeInHierarchy)
			{
				GameObject.Find("CritUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
			}
			break;
		case 5:
			PlayerData.CritDMGRune_LV++;
			PlayerPrefs.SetInt("CritDMGRune_LV", PlayerData.CritDMGRune_LV);
			if(Upgrade.activeInHierarchy)
			{
				GameObject.Find("CritDMGUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
			}
			break;
		case 6:
			PlayerData.GoldRune_LV++;
			PlayerPrefs.SetInt("GoldRune_LV", PlayerData.GoldRune_LV);
			if(Upgrade.activeInHierarchy)
			{
				GameObject.Find("GoldUpgrade").GetComponent<UpgradeManager>().CheckButtonStatus();
			}
			break;
		}
		
		// Shows the rune reward popup for the drawn rune, the same way RewardType case 5 does.
		GetReward(1, 2, rune, 0);
	}
	
	//룬강화상점 구매버튼밑의 금액에 따라 구매버튼 활성&비활성, 텍스트 빨간색&아이보리색으로 표시
	public void CheckRunePrice()
	{
		if(PlayerData.Gold >= RandomRunePrice)
		{
			RandomRuneButton.enabled = true;
			RandomRuneButton.GetComponent<UISprite>().alpha = 1f;
			RandomRunePriceText.color = new Color(1f, 0.9019608f, 0.627451f, 1f);
		}
		else
		{
			RandomRuneButton.enabled = false;
			RandomRuneButton.GetComponent<UISprite>().alpha = 0.5f;
			RandomRunePriceText.color = new Color(1f, 0f, 0f);
		}
	}
	
}
