/*
 * Plays the assigned clip once on click, if sound setting 0 and button enabled.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {

	public AudioClip sound;

	public ButtonSound()
	{
	}

	private void OnClick()
	{
		if((PlayerData.Sound==0)&&(base.GetComponent<UIButton>().enabled))
			{
				Global.soundAudio.PlayOneShot(sound,1f);
			}
	}

}
