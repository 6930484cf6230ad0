/*
 * On each enable, shows one randomly chosen ad object and hides all others.
 */
using UnityEngine;

public class RandomAds : MonoBehaviour {
    public GameObject[] Ads;

    void OnEnable() {
        int rand = Random.Range(0, Ads.Length);
        for (int i = 0;i < Ads.Length; i++) {
            Ads[i].SetActive(false);
        }
        Ads[rand].SetActive(true);
    }
}
