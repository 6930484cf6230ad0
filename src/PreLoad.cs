/*
 * Waits one second, fades the overlay in over half a second, then loads GameScene asynchronously.
 * Awake starts the coroutine, and Start fills both labels from string table row 3.
 */
using UnityEngine;
using System.Collections;

public class PreLoad : MonoBehaviour {
    public UILabel text_1;
    public UILabel text_2;
    public GameObject fade;
    AsyncOperation async;

    void Awake() {
        StartCoroutine(Load());
    }

    void Start() {
        text_1.text = Global.Strings[3][1];
        text_2.text = Global.Strings[3][2];
    }

    IEnumerator Load() {
        yield return new WaitForSeconds(1);
        Fade();
        // This wait equals the fade duration, so the overlay is opaque before the load begins.
        yield return new WaitForSeconds(0.5f);
        async = Application.LoadLevelAsync("GameScene");
        async.priority = 0;
            // Yields every frame until the scene load finishes.
            while (!async.isDone) {
                yield return true;
            }
    }

    void Fade() {
        TweenAlpha.Begin(fade, 0.5f, 1);
    }
}
