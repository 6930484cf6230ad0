/*
 * Rescales an orthographic camera so a design of baseWidth by baseHeight keeps its visible width
 * on the current screen. On long-aspect screens it leaves the camera untouched, and a UI camera
 * also scales its transform by the new size.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScalableCamera : MonoBehaviour {
    public bool UI_Camera;
    public float baseWidth;
	public float baseHeight;

    private float baseRatio;
    private float currentSize;
    private float aspectRatio;
    private float differSize;
    private float resultSize;
    Scene scene;

    void Start() {
        if (Global.bLongAspect) {
            return;
        }
        else {
            baseRatio = baseWidth / baseHeight;
            currentSize = transform.GetComponent<Camera>().orthographicSize;
            Scailing();

            scene = SceneManager.GetActiveScene();

            if (UI_Camera) {
                transform.localScale = new Vector3(resultSize, resultSize, resultSize);
            }
        }
    }

    /// <summary>
    /// currentSize is the size authored for the base ratio. With a base ratio of 0.5625 and a 0.5
    /// screen, a size of 5 becomes 5 / 0.5 × 0.5625 = 5.625, which shows more height on taller
    /// screens.
    /// </summary>
    void Scailing() {
        aspectRatio = (float)Screen.width / (float)Screen.height;
        differSize = currentSize / aspectRatio;
        resultSize = differSize * baseRatio;

        transform.GetComponent<Camera>().orthographicSize = resultSize;
    }
}
