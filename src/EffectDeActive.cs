/*
 * Hides its own object one second after each time it is enabled.
 */
using System.Collections;
using UnityEngine;

public class EffectDeActive : MonoBehaviour {
	
	private void OnEnable()
	{
		StartCoroutine(DeActive());
	}

	private IEnumerator DeActive()
	{
		yield return new WaitForSeconds(1f);
		this.gameObject.SetActive(false);
	}
}
