/*
 * Lights a badge image when the button this script sits on leads to something the player can
 * afford right now. The button is identified by its GameObject name: the upgrade button checks the
 * six rune levels against their prices, and the shop button checks for unowned skins. OnEnable
 * hides the badge and then runs the check. CheckAlarm can only turn the badge on, so any later
 * call relies on that earlier reset.
 */
using UnityEngine;

public class Alarm : MonoBehaviour 
{
	public GameObject Image_Alarm;
	
	private int[] price;
	private int[] levels;
	void OnEnable()
	{
		// Hide the badge before checking, because CheckAlarm never turns it off.
		Image_Alarm.SetActive (false);
		CheckAlarm ();
	}
	
	
	public void CheckAlarm()
	{
		switch (this.gameObject.name)
		{
		case "btn_Upgrade":
			bool Need = false;
			// Each slot defaults to level 0 and price 100; a rune whose level is above 10 keeps
			// those defaults.
			levels = new int[6];
			levels[0] = 0;
			levels[1] = 0;
			levels[2] = 0;
			levels[3] = 0;
			levels[4] = 0;
			levels[5] = 0;
			
			price = new int[6];
			price[0] = 100;
			price[1] = 100;
			price[2] = 100;
			price[3] = 100;
			price[4] = 100;
			price[5] = 100;
			
			if (PlayerData.AttackRune_LV <= 10)
			{
				// The price grows with the level: at level 3 it is 4 times the rune's unit price.
				price[0] = (1+PlayerData.AttackRune_LV) * Global.AttackRune_Price;
				levels[0] = PlayerData.AttackRune_LV;
			}
			
			if (PlayerData.CritDMGRune_LV <= 10)
			{
				price[1] = (1+PlayerData.CritDMGRune_LV) * Global.CritDMGRune_Price;
				levels[1] =  PlayerData.CritDMGRune_LV;
			}
			
			if (PlayerData.CritRune_LV <= 10)
			{
				price[2] =(1+PlayerData.CritRune_LV) * Global.CritRune_Price;
				levels[2] =  PlayerData.CritRune_LV;
			}
			
			if (PlayerData.DefenceRune_LV <= 10)
			{
				price[3] = (1+PlayerData.DefenceRune_LV) * Global.DefenceRune_Price;
				levels[3] = PlayerData.DefenceRune_LV;
			}
			
			if (PlayerData.HPRune_LV <= 10)
			{
				price[4] = (1+PlayerData.HPRune_LV) * Global.HPRune_Price;
				levels[4] = PlayerData.HPRune_LV;
			}
			
			
			if (PlayerData.SpeedRune_LV <= 10)
			{
				price[5] = (1+PlayerData.SpeedRune_LV) * Global.SpeedRune_Price;
				levels[5] = PlayerData.SpeedRune_LV;
			}
			// Need is true when at least one rune is below level 10.
			for(int i=0;i<levels.Length;i++)
			{

				if(levels[i] < 10)
				{
					Need = true;
					break;
				}
				
			}
			
			if(Need)
			{
				for (int i=0;i<price.Length;i++)
				{

						// A single rune that is below 10 and affordable is enough to show the
						// badge.
						if (levels[i] < 10 && PlayerData.Gold >= price[i])
						{
							 Image_Alarm.SetActive (true);
						}
					
					
				}
				
			}
			
			
		break;
			
		case "btn_Shop":
			// The loop starts at 1, so skin 0 is never checked; a Skin value of 0 counts as not
			// owned.
			for(int i = 1;i<PlayerData.Skin.Length;i++)
			{
			if(PlayerData.Skin[i] == 0 && PlayerData.Gold >= Global.SkinPrice[i])
			{
				Image_Alarm.SetActive(true);
			}
				
			}
		break;
			
		default:
			break;
		}
		
	}


		
}
