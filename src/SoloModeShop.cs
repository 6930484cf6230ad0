/*
 * Runs the solo-mode shop shown before a battle. It builds a clickable catalog from
 * Global.ItemList, buys items into a fixed set of slots, sells them back for their full price, and
 * shows the player's resulting stats next to the current enemy's. Each buy or sell calls
 * SpecialItemCheck, then CheckStatus, then GoldCheck, because CheckStatus reads the pierce value
 * SpecialItemCheck sets and GoldCheck re-dims the catalog for the new gold. StartGame copies the
 * last computed stats onto the Player and hides the shop. The static ElixerStat and bElixer scale
 * and colour every computed stat.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;

public class SoloModeShop : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; Awake and CheckStatus read OwnItems through it.
	/// </summary>
	public static SoloModeShop soloShop;
	private Player player;

	public int type;

	public GameObject ItemSelectEffect;
	public GameObject Ready;

	public UIGrid ItemListGrid;
	public UIGrid BuyListGrid;

	/// <summary>
	/// Fixed purchase slots. A slot counts as free while its GameObject is inactive, and BuyItem
	/// scans the first PlayerData.BuyItemCapacity of them, so the array must be at least that long.
	/// </summary>
	public ItemInfo[] buyList;
	public ItemInfo[] Items;

	/// <summary>
	/// Multiplier applied last to every stat in CheckStatus; 1 leaves stats unchanged.
	/// </summary>
	public static float ElixerStat = 1f;

	public GameObject ItemDescript;
	public UILabel txt_ItemName;
	public UILabel txt_DescriptItem_1, txt_SpecialEffect, txt_DescriptItem_2;
	public UILabel txt_ItemPrice;
	public GameObject UniquePassive;

	public UILabel txt_Price;

	/// <summary>
	/// The active buyList slots in purchase order; its count is compared against
	/// PlayerData.BuyItemCapacity.
	/// </summary>
	public List<ItemInfo> OwnItems = new List<ItemInfo>();
	public UILabel txt_Gold;
	public UILabel txt_Status;

	public GameObject Recipe;
	public UIButton Recipe_1;
	public GameObject Recipe_1_Check;
	public UIButton Recipe_2;
	public GameObject Recipe_2_Check;
	public UILabel Recipe_Gold;
	public UIGrid Recipe_Grid;

	public UIButton Btn_AD;
	public UIButton Btn_Buy;

	public UISprite SelectItem_Icon;

	public UILabel Stat_Attack;
	public UILabel Stat_Defence;
	public UILabel Stat_HP;
	public UILabel Stat_Speed;
	public UILabel Stat_Crit;
	public UILabel Stat_Cool;
	public UILabel Stat_Lifesteal;
	public UILabel Stat_Pierce;

	public UILabel UniquePassive_Text;

	public GameObject Enemy_Shape;
	public UILabel txt_EnemyTitle;
	public UILabel txt_StageLevel;
	public UILabel txt_EnemyTypeName;

	public UILabel txt_Enemy_Attack;
	public UILabel txt_Enemy_Defence;
	public UILabel txt_Enemy_HP;
	public UILabel txt_Enemy_Speed;
	public UILabel txt_Enemy_Crit;
	public UILabel txt_Enemy_Cool;
	public UILabel txt_Enemy_Lifesteal;
	public UILabel txt_Enemy_Pierce;


	public GameObject BuyButton_Notice;
	public GameObject BuyButton_Solo;

	public UIGrid Enemy_ItemGrid;
	public UISprite[] EnemyItems;

	private ItemInfo SelectedItem;

	private int TotalAttack = 0;
	private int TotalDefence = 0;
	private float TotalSpeed = 0f;
	private int TotalHP = 0;
	private int TotalCrit = 0;
	private float TotalCooldown = 0f;

	/// <summary>
	/// Catalog entries in Global.ItemList order; ItemSelect and ButtonCheck index into it by
	/// position.
	/// </summary>
	private List<ItemInfo> SellItemList = new List<ItemInfo>();

	private float TotalPierce = 0f;
	private float TotalLifeSteal = 0f;

	/// <summary>
	/// Position of the selected catalog entry. It stays 0 until something is selected, so
	/// ButtonCheck then judges the first item.
	/// </summary>
	private int selectItemNum;

	public int BonusAttackLv = 0;
	public int BonusDefenceLv = 0;
	public int BonusHealthLv = 0;

	public static bool bElixer = false;
	public static bool bBanshee = false;

	public GameObject ElixerButton;

	public UIGrid BonusGrid;

	public UILabel[] Strings;

	public UILabel Elixer_Text;

	private int Attack;
	private int Defence;
	private int HP;
	private float Speed;
	private float LifeSteal;
	private float Pierce;


	/// <summary>
	/// CheckStatus can run before the catalog exists because it only reads OwnItems. ItemListing
	/// ends with GoldCheck, which needs SellItemList filled.
	/// </summary>
	void Awake()
	{
		OwnItems.Clear();
		soloShop = this;
		player = GameEngine.Player_1.GetComponent<Player>();
		ItemSelectEffect.SetActive(false);
		CheckStatus();
		ItemListing();

		BuyButton_Solo.SetActive(false);
		BuyButton_Notice.SetActive(true);
		UniquePassive_Text.text = Global.Strings[3][88];

		Elixer_Text.text = Global.Strings[3][89];

		UIManager.uiManager.SoloModeShopLabels[5].text = "(" + soloShop.OwnItems.Count + "/" + PlayerData.BuyItemCapacity + ")\n" + Global.Strings[3][64];
	}

	void OnEnable()
	{
		// Dims every enemy item slot; EnemyStatCheck then brightens only the slots the enemy
		// fills.
		for (int i = 0; i < EnemyItems.Length; i++)
		{
			EnemyItems[i].color = new Color(0f, 0f, 0f, 0.7f);
		}

		// Shows StageLevel * 100 + 500, e.g. 800 at stage 3.
		UIManager.uiManager.SoloModeShopLabels[2].text = ((GameEngine.StageLevel * 100) + 500) + " " + Global.Strings[3][57];
		
		GoldCheck();
		EnemyStatCheck();
	}


	private void EnemyStatCheck()
	{
		txt_StageLevel.text = Global.Strings[3][56]+" " + GameEngine.StageLevel;

		// Enemy numbers 11 and 12 have their own strings; every other number reads row 28 +
		// enemyNum, e.g. 3 reads row 31.
		if (GameEngine.engine.enemyNum == 11)
		{
			txt_EnemyTypeName.text = Global.Strings[3][98];
		}
		else if (GameEngine.engine.enemyNum == 12)
		{
			txt_EnemyTypeName.text = Global.Strings[3][99];
		}
		else
		{
			txt_EnemyTypeName.text = Global.Strings[3][28 + GameEngine.engine.enemyNum];	
		}

		// Doubles the enemy's stored Crit, not only the label, capped at 100: 40 becomes 80 and 70
		// becomes 100.
		if (GameEngine.Enemy.GetComponent<Enemy>().OwnedSpecialItem[28])
		{
			GameEngine.Enemy.GetComponent<Enemy>().Crit *= 2;

			if (GameEngine.Enemy.GetComponent<Enemy>().Crit > 100)
			{
				GameEngine.Enemy.GetComponent<Enemy>().Crit = 100;
			}
		}


		txt_Enemy_Attack.text = GameEngine.Enemy.GetComponent<Enemy>().Attack.ToString();
		txt_Enemy_Defence.text = GameEngine.Enemy.GetComponent<Enemy>().Defence.ToString();
		txt_Enemy_HP.text = GameEngine.Enemy.GetComponent<Enemy>().HPMax.ToString();
		txt_Enemy_Crit.text = GameEngine.Enemy.GetComponent<Enemy>().Crit + "%";
		// Speed is shown times 1000 and the fractional stats times 100 as percentages, the same
		// scaling CheckStatus uses for the player.
		txt_Enemy_Speed.text = (GameEngine.Enemy.GetComponent<Enemy>().Speed * 1000).ToString();
		txt_Enemy_Lifesteal.text = (GameEngine.Enemy.GetComponent<Enemy>().TotalLifeSteal * 100) + "%";
		txt_Enemy_Pierce.text = (GameEngine.Enemy.GetComponent<Enemy>().TotalPierce * 100) + "%";
		txt_Enemy_Cool.text = (GameEngine.Enemy.GetComponent<Enemy>().TotalCooldown * 100) + "%";

		// Needs EnemyItems to hold at least as many sprites as the enemy has items.
		for (int i = 0; i < GameEngine.Enemy.GetComponent<Enemy>().ownItemsIndex.Count; i++)
		{
			EnemyItems[i].spriteName = Global.ItemList[GameEngine.Enemy.GetComponent<Enemy>().ownItemsIndex[i]].imageName;
			EnemyItems[i].color = new Color(1f, 1f, 1f, 1f);
		}
		Enemy_ItemGrid.enabled = true;
	}

	private void ItemListing()
	{
		for (int i = 0; i < Global.ItemList.Count; i++)
		{
			GameObject eachItem = Instantiate(Global.ItemList_Item);

			ItemInfo item_Info = eachItem.GetComponent<ItemInfo>();

			eachItem.transform.SetParent(ItemListGrid.transform);
			eachItem.transform.localScale = new Vector3(1, 1, 1);
			eachItem.transform.localPosition = new Vector3(0, 0, -1);

			item_Info.index = Global.ItemList[i].index;
			item_Info.Attack = Global.ItemList[i].attack;
			item_Info.Defence = Global.ItemList[i].defence;
			item_Info.HP = Global.ItemList[i].HP;
			item_Info.Crit = Global.ItemList[i].crit;
			item_Info.Speed = Global.ItemList[i].speed;
			item_Info.Price = Global.ItemList[i].price;
			item_Info.Cooldown = Global.ItemList[i].cool;
			// String tables are offset by one row, so catalog entry i reads row i + 1, as
			// ItemSelect does.
			item_Info.itemName = Global.Strings[0][i + 1];
			item_Info.ImageName = Global.ItemList[i].imageName;
			item_Info.LifeSteal = Global.ItemList[i].lifesteal;
			item_Info.Recipe_1 = Global.ItemList[i].recipe_1;
			item_Info.Recipe_2 = Global.ItemList[i].recipe_2;
			item_Info.passive = Global.ItemList[i].passive;

			item_Info.Description = Global.Strings[1][i + 1];
			eachItem.GetComponent<UISprite>().spriteName = item_Info.ImageName;
			eachItem.GetComponent<UIButton>().disabledSprite = item_Info.ImageName;
			eachItem.GetComponent<UIButton>().hoverSprite = item_Info.ImageName;
			eachItem.GetComponent<UIButton>().normalSprite = item_Info.ImageName;
			eachItem.GetComponent<UIButton>().pressedSprite = item_Info.ImageName;
			item_Info.item_Price.text = item_Info.Price.ToString();
			// item_Info is declared inside the loop, so each delegate captures its own entry.
			// Passing index - 1 as a position assumes catalog indices start at 1 and follow list
			// order.
			EventDelegate.Add(eachItem.GetComponent<UIButton>().onClick, delegate { ItemSelect(item_Info.index - 1); });
			SellItemList.Add(item_Info);
		}

		ItemListGrid.enabled = true;
		GoldCheck();
	}

	void Update()
	{
		txt_Gold.text = GameEngine.Gold.ToString();
	}

	public void GoldCheck()
	{
		for (int i = 0; i < SellItemList.Count; i++)
		{
			// Unaffordable entries are drawn at 30% opacity in every button state but are not
			// disabled, so they can still be selected.
			if (GameEngine.Gold >= SellItemList[i].Price)
			{
				SellItemList[i].GetComponent<UISprite>().alpha = 1f;
				SellItemList[i].GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 1f, 1f);
				SellItemList[i].GetComponent<UIButton>().disabledColor = new Color(1f, 1f, 1f, 1f);
				SellItemList[i].GetComponent<UIButton>().hover = new Color(1f, 1f, 1f, 1f);
				SellItemList[i].GetComponent<UIButton>().pressed = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				SellItemList[i].GetComponent<UISprite>().alpha = 0.3f;
				SellItemList[i].GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 1f, 0.3f);
				SellItemList[i].GetComponent<UIButton>().disabledColor = new Color(1f, 1f, 1f, 0.3f);
				SellItemList[i].GetComponent<UIButton>().hover = new Color(1f, 1f, 1f, 0.3f);
				SellItemList[i].GetComponent<UIButton>().pressed = new Color(1f, 1f, 1f, 0.3f);
			}
		}

		// Refreshes the buy button for the current gold.
		ButtonCheck();
	}

	public void ButtonCheck()
	{
		// Buying needs enough gold for the selected entry and a free slot; the else branch is
		// exactly the opposite case.
		if (GameEngine.Gold >= SellItemList[selectItemNum].Price && OwnItems.Count < PlayerData.BuyItemCapacity)
		{
			Btn_Buy.enabled = true;
			Btn_Buy.GetComponent<UISprite>().alpha = 1f;
			Btn_Buy.defaultColor = new Color(1f, 1f, 1f, 1f);
		}
		else if (GameEngine.Gold < SellItemList[selectItemNum].Price || OwnItems.Count >= PlayerData.BuyItemCapacity)
		{
			Btn_Buy.enabled = false;
			Btn_Buy.GetComponent<UISprite>().alpha = 0.5f;
			Btn_Buy.defaultColor = new Color(1f, 1f, 1f, 0.5f);
		}
	}

	public void ItemSelect(int index)
	{
		BuyButton_Solo.SetActive(true);
		BuyButton_Notice.SetActive(false);

		ItemDescript.SetActive(true);
		ItemSelectEffect.transform.localScale = new Vector3(1, 1, 1);
		ItemSelectEffect.transform.position = new Vector3(SellItemList[index].transform.position.x,
			SellItemList[index].transform.position.y - 0.55f, SellItemList[index].transform.position.z);
		ItemSelectEffect.SetActive(true);

		UniquePassive.SetActive(SellItemList[index].passive);

		txt_ItemName.text = Global.Strings[0][index + 1];
		txt_DescriptItem_1.text = Global.Strings[1][index + 1];
		txt_DescriptItem_2.text = Global.Strings[2][index + 1];

		txt_Price.text = SellItemList[index].Price.ToString();

		SelectItem_Icon.spriteName = SellItemList[index].ImageName;
		txt_ItemPrice.text = SellItemList[index].Price.ToString();
		SelectedItem = SellItemList[index];
		selectItemNum = index;

		// Same rule as ButtonCheck, applied to the new selection.
		if (GameEngine.Gold >= SelectedItem.Price && OwnItems.Count < PlayerData.BuyItemCapacity)
		{
			Btn_Buy.enabled = true;
			Btn_Buy.GetComponent<UISprite>().alpha = 1f;
			Btn_Buy.defaultColor = new Color(1f, 1f, 1f, 1f);
		}
		else if (GameEngine.Gold < SelectedItem.Price || OwnItems.Count >= PlayerData.BuyItemCapacity)
		{
			Btn_Buy.enabled = false;
			Btn_Buy.GetComponent<UISprite>().alpha = 0.5f;
			Btn_Buy.defaultColor = new Color(1f, 1f, 1f, 0.5f);
		}
	}

	public void BuyItem()
	{
		// Repeats the button's rules, so a call with no selection, too little gold or no free slot
		// does nothing.
		if (SelectedItem != null && OwnItems.Count < PlayerData.BuyItemCapacity
		    && GameEngine.Gold >= SelectedItem.Price)
		{
			GameEngine.Gold -= SelectedItem.Price;

			// Copies the selected entry into the first free slot and sets its special-item flag at
			// index - 1. Nothing stops the same item from being bought twice.
			for (int i = 0; i < PlayerData.BuyItemCapacity; i++)
			{
				if (!buyList[i].gameObject.activeInHierarchy)
				{
					buyList[i].itemName = SelectedItem.itemName;
					buyList[i].Price = SelectedItem.Price;
					buyList[i].Attack = SelectedItem.Attack;
					buyList[i].Defence = SelectedItem.Defence;
					buyList[i].Speed = SelectedItem.Speed;
					buyList[i].HP = SelectedItem.HP;
					buyList[i].Crit = SelectedItem.Crit;
					buyList[i].Cooldown = SelectedItem.Cooldown;
					buyList[i].Description = SelectedItem.Description;
					buyList[i].index = SelectedItem.index;
					buyList[i].LifeSteal = SelectedItem.LifeSteal;
					buyList[i].Recipe_1 = SelectedItem.Recipe_1;
					buyList[i].Recipe_2 = SelectedItem.Recipe_2;

					buyList[i].GetComponent<UISprite>().spriteName = SelectedItem.ImageName;
					buyList[i].GetComponent<UIButton>().disabledSprite = SelectedItem.ImageName;
					buyList[i].GetComponent<UIButton>().hoverSprite = SelectedItem.ImageName;
					buyList[i].GetComponent<UIButton>().normalSprite = SelectedItem.ImageName;
					buyList[i].GetComponent<UIButton>().pressedSprite = SelectedItem.ImageName;

					buyList[i].gameObject.SetActive(true);
					OwnItems.Add(buyList[i]);
					
					player.OwnedSpecialItem[SelectedItem.index - 1] = true;

					break;
				}
			}

			BuyListGrid.enabled = true;
			// SpecialItemCheck must run before CheckStatus, which reads the TotalPierce it sets.
			SpecialItemCheck();
			CheckStatus();
			GoldCheck();
		}
	}

	public void SellingItem(ItemInfo item)
	{
		if (PlayerData.Sound == 0)
		{
			Global.soundAudio.PlayOneShot(Global.GetCoinSound);
		}

		GameEngine.Gold += item.Price;
		item.gameObject.SetActive(false);
		BuyListGrid.enabled = true;
		OwnItems.Remove(item);

		// OwnItems no longer holds the sold slot, so the flag stays set only if another owned copy
		// with the same index remains; selling one of two copies keeps it true.
		player.OwnedSpecialItem[item.index - 1] = CheckSpecialAbillity(item);

		SpecialItemCheck();
		CheckStatus();
		GoldCheck();
	}

	private bool CheckSpecialAbillity(ItemInfo item)
	{
		if (OwnItems.Count > 0)
		{
			for (int i = 0; i < OwnItems.Count; i++)
			{
				if (item.index == OwnItems[i].index)
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds every player stat from scratch on each call. It sums the owned items, caps them and
	/// scales them by ElixerStat, then applies rune and bonus levels and writes the labels.
	/// </summary>
	public void CheckStatus()
	{
		TotalAttack = 0;
		TotalDefence = 0;
		TotalHP = 0;
		// Crit starts from the crit rune level rather than from 0.
		TotalCrit = PlayerData.CritRune_LV * Global.CritRune_Increase;
		TotalSpeed = 0f;
		TotalCooldown = 0f;
		TotalLifeSteal = 0f;
		
		if (OwnItems.Count > 0)
		{
			for (int i = 0; i < OwnItems.Count; i++)
			{
				TotalAttack += OwnItems[i].Attack;
				TotalDefence += OwnItems[i].Defence;
				TotalHP += OwnItems[i].HP;
				TotalCrit += OwnItems[i].Crit;
				TotalCooldown += OwnItems[i].Cooldown;
				TotalSpeed += OwnItems[i].Speed;
				TotalLifeSteal += OwnItems[i].LifeSteal;
			}
		}

		// Cooldown is capped at 0.4 after scaling, e.g. 0.3 with ElixerStat 1.5 gives 0.45, stored
		// as 0.4.
		if (TotalCooldown * ElixerStat >= 0.4f)
		{
			TotalCooldown = 0.4f;
		}
		else
		{
			TotalCooldown *= ElixerStat;
		}


		// Crit is capped at 100 after scaling, and the cast truncates. E.g. 60 * 1.5 = 90 stays
		// 90.
		if (TotalCrit * ElixerStat >= 100)
		{
			TotalCrit = 100;
		}
		else
		{
			TotalCrit = (int)(TotalCrit * ElixerStat);
		}


		// Owning flag 28 doubles crit again with the same cap, so 90 becomes 100.
		if (player.OwnedSpecialItem[28])
		{
			TotalCrit *= 2;
			if (TotalCrit > 100)
			{
				TotalCrit = 100;
			}
		}

		// Base plus items, 20 per attack bonus level and the tear term, truncated; then the rune
		// factor, truncated; then ElixerStat, truncated. E.g. base 50, items 30, bonus level 1,
		// and TearStack 250 at TearTier 1 give 50+30+20+(int)5.0 = 105. A rune factor of 1.1 makes
		// that 115, and ElixerStat 1 keeps it at 115.
		Attack = (int) (((int) ((GameEngine.Player_1.GetComponent<Player>().baseAttack + TotalAttack + 20* BonusAttackLv+(int)(PlayerData.TearStack/100f*(PlayerData.TearTier+1))) * (1 + PlayerData.AttackRune_LV * Global.AttackRune_Increase))) * ElixerStat);
		// Defence and HP follow the same pattern, with 30 and 100 per bonus level and no tear
		// term.
		Defence = (int) (((int) ((GameEngine.Player_1.GetComponent<Player>().baseDefence + TotalDefence + 30 * BonusDefenceLv) * (1 + PlayerData.DefenceRune_LV * Global.DefenceRune_Increase))) * ElixerStat);
		HP = (int) (((int) ((GameEngine.Player_1.GetComponent<Player>().baseHP + TotalHP + 100 * BonusHealthLv) * (1 + PlayerData.HPRune_LV * Global.HPRune_Increase))) * ElixerStat);

		// Item speed is a fraction added to 1, so a total of 0.2 makes base speed 1.2 times larger
		// before runes and ElixerStat.
		Speed = (GameEngine.Player_1.GetComponent<Player>().baseSpeed * (1 + TotalSpeed) *
		         (1 + PlayerData.SpeedRune_LV * Global.SpeedRune_Increase)) * ElixerStat;

		LifeSteal = (TotalLifeSteal) * ElixerStat;
		// TotalPierce comes from SpecialItemCheck, not from the item sums.
		Pierce = (TotalPierce) * ElixerStat;

		Stat_Attack.text = Attack.ToString();
		Stat_Defence.text = Defence.ToString();
		Stat_HP.text = HP.ToString();
		Stat_Crit.text = TotalCrit + "%";
		Stat_Speed.text = (Speed * 1000).ToString();
		Stat_Cool.text = TotalCooldown * 100 + "%";
		Stat_Lifesteal.text = LifeSteal * 100 + "%";
		Stat_Pierce.text = Pierce * 100 + "%";

		// While bElixer is set, every stat label turns green; otherwise each uses the default
		// colour.
		if (bElixer)
		{
			Stat_Attack.color = new Color(0f, 1f, 0f);
			Stat_Defence.color = new Color(0f, 1f, 0f);
			Stat_HP.color = new Color(0f, 1f, 0f);
			Stat_Crit.color = new Color(0f, 1f, 0f);
			Stat_Speed.color = new Color(0f, 1f, 0f);
			Stat_Cool.color = new Color(0f, 1f, 0f);
			Stat_Lifesteal.color = new Color(0f, 1f, 0f);
			Stat_Pierce.color = new Color(0f, 1f, 0f);
		}
		else
		{
			Stat_Attack.color = new Color(0.8666667f, 0.8470588f, 0.5254902f);
			Stat_Defence.color = new Color(0.8666667f, 0.8470588f, 0.5254902f);
			Stat_HP.color = new Color(0.8666667f, 0.8470588f, 0.5254902f);
			Stat_Crit.color = new Color(0.8666667f, 0.8470588f, 0.5254902f);
			Stat_Speed.color = new Color(0.8666667f, 0.8470588f, 0.5254902f);
			Stat_Cool.color = new Color(0.8666667f, 0.8470588f, 0.5254902f);
			Stat_Lifesteal.color = new Color(0.8666667f, 0.8470588f, 0.5254902f);
			Stat_Pierce.color = new Color(0.8666667f, 0.8470588f, 0.5254902f);
		}

		
		UIManager.uiManager.SoloModeShopLabels[5].text = "(" + soloShop.OwnItems.Count + "/" 
		                                                 + PlayerData.BuyItemCapacity + ")\n" + Global.Strings[3][64];
	}

	public void StartGame()
	{
		if (Global.bLongAspect)
		{
			GameEngine.engine.LetterBox.SetActive(true);
		}

		// Starts when items are owned, or when the top popup is the empty-item warning, i.e. when
		// this is pressed again while that warning is open; otherwise the warning is opened.
		if (OwnItems.Count > 0 || UIManager.loadedObjects[UIManager.loadedObjects.Count - 1].name == "EmptyWarning")
		{
			if (UIManager.loadedObjects[UIManager.loadedObjects.Count - 1].name == "EmptyWarning")
			{
				UIManager.uiManager.ClosePopup(UIManager.loadedObjects[UIManager.loadedObjects.Count - 1]);
			}
			GameEngine.engine.BannerAD_Line.SetActive(false);

			Global.AD.HideBanner();

			GameEngine.bPreventEnemyItemSetting = false;
			
			GameEngine.bGameStart = true;
			GameEngine.bGameOver = false;

			// Creates the RockCrab prefab at the origin only if none exists yet.
			if (GameEngine.Creature == null)
			{
				GameEngine.Creature = Instantiate(Resources.Load("Prefabs/RockCrab")) as GameObject;
				GameEngine.Creature.transform.position = new Vector3(0f, 0f, 0f);
			}

			SpecialItemCheck();
			// Copies the values last computed by CheckStatus; the SpecialItemCheck call above only
			// refreshes thorns, damage reduction and TotalPierce.
			player.Attack = Attack;
			player.Defence = Defence;
			player.HPMax = HP;
			player.Speed = Speed;
			player.Cooldown = TotalCooldown;
			player.LifeSteal = LifeSteal;
			player.Crit = TotalCrit;
			player.Pierce = Pierce;

			if (!GameEngine.Player_1.activeInHierarchy)
			{
				GameEngine.Player_1.SetActive(true);
			}
			player.StartSetting();
			GameEngine.Enemy.SetActive(true);

			// Stage music plays only when PlayerData.Sound is 0, the same test SellingItem uses
			// for the coin sound.
			if (PlayerData.Sound == 0)
			{
				GameEngine.audio.clip = Global.StageSound;
				GameEngine.audio.Play();
			}

			this.gameObject.SetActive(false);
		}
		else if (OwnItems.Count == 0)
		{
			EmptyItemStart();
		}
	}

	private void SpecialItemCheck()
	{
		// Thorns damage is on when flag 33 or flag 17 is owned.
		if (player.OwnedSpecialItem[33] || player.OwnedSpecialItem[17])
		{
			player.bThornsDamage = true;
		}
		else
		{
			player.bThornsDamage = false;
		}

		// Only the highest-ranked pierce source counts, in the order 38, 42, 20. Flag 32 adds 0.1
		// to any of them or gives 0.1 alone, e.g. owning 42 and 32 gives 0.35.
		if (player.OwnedSpecialItem[38])
		{
			TotalPierce = 0.35f;
			if (player.OwnedSpecialItem[32])
			{
				TotalPierce = 0.45f;
			}
		}
		else if (player.OwnedSpecialItem[42])
		{
			TotalPierce = 0.25f;
			if (player.OwnedSpecialItem[32])
			{
				TotalPierce = 0.35f;
			}
		}
		else if (player.OwnedSpecialItem[20])
		{
			TotalPierce = 0.1f;
			if (player.OwnedSpecialItem[32])
			{
				TotalPierce = 0.2f;
			}
		}
		else if (player.OwnedSpecialItem[32])
		{
			TotalPierce = 0.1f;
		}
		else
		{
			TotalPierce = 0f;
		}


		// Reductions from flags 10 and 24 add up: 0.05, 0.12, or 0.17 with both; with neither the
		// value is 0.
		if (player.OwnedSpecialItem[10] | player.OwnedSpecialItem[24])
		{
			player.DamageReduce = 0f;

			if (player.OwnedSpecialItem[10])
			{
				player.DamageReduce += 0.05f;
			}

			if (player.OwnedSpecialItem[24])
			{
				player.DamageReduce += 0.12f;
			}
		}
		else if (!player.OwnedSpecialItem[10] && !player.OwnedSpecialItem[24])
		{
			player.DamageReduce = 0f;
		}
	}

	public void EmptyItemStart()
	{
		
		UIManager.uiManager.EmptyWarningPopup();
	}
		
	public void Elixer()
	{
		// ADType 4 is what the reward listener in ThirdParty_AD passes to UIManager.RewardType
		// when the ad completes. ShowADCount is reset so the interstitial count starts over.
		Global.ADType = 4;
		ThirdParty_AD.ShowADCount = 0;
		Global.AD.RewardShow();
	}

	public void BonusStatUpgrade(GameObject button)
	{
		switch (button.name)
		{
			case "btn_AttackUpgrade":
				// Each upgrade costs 3000 plus 1000 per level already bought, e.g. 5000 at level
				// 2. CheckStatus turns each level into +20 attack, +30 defence or +100 HP.
				GameEngine.Gold -= 3000 + (BonusAttackLv * 1000);
				BonusAttackLv++;
				break;

			case "btn_DefenceUpgrade":
				GameEngine.Gold -= 3000 + (BonusDefenceLv * 1000);
				BonusDefenceLv++;
				break;

			case "btn_HPUpgrade":
				GameEngine.Gold -= 3000 + (BonusHealthLv * 1000);
				BonusHealthLv++;
				break;
		}

		CheckStatus();
	}
}
