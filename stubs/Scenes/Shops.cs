// Stand-in for the Unity scene file "GameScene", its two shop panels: the solo shop "ItemBuy_Solo"
// (SoloModeShop) and the PVP panel "ItemBuy_PVP" (two ReadyPanels), built in code as the editor
// would have saved them. The list entries themselves ("ListItem(Clone)") are made by the game's
// code from the ListItem prefab.
using UnityEngine;

namespace Scenes
{
    public static partial class SceneBook
    {
        /// <summary>UIManager.SoloModeShopLabels, built by BuildSoloShop: title, reward, reward gold
        /// (Btn_AD), elixir (btn_Elixer), buy (Btn_Buy), owned/capacity count.</summary>
        static UILabel[] SoloModeShopLabels;

        /// <summary>GameEngine.ReadyPanel_EnemyEzreals, built by BuildSoloShop: the opponent's look in
        /// the solo shop, one per opponent prefab and named after it (Enemy_1..Enemy_13), all
        /// hidden; GameEngine shows the current one.</summary>
        static GameObject[] ReadyPanel_EnemyEzreals;

        static readonly string[] BonusUpgrades = { "btn_AttackUpgrade", "btn_DefenceUpgrade", "btn_HPUpgrade" };

        /// <summary>"ItemBuy_Solo" (GameEngine.BuyPanel_Solo), inactive until a solo run starts.</summary>
        static GameObject BuildSoloShop(GameObject uiCamera)
        {
            GameObject root = Obj("ItemBuy_Solo", uiCamera, false);
            SoloModeShop shop = root.AddComponent<SoloModeShop>();
            var labels = new UILabel[6];
            labels[0] = Label("txt_Title", root);

            // The catalogue (ListItem(Clone) entries are added by ItemListing) and its highlight.
            shop.ItemListGrid = Add<UIGrid>("ItemListGrid", root);
            shop.ItemSelectEffect = Sprite("ItemSelectEffect", root, "", false).gameObject;

            // The selected item's description, shown on the first selection.
            GameObject descript = shop.ItemDescript = Obj("ItemDescript", root, false);
            shop.SelectItem_Icon = Sprite("SelectItem_Icon", descript);
            shop.txt_ItemName = Label("txt_ItemName", descript);
            shop.txt_ItemPrice = Label("txt_ItemPrice", descript);
            shop.txt_DescriptItem_1 = Label("txt_DescriptItem_1", descript);
            shop.UniquePassive = Obj("UniquePassive", descript);
            shop.UniquePassive_Text = Label("txt_UniquePassive", shop.UniquePassive);
            shop.txt_DescriptItem_2 = Label("txt_DescriptItem_2", descript);

            // Buying: a notice until an item is selected, then the buy button with the price.
            shop.BuyButton_Notice = Obj("BuyButton_Notice", root);
            shop.BuyButton_Solo = Obj("BuyButton_Solo", root, false);
            shop.Btn_Buy = Button("Btn_Buy", shop.BuyButton_Solo, () => shop.BuyItem());
            shop.txt_Price = Label("txt_Price", shop.Btn_Buy.gameObject);
            labels[4] = Label("txt_Buy", shop.Btn_Buy.gameObject);

            // Owned items: one slot per possible item (capacity 6, up to 10 with the quests); a slot
            // is shown when bought and sells its item back when pressed.
            shop.BuyListGrid = Add<UIGrid>("BuyListGrid", root);
            shop.buyList = new ItemInfo[10];
            for (int i = 0; i < shop.buyList.Length; i++)
            {
                UIButton slot = Button("BuySlot_" + (i + 1), shop.BuyListGrid.gameObject, null, false);
                ItemInfo info = shop.buyList[i] = slot.gameObject.AddComponent<ItemInfo>();
                EventDelegate.Add(slot.onClick, () => shop.SellingItem(info));
            }
            labels[5] = Label("txt_ItemCount", root);

            // The player's stats and the run's gold.
            GameObject stats = Obj("Status", root);
            shop.Stat_Attack = Label("Stat_Attack", stats);
            shop.Stat_Defence = Label("Stat_Defence", stats);
            shop.Stat_HP = Label("Stat_HP", stats);
            shop.Stat_Speed = Label("Stat_Speed", stats);
            shop.Stat_Crit = Label("Stat_Crit", stats);
            shop.Stat_Cool = Label("Stat_Cool", stats);
            shop.Stat_Lifesteal = Label("Stat_Lifesteal", stats);
            shop.Stat_Pierce = Label("Stat_Pierce", stats);
            shop.txt_Gold = Label("txt_Gold", root);

            // Bonus stat upgrades (their price follows their name) and the elixir video.
            shop.BonusGrid = Add<UIGrid>("BonusGrid", root);
            foreach (string name in BonusUpgrades)
            {
                UIButton button = Button(name, shop.BonusGrid.gameObject, null);
                EventDelegate.Add(button.onClick, () => shop.BonusStatUpgrade(button.gameObject));
                button.gameObject.AddComponent<CheckBonusUpgrade>().txt_price = Label("txt_Price", button.gameObject);
            }
            shop.ElixerButton = Button("btn_Elixer", shop.BonusGrid.gameObject, () => shop.Elixer()).gameObject;
            labels[3] = Label("txt_Elixer", shop.ElixerButton);
            shop.Elixer_Text = Label("txt_ElixerInfo", shop.ElixerButton);

            // The gold video (once per stage) and the start.
            shop.Btn_AD = Button("Btn_AD", root, () => UIManager.uiManager.ShowRewardGold());
            labels[1] = Label("txt_Reward", shop.Btn_AD.gameObject);
            labels[2] = Label("txt_RewardGold", shop.Btn_AD.gameObject);
            Button("btn_StartGame", root, () => shop.StartGame());

            // The opponent: stage, name, stats, its items (dimmed, the owned ones lit) and its look.
            GameObject enemy = Obj("EnemyInfo", root);
            shop.txt_StageLevel = Label("txt_StageLevel", enemy);
            shop.txt_EnemyTypeName = Label("txt_EnemyTypeName", enemy);
            shop.txt_Enemy_Attack = Label("txt_Enemy_Attack", enemy);
            shop.txt_Enemy_Defence = Label("txt_Enemy_Defence", enemy);
            shop.txt_Enemy_HP = Label("txt_Enemy_HP", enemy);
            shop.txt_Enemy_Speed = Label("txt_Enemy_Speed", enemy);
            shop.txt_Enemy_Crit = Label("txt_Enemy_Crit", enemy);
            shop.txt_Enemy_Cool = Label("txt_Enemy_Cool", enemy);
            shop.txt_Enemy_Lifesteal = Label("txt_Enemy_Lifesteal", enemy);
            shop.txt_Enemy_Pierce = Label("txt_Enemy_Pierce", enemy);
            shop.Enemy_ItemGrid = Add<UIGrid>("Enemy_ItemGrid", enemy);
            shop.EnemyItems = new UISprite[6]; // an opponent owns at most 6 items
            for (int i = 0; i < shop.EnemyItems.Length; i++)
                shop.EnemyItems[i] = Sprite("EnemyItem_" + (i + 1), shop.Enemy_ItemGrid.gameObject);
            GameObject shape = Obj("Enemy_Shape", enemy);
            ReadyPanel_EnemyEzreals = new GameObject[SkinCount];
            for (int i = 0; i < SkinCount; i++)
                ReadyPanel_EnemyEzreals[i] = Obj(OpponentPrefix + (i + 1), shape, false);

            SoloModeShopLabels = labels;
            return root;
        }

        /// <summary>"ItemBuy_PVP" (GameEngine.BuyPanel), inactive until a PVP round starts: one
        /// ReadyPanel per player, each linked to both.</summary>
        static GameObject BuildPvpShop(GameObject uiCamera)
        {
            GameObject root = Obj("ItemBuy_PVP", uiCamera, false);
            ReadyPanel p1 = BuildReadyPanel(root, 1), p2 = BuildReadyPanel(root, 2);
            p1.p1 = p2.p1 = p1;
            p1.p2 = p2.p2 = p2;
            return root;
        }

        /// <summary>"Player_N_Panel": item list, description, buy button, owned slots, stats, the ready
        /// button and the skin choice (skins named after their prefab, Ezreal_1..Ezreal_13).</summary>
        static ReadyPanel BuildReadyPanel(GameObject parent, int n)
        {
            GameObject go = Obj("Player_" + n + "_Panel", parent);
            ReadyPanel panel = go.AddComponent<ReadyPanel>();
            panel.Strings = new UILabel[4];

            panel.ItemListGrid = Add<UIGrid>("ItemListGrid", go);
            panel.ItemSelectEffect = Sprite("ItemSelectEffect", go, "", false).gameObject;

            GameObject scroll = (panel.Description_Scroll = Add<UIPanel>("Description_Scroll", go)).gameObject;
            panel.txt_ItemName = Label("txt_ItemName", scroll);
            panel.txt_DescriptItem = Label("txt_DescriptItem", scroll);
            panel.UniquePassive = Obj("UniquePassive", scroll, false);
            panel.UniquePassive_Text = Label("txt_UniquePassive", panel.UniquePassive);
            panel.txt_DescriptItem_2 = Label("txt_DescriptItem_2", scroll);

            // ReadyPanel finds its buy button as the parent of txt_Price.
            GameObject buy = Button("btn_Buy", go, () => panel.BuyItem()).gameObject;
            panel.txt_Price = Label("txt_Price", buy);
            panel.Strings[1] = Label("txt_Buy", buy);
            panel.txt_Gold = Label("txt_Gold", go);

            panel.BuyListGrid = Add<UIGrid>("BuyListGrid", go);
            panel.buyList = new ItemInfo[6];
            for (int i = 0; i < panel.buyList.Length; i++)
            {
                UIButton slot = Button("BuySlot_" + (i + 1), panel.BuyListGrid.gameObject, null, false);
                ItemInfo info = panel.buyList[i] = slot.gameObject.AddComponent<ItemInfo>();
                EventDelegate.Add(slot.onClick, () => panel.SellingItem(info));
            }
            panel.Strings[2] = Label("txt_Items", go);

            GameObject stats = Obj("Status", go);
            panel.Strings[3] = Label("txt_Stats", stats);
            panel.txt_Attack = Label("txt_Attack", stats);
            panel.txt_Defence = Label("txt_Defence", stats);
            panel.txt_HP = Label("txt_HP", stats);
            panel.txt_Crit = Label("txt_Crit", stats);
            panel.txt_Speed = Label("txt_Speed", stats);
            panel.txt_Cool = Label("txt_Cool", stats);
            panel.txt_LifeSteal = Label("txt_LifeSteal", stats);
            panel.txt_Pirece = Label("txt_Pierce", stats);

            // First press: the skin choice; second press: ready (marked by the Ready object).
            UIButton ready = Button("btn_Ready_Player_" + n, go, null);
            EventDelegate.Add(ready.onClick, () => panel.GameReady(ready.gameObject));
            panel.Strings[0] = Label("txt_Ready", ready.gameObject);
            panel.Ready = Obj("Ready", go, false);

            // The skin choice: back, the arrows (Prev hidden at the first skin) and the skins,
            // of which CheckSkins shows the selected owned one.
            GameObject select = panel.SelectSkin = Obj("SelectSkin", go, false);
            Button("btn_Back", select, () => panel.Back());
            panel.PrevArrow = Button("btn_Prev", select, () => panel.SkinPrev(), false).gameObject;
            panel.NextArrow = Button("btn_Next", select, () => panel.SkinNext()).gameObject;
            panel.SkinList = new GameObject[SkinCount];
            for (int i = 0; i < SkinCount; i++)
                panel.SkinList[i] = Obj(HeroPrefix + (i + 1), select, false);
            return panel;
        }
    }
}
