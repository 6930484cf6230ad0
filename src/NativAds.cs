/*
 * Fills a title label and a description label from Global.Strings[3] each time the object is
 * enabled. The description row is chosen by GameObject name, while all five names share one title
 * row.
 */
using UnityEngine;

public class NativAds : MonoBehaviour {

    public UILabel Title;
    public UILabel Descript;

    // Use this for initialization
    void OnEnable () {

        // Any other name leaves both labels unchanged; Global.LoadStrings must have run first, or
        // the indexing throws.
        switch (gameObject.name)
        {
            case "btn_Grab":
                Title.text = Global.Strings[3][85];
                Descript.text = Global.Strings[3][86];
                break;
            case "btn_Syndra":
                Title.text = Global.Strings[3][85];
                Descript.text = Global.Strings[3][90];
                break;
            case "btn_ColorDash":
                Title.text = Global.Strings[3][85];
                Descript.text = Global.Strings[3][91];
                break;
            case "btn_StellarFox":
                Title.text = Global.Strings[3][85];
                Descript.text = Global.Strings[3][92];
                break;
            case "btn_Karthus":
                Title.text = Global.Strings[3][85];
                Descript.text = Global.Strings[3][93];
                break;
        }
	}
}
