using UnityEngine;

/// <summary>
/// One rune row of the upgrade tab. The rune follows the object's name, as in Alarm.
/// </summary>
public class UpgradeManager : MonoBehaviour {

    public UILabel txt_Level;
    public UILabel txt_Price;
    public UIButton btn_RuneUp;

    int Level;
    int Price;

    void OnEnable() {
        CheckButtonStatus();
    }

    // Follows gold changes made elsewhere, as ShopManager does.
    void Update() {
        CheckButtonStatus();
    }

    // Reads the level of this row's rune; the price is (1 + level) times the rune's base price.
    void ReadRune() {
        switch (gameObject.name) {
            case "AttackUpgrade":
                Level = PlayerData.AttackRune_LV;
                Price = (1 + Level) * Global.AttackRune_Price;
                break;
            case "DefenceUpgrade":
                Level = PlayerData.DefenceRune_LV;
                Price = (1 + Level) * Global.DefenceRune_Price;
                break;
            case "HPUpgrade":
                Level = PlayerData.HPRune_LV;
                Price = (1 + Level) * Global.HPRune_Price;
                break;
            case "SpeedUpgrade":
                Level = PlayerData.SpeedRune_LV;
                Price = (1 + Level) * Global.SpeedRune_Price;
                break;
            case "CritUpgrade":
                Level = PlayerData.CritRune_LV;
                Price = (1 + Level) * Global.CritRune_Price;
                break;
            case "CritDMGUpgrade":
                Level = PlayerData.CritDMGRune_LV;
                Price = (1 + Level) * Global.CritDMGRune_Price;
                break;
            case "GoldUpgrade":
                Level = PlayerData.GoldRune_LV;
                Price = (1 + Level) * Global.GoldRune_Price;
                break;
        }
    }

    public void CheckButtonStatus() {
        ReadRune();
        txt_Level.text = Level.ToString();
        txt_Price.text = Price.ToString();

        // The rune stops at level 10.
        if (Level < 10 && PlayerData.Gold >= Price) {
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

    // Buys the next level: the keys are the ones Global.LoadData reads.
    public void Upgrade() {
        ReadRune();
        PlayerData.Gold -= Price;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);
        switch (gameObject.name) {
            case "AttackUpgrade":
                PlayerData.AttackRune_LV++;
                PlayerPrefs.SetInt("AttackRune_LV", PlayerData.AttackRune_LV);
                break;
            case "DefenceUpgrade":
                PlayerData.DefenceRune_LV++;
                PlayerPrefs.SetInt("DefenceRune_LV", PlayerData.DefenceRune_LV);
                break;
            case "HPUpgrade":
                PlayerData.HPRune_LV++;
                PlayerPrefs.SetInt("HPRune_LV", PlayerData.HPRune_LV);
                break;
            case "SpeedUpgrade":
                PlayerData.SpeedRune_LV++;
                PlayerPrefs.SetInt("SpeedRune_LV", PlayerData.SpeedRune_LV);
                break;
            case "CritUpgrade":
                PlayerData.CritRune_LV++;
                PlayerPrefs.SetInt("CritRune_LV", PlayerData.CritRune_LV);
                break;
            case "CritDMGUpgrade":
                PlayerData.CritDMGRune_LV++;
                PlayerPrefs.SetInt("CritDMGRune_LV", PlayerData.CritDMGRune_LV);
                break;
            case "GoldUpgrade":
                PlayerData.GoldRune_LV++;
                PlayerPrefs.SetInt("GoldRune_LV", PlayerData.GoldRune_LV);
                break;
        }
        CheckButtonStatus();
    }
}
