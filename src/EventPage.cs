/*
 * Shows a page of five reward buttons, each opening an external page and granting 1000 gold the
 * first time it is used. Start hides the text of any reward already claimed, then fills the labels
 * from row 3 of the localized string table. GetReward picks the reward by the clicked object's
 * name, updates PlayerData and PlayerPrefs, sets Global.bGetReward, and calls CheckButtons again
 * so the page changes at once. Text and Descript share one index order: 0 StellarFox, 1 ColorDash,
 * 2 Grab, 3 Syndra, 4 Karthus.
 */
using UnityEngine;

public class EventPage : MonoBehaviour
{
    /// <summary>
    /// Needs at least five entries in the order above, or CheckButtons throws an index error.
    /// </summary>
    public GameObject[] Text;
    public GameObject[] Descript;
    public GameObject Karthus;
    public UIGrid Grid;

    /// <summary>
    /// Needs at least ten labels, filled from entries 40 to 49 of string table 3.
    /// </summary>
    public UILabel[] Strings;

	// Use this for initialization
	void Start ()
    {
        CheckButtons();
        SetLanguage();
	}

    void SetLanguage()
    {
        // Each label i gets entry 40 + i; for example, Strings[4] gets entry 44.
        Strings[0].text = Global.Strings[3][40];
        Strings[1].text = Global.Strings[3][41];
        Strings[2].text = Global.Strings[3][42];
        Strings[3].text = Global.Strings[3][43];
        Strings[4].text = Global.Strings[3][44];
        Strings[5].text = Global.Strings[3][45];
        Strings[6].text = Global.Strings[3][46];
        Strings[7].text = Global.Strings[3][47];
        Strings[8].text = Global.Strings[3][48];
        Strings[9].text = Global.Strings[3][49];
        // All five descriptions show the same entry, 50.
        Descript[0].GetComponent<UILabel>().text = Global.Strings[3][50];
        Descript[1].GetComponent<UILabel>().text = Global.Strings[3][50];
        Descript[2].GetComponent<UILabel>().text = Global.Strings[3][50];
        Descript[3].GetComponent<UILabel>().text = Global.Strings[3][50];
        Descript[4].GetComponent<UILabel>().text = Global.Strings[3][50];
    }

    /// <summary>
    /// A flag of 1 means claimed: that entry's Text is hidden and its Descript moves to local
    /// position 0,0,0. Nothing here reactivates Text, so a flag going back to 0 leaves the page
    /// unchanged until it reloads.
    /// </summary>
    public void CheckButtons()
    {
        if(PlayerData.bGetStellarFox == 1)
        {
            Text[0].SetActive(false);
            Descript[0].transform.localPosition = new Vector3(0, 0, 0);
        }
        if (PlayerData.bGetColorDash == 1)
        {
            Text[1].SetActive(false);
            Descript[1].transform.localPosition = new Vector3(0, 0, 0);
        }
        if (PlayerData.bGetGrab == 1)
        {
            Text[2].SetActive(false);
            Descript[2].transform.localPosition = new Vector3(0, 0, 0);
        }
        if (PlayerData.bGetSyndra == 1)
        {
            Text[3].SetActive(false);
            Descript[3].transform.localPosition = new Vector3(0, 0, 0);
        }
        if (PlayerData.bGetKarthus == 1)
        {
            Text[4].SetActive(false);
            Descript[4].transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// button.name must match one of the five cases exactly; any other name changes nothing but
    /// still re-runs CheckButtons. The page opens on every click, but the reward is given only
    /// while the flag is 0.
    /// </summary>
    public void GetReward(GameObject button)
    {
        switch (button.name)
        {
            case "btn_StellarFox":                
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.brisavio.stellarfox");
                // The flag makes the reward one-time: gold of 500 becomes 1500 on the first click
                // and stays 1500 after.
                if(PlayerData.bGetStellarFox == 0)
                {
                    Global.bGetReward = true;
                    PlayerData.Gold += 1000;
                    // Gold and the claim flag are stored under separate PlayerPrefs keys, "Gold"
                    // and this button's key.
                    PlayerPrefs.SetInt("Gold", PlayerData.Gold);
                    PlayerData.bGetStellarFox = 1;
                    PlayerPrefs.SetInt("StellarFox", PlayerData.bGetStellarFox);
                }
                break;
            case "btn_ColorDash":
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.BrisavioGames.ColorDash");
                if (PlayerData.bGetColorDash == 0)
                {
                    Global.bGetReward = true;
                    PlayerData.Gold += 1000;
                    PlayerPrefs.SetInt("Gold", PlayerData.Gold);
                    PlayerData.bGetColorDash = 1;
                    PlayerPrefs.SetInt("ColorDash", PlayerData.bGetColorDash);
                }
                break;
            case "btn_Grab":
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.Zalvovex.MasterOfGrab");
                if (PlayerData.bGetGrab == 0)
                {
                    Global.bGetReward = true;
                    PlayerData.Gold += 1000;
                    PlayerPrefs.SetInt("Gold", PlayerData.Gold);
                    PlayerData.bGetGrab = 1;
                    PlayerPrefs.SetInt("Grab", PlayerData.bGetGrab);
                }
                break;
            case "btn_Syndra":
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.Zalvovex.Syndra");
                if (PlayerData.bGetSyndra == 0)
                {
                    Global.bGetReward = true;
                    PlayerData.Gold += 1000;
                    PlayerPrefs.SetInt("Gold", PlayerData.Gold);
                    PlayerData.bGetSyndra = 1;
                    PlayerPrefs.SetInt("Syndra", PlayerData.bGetSyndra);
                }
                break;
            case "btn_Karthus":
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.zalmeren.lolrande");
                if (PlayerData.bGetKarthus == 0)
                {
                    Global.bGetReward = true;
                    PlayerData.Gold += 1000;
                    PlayerPrefs.SetInt("Gold", PlayerData.Gold);
                    PlayerData.bGetKarthus = 1;
                    PlayerPrefs.SetInt("Karthus", PlayerData.bGetKarthus);
                }
                break;
        }
        // Runs after every click so a reward claimed just now hides its text without waiting for
        // Start.
        CheckButtons();
    }
}
