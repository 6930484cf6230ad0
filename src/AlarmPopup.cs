/*
 * Shows a reward popup: it plays the coin sound when PlayerData.Sound is 0, shows the matching
 * reward icon and writes a description. The description is built from color-tagged segments closed
 * by [-] and entries of Global.Strings[3]. ItemSlotGet shows a fixed message with no icons. Popup
 * picks the icon and text by rewardType: 0 for IP, 1 for Gold, 2 for runes and 3 for skins.
 * InActive removes the popup.
 */
using UnityEngine;


public class AlarmPopup : MonoBehaviour {
	public GameObject IP_Icon;
	public GameObject Gold_Icon;
	public GameObject[] Rune_Icon;
	
	public UILabel txt_Descript;
	public void ItemSlotGet()
	{
		if(PlayerData.Sound == 0)
		{
			Global.soundAudio.PlayOneShot(Global.GetCoinSound);
		}
		IP_Icon.SetActive(false);
		Gold_Icon.SetActive(false);
		txt_Descript.text = Global.Strings[3][105];
	}
	public void Popup (int Reward,bool Icon,int rewardType,int runeNum,int skinNum) {
		if(PlayerData.Sound == 0)
		{
			Global.soundAudio.PlayOneShot(Global.GetCoinSound);
		}
		if(rewardType == 0)
		{
			// Only the IP or Gold icon is controlled here; the Icon flag decides whether it shows.
			IP_Icon.SetActive(Icon);
			Gold_Icon.SetActive(false);
			txt_Descript.text = "[FFEDBFFF]"+Reward+" IP[-] "+Global.Strings[3][84];
		}
		else if(rewardType == 1)
		{
			Gold_Icon.SetActive(Icon);
			IP_Icon.SetActive(false);
			txt_Descript.text = "[FFE300FF]"+Reward+" Gold[-] "+Global.Strings[3][84];
		}
		else if(rewardType == 2)
		{
			// The rune icon is switched on before the switch; a runeNum outside 0 to 6 leaves the
			// text unchanged.
			Rune_Icon[runeNum].SetActive(true);
			switch(runeNum)
			{
			case 0:
				txt_Descript.text = "[90EDFFFF]"+Global.Strings[3][17]+" "+Global.Strings[3][25]+" [-] "+Global.Strings[3][84];
				break;
			case 1:
				txt_Descript.text = "[90EDFFFF]"+Global.Strings[3][18]+" "+Global.Strings[3][25]+" [-] "+Global.Strings[3][84];
				break;
			case 2:
				txt_Descript.text = "[90EDFFFF]"+Global.Strings[3][19]+" "+Global.Strings[3][25]+" [-] "+Global.Strings[3][84];
				break;
			case 3:
				txt_Descript.text = "[90EDFFFF]"+Global.Strings[3][20]+" "+Global.Strings[3][25]+" [-] "+Global.Strings[3][84];
				break;
			case 4:
				txt_Descript.text = "[90EDFFFF]"+Global.Strings[3][22]+" "+Global.Strings[3][25]+" [-] "+Global.Strings[3][84];
				break;
			case 5:
				txt_Descript.text = "[90EDFFFF]"+Global.Strings[3][24]+" "+Global.Strings[3][25]+" [-] "+Global.Strings[3][84];
				break;
			case 6:
				txt_Descript.text = "[90EDFFFF]"+Global.Strings[3][95]+" "+Global.Strings[3][25]+" [-] "+Global.Strings[3][84];
				break;
			}
		}
		else if(rewardType == 3)
		{
			// Skins 11 and 12 use their own string entries; every other skin uses index
			// 28+skinNum, so skin 3 reads entry 31.
			if(skinNum == 11)
			{
				txt_Descript.text = "[00FF2CFF]"+Global.Strings[3][98]+" [-] "+Global.Strings[3][84];
			}
			else if(skinNum == 12)
			{
				txt_Descript.text = "[00FF2CFF]"+Global.Strings[3][99]+" [-] "+Global.Strings[3][84];
			}
			else
			{
				txt_Descript.text = "[00FF2CFF]"+Global.Strings[3][28+skinNum]+" [-] "+Global.Strings[3][84];
			}
		}
	
	}
	
	public void InActive ()
	{
		// This destroys the whole popup GameObject, not only this component.
		Destroy(this.gameObject);
	}
}
