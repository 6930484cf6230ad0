/*
 * Runs one player's pre-match shop and ready screen. It builds a grid of buyable items from the
 * global item table, lets the player buy up to six items with match gold, sums their stats into
 * totals and shows the result. Buying, selling and selecting each end by recomputing totals and
 * recolouring items by affordability, while Update keeps the gold label and buy button current
 * every frame. Two panels, reached through p1 and p2, step through a ready phase counter; once
 * both players are ready, the panel whose press completed it spawns both players from the panels'
 * chosen skins and totals.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReadyPanel : MonoBehaviour {
    public int type;
    public GameObject ItemSelectEffect;
    public GameObject Ready;
    public GameObject SelectSkin;
    public UIGrid ItemListGrid;
    public UIGrid BuyListGrid;
    public ItemInfo[] buyList;
    public ItemInfo[] Items;
    public UILabel txt_ItemName;
    public UILabel txt_DescriptItem;
    public UILabel txt_DescriptItem_2;
    public UILabel txt_Price;
    public UILabel txt_Gold;
    public GameObject UniquePassive;
    public UILabel txt_Attack;
    public UILabel txt_Defence;
    public UILabel txt_HP;
    public UILabel txt_Crit;
    public UILabel txt_Speed;
    public UILabel txt_Cool;
    public UILabel txt_LifeSteal;
    public UILabel txt_Pirece;
    public UIPanel Description_Scroll;
    public UILabel UniquePassive_Text;

    /// <summary>
    /// Base stats every player starts from; CheckStatus and StartGame add item totals to these,
    /// except speed, which is scaled rather than added.
    /// </summary>
    private int baseAttack = 30;
    private int baseDefence = 0;
    private int baseHP = 100;
    private float baseSpeed = 0.15f;

    /// <summary>
    /// SellItemList holds the shop entries in table order, Skins holds the owned skin objects in
    /// SkinList order, and OwnItems holds the filled purchase slots, kept to at most six by the
    /// checks below.
    /// </summary>
    private List<ItemInfo> SellItemList = new List<ItemInfo>();
    private List<GameObject> Skins = new List<GameObject>();
    private List<ItemInfo> OwnItems = new List<ItemInfo>();
    private UIButton buy_button;
    private ItemInfo SelectedItem;
    public int SelectedSkin;
    public GameObject[] SkinList;
    public GameObject PrevArrow;
    public GameObject NextArrow;
    public UILabel[] Strings;

    /// <summary>
    /// Order matters: OwnedSpecialItem gets one false flag per item before anything reads it, gold
    /// is copied from the engine before ItemListing recolours items by affordability, and
    /// ItemListing fills SellItemList before GoldCheck's call to ButtonCheck indexes it.
    /// </summary>
    void Start() {
        ReadyPhase = 0;
        SelectedSkin = 0;
        OwnItems.Clear();
        Skins.Clear();
        buy_button = txt_Price.transform.parent.GetComponent<UIButton>();
        ItemSelectEffect.SetActive(false);
        for (int i = 0; i < Global.ItemList.Count; i++) {
            OwnedSpecialItem.Add(false);
        }
        gold = GameEngine.engine.PVP_Gold;
        CheckSkins();
        CheckStatus();
        ItemListing();
        SetLanguage();
        UniquePassive_Text.text = Global.Strings[3][88];
    }

    void SetLanguage() {
        Strings[0].text = Global.Strings[3][63];
        Strings[1].text = Global.Strings[3][62];
        Strings[2].text = Global.Strings[3][64];
        Strings[3].text = Global.Strings[3][65];
    }

    /// <summary>
    /// Creates one button per entry of Global.ItemList and copies that entry's stats into the new
    /// ItemInfo; the name and description come from rows 0 and 1 of the string table at position i
    /// + 1, so entry 0 of those rows is not used for items.
    /// </summary>
    void ItemListing() {
        for(int i = 0;i < Global.ItemList.Count;i ++) {
            GameObject item = Instantiate(Global.ItemList_Item);
            ItemInfo itemInfo = item.GetComponent<ItemInfo>();
            item.transform.parent = ItemListGrid.transform;
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = new Vector3(0, 0, -1.0f);
            itemInfo.index = Global.ItemList[i].index;
            itemInfo.Attack = Global.ItemList[i].attack;
            itemInfo.Defence = Global.ItemList[i].defence;
            itemInfo.HP = Global.ItemList[i].HP;
            itemInfo.Crit = Global.ItemList[i].crit;
            itemInfo.Speed = Global.ItemList[i].speed;
            itemInfo.Price = Global.ItemList[i].price;
            itemInfo.Cooldown = Global.ItemList[i].cool;
            itemInfo.itemName = Global.Strings[0][i+1];
            itemInfo.ImageName = Global.ItemList[i].imageName;
            itemInfo.LifeSteal = Global.ItemList[i].lifesteal;
            itemInfo.Recipe_1 = Global.ItemList[i].recipe_1;
            itemInfo.Recipe_2 = Global.ItemList[i].recipe_2;
            itemInfo.passive = Global.ItemList[i].passive;
            itemInfo.Description = Global.Strings[1][i + 1];

            item.GetComponent<UISprite>().spriteName = itemInfo.ImageName;
            item.GetComponent<UIButton>().disabledSprite = itemInfo.ImageName;
            item.GetComponent<UIButton>().hoverSprite = itemInfo.ImageName;
            item.GetComponent<UIButton>().normalSprite = itemInfo.ImageName;
            item.GetComponent<UIButton>().pressedSprite = itemInfo.ImageName;
            // Shop entries hide their own price label; the price is shown only in txt_Price after
            // a selection.
            itemInfo.item_Price.gameObject.SetActive(false);
            // ItemSelect uses the value it receives to index SellItemList, so an item's index must
            // equal its list position plus one: for the third item, index 3 selects
            // SellItemList[2].
            EventDelegate.Add(item.GetComponent<UIButton>().onClick, () => ItemSelect(itemInfo.index - 1));

            SellItemList.Add(itemInfo);
        }

        ItemListGrid.enabled = true;
        GoldCheck();
    }

    /// <summary>
    /// Dims each shop entry the player cannot afford to 30% alpha and restores full alpha to the
    /// rest. With 250 gold, a 300-priced item dims and a 250-priced one stays bright, because the
    /// test is &gt;=. It then refreshes the buy button.
    /// </summary>
    public void GoldCheck() {
        for (int i = 0; i < SellItemList.Count; i++) {
            if (gold >= SellItemList[i].Price) {
                SellItemList[i].GetComponent<UISprite>().alpha = 1;
                SellItemList[i].GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 1);
                SellItemList[i].GetComponent<UIButton>().disabledColor = new Color(1, 1, 1, 1);
                SellItemList[i].GetComponent<UIButton>().hover = new Color(1, 1, 1, 1);
                SellItemList[i].GetComponent<UIButton>().pressed = new Color(1, 1, 1, 1);
            }
            else {
                SellItemList[i].GetComponent<UISprite>().alpha = 0.3f;
                SellItemList[i].GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 0.3f);
                SellItemList[i].GetComponent<UIButton>().disabledColor = new Color(1, 1, 1, 0.3f);
                SellItemList[i].GetComponent<UIButton>().hover = new Color(1, 1, 1, 0.3f);
                SellItemList[i].GetComponent<UIButton>().pressed = new Color(1, 1, 1, 0.3f);
            }
        }
        ButtonCheck();
    }

    /// <summary>
    /// Reads selectItemNum, which stays 0 until an item is chosen, so before any selection it
    /// judges the first shop item. The button is turned off when gold falls short or six items are
    /// owned; the else-if condition is the exact negation of the if, so one branch always runs.
    /// </summary>
    public void ButtonCheck() {
        if (gold >= SellItemList[selectItemNum].Price && OwnItems.Count < 6) {
            buy_button.enabled = true;
            buy_button.GetComponent<UISprite>().alpha = 1;
            buy_button.defaultColor = new Color(1, 1, 1, 1);
        }
        else if(gold < SellItemList[selectItemNum].Price || OwnItems.Count >= 6) {
            buy_button.enabled = false;
            buy_button.GetComponent<UISprite>().alpha = 0.5f;
            buy_button.defaultColor = new Color(1, 1, 1, 0.5f);
        }
    }

    /// <summary>
    /// Runs every frame to keep the gold label and the buy button's affordability in step with
    /// gold and the 6-item limit.
    /// </summary>
    void Update() {
        txt_Gold.text = gold.ToString();
        if (SelectedItem != null) {
			if (gold < SelectedItem.Price || OwnItems.Count >= 6) {
				buy_button.enabled = false;
				buy_button.GetComponent<UISprite>().alpha = 0.5f;
				// The second localized label turns red while the purchase is blocked and white
				// otherwise; unlike ButtonCheck, this leaves defaultColor unchanged.
				Strings[1].color = new Color(1, 0, 0);
			}
            else {
				buy_button.enabled = true;
				buy_button.GetComponent<UISprite>().alpha = 1;
				Strings[1].color = new Color(1, 1, 1);
			}
        }
    }

    /// <summary>
    /// Resets the description scroll panel's position and clip offset, and moves the selection
    /// highlight under the chosen entry. It fills the name, two description rows and the price from
    /// the string table at index + 1, then records the choice in SelectedItem for Update and in
    /// selectItemNum for ButtonCheck.
    /// </summary>
    public void ItemSelect(int index) {
        Description_Scroll.transform.localPosition = new Vector3(-360, -280, 0);
        Description_Scroll.clipOffset = Vector2.zero;
        ItemSelectEffect.transform.parent = SellItemList[index].transform;
        ItemSelectEffect.transform.localScale = new Vector3(1, 1, 1);
        ItemSelectEffect.transform.localPosition = Vector3.zero;
        ItemSelectEffect.SetActive(true);
        // The unique-passive badge is shown only for items whose passive flag is set.
        UniquePassive.SetActive(SellItemList[index].passive);
        txt_ItemName.text = Global.Strings[0][index+1];
        txt_DescriptItem.text = Global.Strings[1][index + 1];
        txt_DescriptItem_2.text = Global.Strings[2][index + 1];
        txt_Price.text = SellItemList[index].Price.ToString();
        SelectedItem = SellItemList[index];

        selectItemNum = index;

        if (gold >= SelectedItem.Price && OwnItems.Count < 6) {
            buy_button.enabled = true;
            buy_button.GetComponent<UISprite>().alpha = 1;
            buy_button.defaultColor = new Color(1, 1, 1, 1);
        }
        else if (gold < SelectedItem.Price || OwnItems.Count >= 6) {
            buy_button.enabled = false;
            buy_button.GetComponent<UISprite>().alpha = 0.5f;
            buy_button.defaultColor = new Color(1, 1, 1, 0.5f);
        }
    }

    /// <summary>
    /// Does nothing without a selection, with six items owned, or with too little gold. Otherwise
    /// it charges the price first, then copies the selected item into the first inactive slot among
    /// the first six buyList entries, activates that slot and marks the item's type as owned.
    /// Totals and affordability are then recomputed, because both stats and gold have changed.
    /// </summary>
    public void BuyItem() {
        if (SelectedItem != null) {
            if (OwnItems.Count < 6) {
                if (gold >= SelectedItem.Price) {
                    gold -= SelectedItem.Price;
                    for (int i = 0; i < 6; i++) {
                        if (!buyList[i].gameObject.activeInHierarchy) {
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
                            // Ownership is one flag per item type. Selling one of two copies
                            // keeps it, since the other copy is still owned.
                            OwnedSpecialItem[SelectedItem.index - 1] = true;
                            break;
                        }
                    }
                    BuyListGrid.enabled = true;
                    CheckStatus();
                    GoldCheck();
                }
            }
        }
    }

    /// <summary>
    /// Turns certain owned-item flags into combat modifiers on the given player. Thorns damage is
    /// on when flag 33 or flag 17 is set.
    /// </summary>
    void SpecialItemCheck(Player player) {
        // Every check reads the player's own flags, whichever panel runs it.
        if (player.OwnedSpecialItem[33] || player.OwnedSpecialItem[17]) {
            player.bThornsDamage = true;
        }
        else {
            player.bThornsDamage = false;
        }
        // Pierce takes the tier of the first set flag among 38, 42 and 20, checked in that order,
        // and flag 32 adds 0.1 to any tier or gives 0.1 on its own. Flags 38 and 32 together give
        // 0.45. The value passes through this panel's TotalPierce before it reaches the player.
        if (player.OwnedSpecialItem[38]) {
            TotalPierce = 0.35f;
            if (player.OwnedSpecialItem[32]) {
                TotalPierce = 0.45f;
            }
        }
        else if (player.OwnedSpecialItem[42]) {
            TotalPierce = 0.25f;
            if (player.OwnedSpecialItem[32]) {
                TotalPierce = 0.35f;
            }
        }
        else if (player.OwnedSpecialItem[20]) {
            TotalPierce = 0.1f;
            if (player.OwnedSpecialItem[32]) {
                TotalPierce = 0.2f;
            }
        }
        else if (player.OwnedSpecialItem[32]) {
            TotalPierce = 0.1f;
        }
        else {
            TotalPierce = 0f;
        }
        player.Pierce = TotalPierce;
        // Damage reduction adds 0.05 for flag 10 and 0.12 for flag 24, so both together give 0.17;
        // with neither set it is 0.
        if (player.OwnedSpecialItem[10] || player.OwnedSpecialItem[24]) {
            player.DamageReduce = 0;
            if (player.OwnedSpecialItem[10]) {
                player.DamageReduce += 0.05f;
            }
            if (player.OwnedSpecialItem[24]) {
                player.DamageReduce += 0.12f;
            }
        }
        else if (!player.OwnedSpecialItem[10] && !player.OwnedSpecialItem[24]) {
            player.DamageReduce = 0;
        }
    }

    /// <summary>
    /// Refunds the full purchase price, hides the slot and removes it from OwnItems, then
    /// recomputes totals and affordability. The coin sound plays only when PlayerData.Sound is 0.
    /// The type's owned flag is set from whether another owned slot holds the same index, so it
    /// clears only when the last copy is sold.
    /// </summary>
    public void SellingItem(ItemInfo item) {
        if (PlayerData.Sound == 0)
        {
            Global.soundAudio.PlayOneShot(Global.GetCoinSound);
        }
        gold += item.Price;
        item.gameObject.SetActive(false);
        BuyListGrid.enabled = true;
        OwnedSpecialItem[item.index - 1] = OwnItems.Exists(other => other != item && other.index == item.index);
        OwnItems.Remove(item);
        CheckStatus();
        GoldCheck();
    }

    /// <summary>
    /// Rebuilds every total from scratch from OwnItems, so repeated calls never double-count; with
    /// no items, all totals stay 0 and the displayed stats equal the base values.
    /// </summary>
    public void CheckStatus() {
        TotalAttack = 0;
        TotalDefence = 0;
        TotalHP = 0;
        TotalCrit = 0;
        TotalSpeed = 0;
        TotalCooldown = 0;
        TotalLifeSteal = 0;

        if (OwnItems.Count > 0) {
            for (int i = 0; i < OwnItems.Count; i++) {
                TotalAttack += OwnItems[i].Attack;
                TotalDefence += OwnItems[i].Defence;
                TotalHP += OwnItems[i].HP;
                TotalCrit += OwnItems[i].Crit;
                TotalCooldown += OwnItems[i].Cooldown;
                TotalSpeed += OwnItems[i].Speed;
                TotalLifeSteal += OwnItems[i].LifeSteal;
            }
        }
        // Cooldown reduction is capped at 0.4, so items summing to 0.5 show as 40%.
        if(TotalCooldown >= 0.4f){
            TotalCooldown = 0.4f;
        }
		// When flag 28 is owned, crit is doubled and then capped at 100: 30 becomes 60, and 60
		// becomes 100.
		if(OwnedSpecialItem[28]){
			TotalCrit *= 2;
			if(TotalCrit > 100){
				TotalCrit = 100;
			}
		}

        Attack = baseAttack + TotalAttack;
        Defence = baseDefence + TotalDefence;
        HP = baseHP + TotalHP;
        // Speed multiplies the base: a TotalSpeed of 0.2 gives 0.15 × 1.2 = 0.18, which the ×1000
        // below displays as 180.
        Speed = baseSpeed * (1 + TotalSpeed);
        LifeSteal = TotalLifeSteal;
        // Pierce is not summed from items here; the label shows whatever TotalPierce currently
        // holds, and SpecialItemCheck is what sets it.
        Pierce = TotalPierce;

        
        txt_Attack.text = Attack.ToString();
        txt_Defence.text = Defence.ToString();
        txt_HP.text = HP.ToString();
        txt_Crit.text = TotalCrit + "%";
        txt_Speed.text = (Speed * 1000).ToString();
        txt_Cool.text = (TotalCooldown * 100).ToString() + "%";
        txt_LifeSteal.text = (LifeSteal * 100).ToString() + "%";
        txt_Pirece.text = (Pierce * 100).ToString() + "%";
        
        // Every refresh resets all stat labels to the same fixed colour, given as 0–255 components
        // divided by 255.
        txt_Attack.color = new Vector4(221 / (float)255, 216 / (float)255, 134 / (float)255, 1);
        txt_Defence.color = new Vector4(221 / (float)255, 216 / (float)255, 134 / (float)255, 1);
        txt_HP.color = new Vector4(221 / (float)255, 216 / (float)255, 134 / (float)255, 1);
        txt_Crit.color = new Vector4(221 / (float)255, 216 / (float)255, 134 / (float)255, 1);
        txt_Speed.color = new Vector4(221 / (float)255, 216 / (float)255, 134 / (float)255, 1);
        txt_Cool.color = new Vector4(221 / (float)255, 216 / (float)255, 134 / (float)255, 1);
        txt_LifeSteal.color = new Vector4(221 / (float)255, 216 / (float)255, 134 / (float)255, 1);
        txt_Pirece.color = new Vector4(221 / (float)255, 216 / (float)255, 134 / (float)255, 1);
    }

    #region "GameReady"

    /// <summary>
    /// Each press advances this panel's ready phase: the first press opens skin selection, and the
    /// second marks the pressing player ready, chosen by the button's name. The match starts from
    /// whichever panel's press finds both global ready flags set.
    /// </summary>
    public void GameReady(GameObject button) {
        ReadyPhase++;
        switch (ReadyPhase) {
            case 1:
                SelectSkin.SetActive(true);
                break;
            case 2:
                if (button.name == "btn_Ready_Player_1") {
                    GameEngine.bReadyPlayer_1 = true;
                    Ready.SetActive(true);
                }
                else if (button.name == "btn_Ready_Player_2") {
                    GameEngine.bReadyPlayer_2 = true;
                    Ready.SetActive(true);
                }
                if (GameEngine.bReadyPlayer_1 && GameEngine.bReadyPlayer_2) {
                    StartGame();
                }
                break;
        }
    }

    /// <summary>
    /// Steps the phase back. Dropping to phase 0 hides skin selection; dropping to phase 1 hides
    /// the ready marker and clears the ready flag picked by this panel's own object name, not by a
    /// button name as in GameReady.
    /// </summary>
    public void Back() {
        ReadyPhase--;
        switch (ReadyPhase) {
            case 0:
                SelectSkin.SetActive(false);
                break;
            case 1:
                Ready.SetActive(false);
                if (gameObject.name == "Player_1_Panel") {
                    GameEngine.bReadyPlayer_1 = false;
                }
                else if (gameObject.name == "Player_2_Panel") {
                    GameEngine.bReadyPlayer_2 = false;
                }
                break;
        }
    }

    /// <summary>
    /// Collects the owned SkinList entries in order and shows the one at SelectedSkin, which Start
    /// sets to 0, so at least one owned skin is needed for that index to exist. With one skin or
    /// none, both arrows are hidden.
    /// </summary>
    public void CheckSkins() {
        for (int i = 0; i < SkinList.Length; i++) {
            if (PlayerData.Skin[i] == 1) {
                Skins.Add(SkinList[i]);
            }
        }

        Skins[SelectedSkin].SetActive(true);

        if (Skins.Count <= 1) {
            NextArrow.SetActive(false);
            PrevArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every owned skin and shows the next one; the next arrow is hidden on the last skin so
    /// it cannot push SelectedSkin past the end. With three skins, going from index 1 to 2 hides
    /// the next arrow.
    /// </summary>
    public void SkinNext() {
        for (int i = 0; i < Skins.Count; i++) {
            Skins[i].SetActive(false);
        }
        SelectedSkin++;
        Skins[SelectedSkin].SetActive(true);

        if (SelectedSkin == Skins.Count - 1) {
            NextArrow.SetActive(false);
            PrevArrow.SetActive(true);
        }
        else {
            NextArrow.SetActive(true);
            PrevArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors SkinNext: at index 0 the previous arrow is hidden, which keeps SelectedSkin from
    /// going negative.
    /// </summary>
    public void SkinPrev() {
        for (int i = 0; i < Skins.Count; i++) {
            Skins[i].SetActive(false);
        }
        SelectedSkin--;
        Skins[SelectedSkin].SetActive(true);

        if (SelectedSkin == 0) {
            PrevArrow.SetActive(false);
            NextArrow.SetActive(true);
        }
        else {
            NextArrow.SetActive(true);
            PrevArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Spawns both players from the skin prefab each panel selected, loaded by the skin object's
    /// name under Prefabs, and gives each the stats summed by its own panel through p1 and p2. It
    /// then flags the game as started, creates the creature if none exists, runs StartSetting for
    /// the mode's combatants, starts stage music when PlayerData.Sound is 0, and hides the buy
    /// panel.
    /// </summary>
    void StartGame() {
		if(Global.bLongAspect){
			GameEngine.engine.LetterBox.SetActive(true);
		}

		GameEngine.Player_1 = Instantiate(Resources.Load("Prefabs/" + p1.Skins[p1.SelectedSkin].name)) as GameObject;
		// skinName takes the instance's name, which Unity suffixes with (Clone) on instantiation.
		GameEngine.Player_1.GetComponent<Player>().skinName = GameEngine.Player_1.name;
		GameEngine.Player_1.layer = 8;
		GameEngine.Player_1.transform.position = new Vector3(0, -6.5f, 0);
		GameEngine.Player_1.transform.localScale = new Vector3(GameEngine.Player_1.transform.localScale.x, GameEngine.Player_1.transform.localScale.y, GameEngine.Player_1.transform.localScale.z);
		Player player1 = GameEngine.Player_1.GetComponent<Player>();
        player1.OwnedSpecialItem = this.p1.OwnedSpecialItem;
        // The flags must be assigned before SpecialItemCheck, because it reads them from the
        // player.
        SpecialItemCheck(player1);
		// Stats combine this panel's base values with the owning panel's totals; the crit passed
		// on has already been doubled and capped by CheckStatus.
		player1.Attack = baseAttack + this.p1.TotalAttack;
		player1.Defence = baseDefence + this.p1.TotalDefence;
		player1.HPMax = baseHP + this.p1.TotalHP;
		player1.Speed = baseSpeed * (1 + this.p1.TotalSpeed);
		player1.Crit = this.p1.TotalCrit;
		player1.Cooldown = this.p1.TotalCooldown;
		player1.LifeSteal = this.p1.LifeSteal;

		GameEngine.Player_2 = Instantiate(Resources.Load("Prefabs/" + p2.Skins[p2.SelectedSkin].name)) as GameObject;
		GameEngine.Player_2.GetComponent<Player>().skinName = GameEngine.Player_2.name;
		// Player 2 sits above the centre at y 6.5, opposite player 1 at -6.5, and its y scale is
		// negated so it is mirrored vertically.
		GameEngine.Player_2.layer = 10;
		GameEngine.Player_2.transform.position = new Vector3(0, 6.5f, 0);
		GameEngine.Player_2.transform.localScale = new Vector3(GameEngine.Player_2.transform.localScale.x, -GameEngine.Player_2.transform.localScale.y, GameEngine.Player_2.transform.localScale.z);
		Player player2 = GameEngine.Player_2.GetComponent<Player>();
        player2.OwnedSpecialItem = this.p2.OwnedSpecialItem;
        SpecialItemCheck(player2);
		player2.Attack = baseAttack + this.p2.TotalAttack;
		player2.Defence = baseDefence + this.p2.TotalDefence;
		player2.HPMax = baseHP + this.p2.TotalHP;
		player2.Speed = baseSpeed * (1 + this.p2.TotalSpeed);
		player2.Crit = this.p2.TotalCrit;
		player2.Cooldown = this.p2.TotalCooldown;
		player2.LifeSteal = this.p2.LifeSteal;

		GameEngine.bGameStart = true;
        // The creature is created only when none exists yet.
        if (GameEngine.Creature == null) {
            GameEngine.Creature = Instantiate(Resources.Load("Prefabs/RockCrab")) as GameObject;
            GameEngine.Creature.transform.position = new Vector3(0, 0, 0);
        }
        // In Solo mode only player 1 is started, alongside GameEngine.Enemy; player 2 is spawned
        // in either mode but started only in PVP.
        if (GameEngine.Mode == GameEngine.GameMode.PVP) {
            GameEngine.Player_1.GetComponent<Player>().StartSetting();
            GameEngine.Player_2.GetComponent<Player>().StartSetting();
        }
        else if (GameEngine.Mode == GameEngine.GameMode.Solo) {
            GameEngine.Player_1.GetComponent<Player>().StartSetting();
            GameEngine.Enemy.GetComponent<Enemy>().StartSetting();
        }
        if (PlayerData.Sound == 0)
        {
            GameEngine.audio.clip = Global.StageSound;
            GameEngine.audio.Play();
        }

        GameEngine.engine.BuyPanel.SetActive(false);
	}
    #endregion
    #region "Status"
    /// <summary>
    /// Final stats from the last CheckStatus call; StartGame reads LifeSteal from each panel's
    /// copy.
    /// </summary>
    private int Attack;
    private int Defence;
    private int HP;
    private float Speed;
    private float LifeSteal;
    private float Pierce;
    #endregion

    #region "PVP_Start"
    /// <summary>
    /// selectItemNum indexes SellItemList for ButtonCheck. gold is this panel's match purse, copied
    /// from GameEngine.engine.PVP_Gold at Start. ReadyPhase counts presses of GameReady minus
    /// presses of Back.
    /// </summary>
    private int selectItemNum;
    private int gold;
    private int ReadyPhase;
    /// <summary>
    /// Item totals from CheckStatus; they are public so the panel running StartGame can read the
    /// other panel's values.
    /// </summary>
    public int TotalAttack;
    public int TotalDefence;
    public float TotalSpeed;
    public int TotalHP;
    public int TotalCrit;
    public float TotalCooldown;
    public float TotalLifeSteal;
    public float TotalPierce;
    private List<int> OwnedSpeicalItemTemp = new List<int>();
    /// <summary>
    /// One flag per entry of Global.ItemList, indexed by item index minus one, and true while at
    /// least one copy is owned; StartGame hands this list to the spawned player.
    /// </summary>
    public List<bool> OwnedSpecialItem = new List<bool>();
    
    /// <summary>
    /// StartGame reads player 1's data through p1 and player 2's through p2 on whichever panel
    /// starts the match, so both panels need these set.
    /// </summary>
    public ReadyPanel p1;
    public ReadyPanel p2;
    #endregion
}
