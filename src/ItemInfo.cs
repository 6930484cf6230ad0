/*
 * Holds one item entry's data in public fields. In PVP mode it replaces the name and description
 * with fixed text chosen by the GameObject name and the current language. Other modes leave every
 * field as it was set before Start.
 */
using UnityEngine;
using Assets;

public class ItemInfo : MonoBehaviour {

    public int index;
    public string itemName;
    public int Price;
    public int Attack;
    public int Defence;
    public float Speed;
    public int HP;
    public int Crit;
    public float Cooldown;
    public float LifeSteal;
    public float Pierce;
    public string Description;
    public string ImageName;

    public int Recipe_1;
    public int Recipe_2;

    public bool passive;

    /// <summary>
    /// A label reference only; Start never writes to it.
    /// </summary>
    public UILabel item_Price;

    /// <summary>
    /// Only itemName and Description change here; stats such as Attack or Price keep their set
    /// values in every mode.
    /// </summary>
    public void Start()
    {
        if (GameEngine.Mode == GameEngine.GameMode.PVP)
        {

            // Only the five names ListItem_1 to ListItem_5 match; any other name leaves both
            // fields unchanged.
            switch (gameObject.name)
            {
                case "ListItem_1":
                    // Language 0 gives Korean text and 1 gives English; PlayerData.Language is set
                    // by Global.LoadStrings, and any other value leaves the fields unchanged.
                    if (PlayerData.Language == 0)
                    {
                        itemName = "롱소드";
                        Description = "공격력 +12";
                    }
                    else if (PlayerData.Language == 1)
                    {
                        itemName = "Long Sword";
                        Description = "Attack +12";
                    }
                    break;
                case "ListItem_2":
                    if (PlayerData.Language == 0)
                    {
                        itemName = "싸움꾼의 장갑";
                        Description = "치명타 확률 +25%";
                    }
                    else if (PlayerData.Language == 1)
                    {
                        itemName = "Brawler's Gloves";
                        Description = "Crit Chance +25%";
                    }
                    break;
                case "ListItem_3":
                    if (PlayerData.Language == 0)
                    {
                        itemName = "천갑옷";
                        Description = "방어력 +20";
                    }
                    else if (PlayerData.Language == 1)
                    {
                        itemName = "Cloth Armor";
                        Description = "Armor +20";
                    }
                    break;
                case "ListItem_4":
                    if (PlayerData.Language == 0)
                    {
                        itemName = "루비 수정";
                        Description = "체력 +60";
                    }
                    else if (PlayerData.Language == 1)
                    {
                        itemName = "Ruby Crystal";
                        Description = "Health +60";
                    }
                    break;
                case "ListItem_5":
                    if (PlayerData.Language == 0)
                    {
                        itemName = "속도의 장화";
                        Description = "이동속도 +35%";
                    }
                    else if (PlayerData.Language == 1)
                    {
                        itemName = "Boots of Speed";
                        Description = "Speed +35%";
                    }
                    break;
            }
        }
    }



}
