using UnityEngine;

public class SkillButtons : MonoBehaviour {
	
	Player Player_1;
	Player Player_2;

	/// <summary>
	/// Player references are cached on the first press after the players spawn. A press before
	/// spawning leaves them null and is ignored.
	/// </summary>
	void OnPress(bool pressed){
		if(Player_1 == null && GameEngine.Player_1 != null){
			Player_1 = GameEngine.Player_1.GetComponent<Player>();
		}
		if(Player_2 == null && GameEngine.Player_2 != null){
			Player_2 = GameEngine.Player_2.GetComponent<Player>();
		}
		if(pressed){
			// The button's object name decides which player and which skill it fires; the skill
			// runs only while it is available.
			switch(gameObject.name){
			case "Player_1_Q_Skill":
				if(Player_1 != null && Player_1.Q_SkillAvailable){
					Player_1.Q_Skill();
				}
				break;
			case "Player_1_E_Skill":
				if(Player_1 != null && Player_1.E_SkillAvailable){
					Player_1.E_Skill();
				}
				break;
			case "Player_2_Q_Skill":
				if(Player_2 != null && Player_2.Q_SkillAvailable){
					Player_2.Q_Skill();
				}
				break;
			case "Player_2_E_Skill":
				if(Player_2 != null && Player_2.E_SkillAvailable){
					Player_2.E_Skill();
				}
				break;
			default:
				break;
			}
		}
	}
}
