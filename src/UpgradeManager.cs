using UnityEngine;

/// <summary>
/// One rune row of the upgrade tab. The rune follows the object's name, as in Alarm.
/// </summary>
public class UpgradeManager : MonoBehaviour {

    public UILabel txt_Level;
    public UILabel txt_Price;
    public UIButton btn_RuneUp;

    int Price;

    void OnEnable() {
        CheckButtonStatus();
    }

    // Follows gold changes made elsewhere, as ShopManager does.
    void Update() {
        CheckButtonStatus();
    }

    // This row's rune level, its base price and the PlayerPrefs key Global.LoadData reads it from.
    ref int Rune(out int basePrice, out string key) {
        key = gameObject.name.Replace("Upgrade", "Rune_LV");
        switch (gameObject.name) {
            case "DefenceUpgrade":
                basePrice = Global.DefenceRune_Price;
                return ref PlayerData.DefenceRune_LV;
            case "HPUpgrade":
                basePrice = Global.HPRune_Price;
                return ref PlayerData.HPRune_LV;
            case "SpeedUpgrade":
                basePrice = Global.SpeedRune_Price;
                return ref PlayerData.SpeedRune_LV;
            case "CritUpgrade":
                basePrice = Global.CritRune_Price;
                return ref PlayerData.CritRune_LV;
            case "CritDMGUpgrade":
                basePrice = Global.CritDMGRune_Price;
                return ref PlayerData.CritDMGRune_LV;
            case "GoldUpgrade":
                basePrice = Global.GoldRune_Price;
                return ref PlayerData.GoldRune_LV;
            default:
                basePrice = Global.AttackRune_Price;
                return ref PlayerData.AttackRune_LV;
        }
    }

    // Shows the level and the price of the next one, (1 + level) times the base price as Alarm
    // computes it; the rune stops at level 10.
    public void CheckButtonStatus() {
        int level = Rune(out int basePrice, out _);
        Price = (1 + level) * basePrice;
        txt_Level.text = level.ToString();
        txt_Price.text = Price.ToString();

        if (level < 10 && PlayerData.Gold >= Price) {
            btn_RuneUp.enabled = true;
            btn_RuneUp.GetComponent<UISprite>().alpha = 1f;
            txt_Price.color = new Color(1f, 0.9019608f, 0.627451f, 1f);
        }
        else {
            btn_RuneUp.enabled = false;
            btn_RuneUp.GetComponent<UISprite>().alpha = 0.5f;
            txt_Price.color = new Color(1f, 0f, 0f);
        }
    }

    // Buys the next level; only the disabled button keeps a short purse from buying, as in ShopManager.
    public void Upgrade() {
        CheckButtonStatus();
        PlayerData.Gold -= Price;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);
        ref int level = ref Rune(out _, out string key);
        level++;
        PlayerPrefs.SetInt(key, level);
        CheckButtonStatus();
    }
}
