/*
 * Drives one skin entry in the shop. When enabled, it shows the skin's localized name and price;
 * every frame, it dims the buy button when gold is short and shows exactly one of the buy, select
 * or selected controls. Buying and selecting update PlayerData and save the change to PlayerPrefs
 * before refreshing the controls.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour {

	int Price;
    public UILabel txt_Price;
    public UILabel txt_Description;
    public UILabel txt_Name;

    public UIButton buyButton;
    public UIButton selectButton;
    public GameObject selectedeButton;
    public int skinNum;

    /// <summary>
    /// The object's name picks the name string; every case reads the price the same way from
    /// skinNum, so a name not listed keeps the previous Price, which is 0 on first enable.
    /// </summary>
    void OnEnable() {
        switch (gameObject.name) {
            case "Skin_1":
                txt_Name.text = Global.Strings[3][28];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_2":
                txt_Name.text = Global.Strings[3][29];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_3":
                txt_Name.text = Global.Strings[3][30];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_4":
                txt_Name.text = Global.Strings[3][31];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_5":
                txt_Name.text = Global.Strings[3][32];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_6":
                txt_Name.text = Global.Strings[3][33];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_7":
                txt_Name.text = Global.Strings[3][34];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_8":
                txt_Name.text = Global.Strings[3][35];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_9":
                txt_Name.text = Global.Strings[3][36];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_10":
                txt_Name.text = Global.Strings[3][37];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_11":
                txt_Name.text = Global.Strings[3][38];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_12":
                txt_Name.text = Global.Strings[3][98];
                Price = Global.SkinPrice[skinNum];
                break;
            case "Skin_13":
                txt_Name.text = Global.Strings[3][99];
                Price = Global.SkinPrice[skinNum];
                break;
        }
        txt_Price.text = Price.ToString();
    }

    /// <summary>
    /// Ownership means PlayerData.Skin[skinNum] is not 0; an owned skin shows the selected marker
    /// when it matches PlayerData.selectedSkin and the select button otherwise.
    /// </summary>
    public void CheckButtonStatus() {
        if (PlayerData.Skin[skinNum] == 0) {
            buyButton.gameObject.SetActive(true);
            selectButton.gameObject.SetActive(false);
            selectedeButton.gameObject.SetActive(false);
        }
        else {
            if (PlayerData.selectedSkin == skinNum) {
                buyButton.gameObject.SetActive(false);
                selectButton.gameObject.SetActive(false);
                selectedeButton.gameObject.SetActive(true);
            }
            else {
                buyButton.gameObject.SetActive(false);
                selectButton.gameObject.SetActive(true);
                selectedeButton.gameObject.SetActive(false);
            }
        }
    }

    public void SelectSkin() {
        PlayerData.selectedSkin = skinNum;
        PlayerPrefs.SetInt("SelectedSkin", skinNum);
        CheckButtonStatus();
    }

    /// <summary>
    /// Buy does not check gold itself; it relies on Update disabling buyButton when gold is below
    /// Price. The new gold and ownership are saved under Gold and under Skin followed by the
    /// number, so buying skin 3 saves Skin3 = 1.
    /// </summary>
    public void Buy() {
        PlayerData.Gold -= Price;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);
        PlayerData.Skin[skinNum] = 1;
        PlayerPrefs.SetInt("Skin" + skinNum, PlayerData.Skin[skinNum]);
        CheckButtonStatus();
    }

    /// <summary>
    /// Runs CheckButtonStatus every frame, so this entry reflects purchases and selections made
    /// through other entries. The price turns red when unaffordable, and the affordability check is
    /// skipped once the skin is owned.
    /// </summary>
    void Update() {
        if (PlayerData.Skin[skinNum] == 0) {
            if (PlayerData.Gold >= Price) {
                buyButton.enabled = true;
                buyButton.GetComponent<UISprite>().alpha = 1;
                txt_Price.color = new Vector4(255 / (float)255, 230 / (float)255, 160 / (float)255, 1);
            }
            else {
                buyButton.enabled = false;
                buyButton.GetComponent<UISprite>().alpha = 0.5f;
                txt_Price.color = new Vector4(255 / (float)255, 0 / (float)255, 0 / (float)255, 1);
            }
        }
        CheckButtonStatus();
    }
}
