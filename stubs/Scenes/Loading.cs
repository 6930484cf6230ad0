// Stand-in for the Unity scene file "Loading" (the first scene), built in code: the persistent
// "Global" object with the game's services and the loading screen, whose PreLoad opens "GameScene".
using UnityEngine;

namespace Scenes
{
    public static partial class SceneBook
    {
        static void BuildLoading()
        {
            // Global.Awake reads the three other components with GetComponent and keeps the object
            // across scene loads; it is created first so its data is loaded before PreLoad.Start.
            GameObject global = Obj("Global");
            global.AddComponent<Global>();
            global.AddComponent<ThirdParty_AD>();
            global.AddComponent<ThirdParty_GPS>();
            global.AddComponent<AudioSource>();

            GameObject preLoadObject = Obj("PreLoad");
            PreLoad preLoad = preLoadObject.AddComponent<PreLoad>();
            preLoad.text_1 = Label("text_1", preLoadObject);
            preLoad.text_2 = Label("text_2", preLoadObject);
            // The screen cover that PreLoad.Fade tweens from clear to opaque before the switch.
            UISprite fade = Sprite("fade", preLoadObject);
            fade.alpha = 0f;
            preLoad.fade = fade.gameObject;
        }
    }
}
