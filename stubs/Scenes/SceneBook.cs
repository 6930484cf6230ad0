// Stand-in for the Unity scene and prefab asset files: builds the scenes ("Loading",
// "GameScene") and the prefabs that Resources.Load names, in code, as the editor would have saved
// them. The engine stand-in calls Build while loading a scene and Prefab for each prefab copy.
using System;
using UnityEngine;

namespace Scenes
{
    public static partial class SceneBook
    {
        public static void Build(string scene)
        {
            switch (scene)
            {
                case "Loading": BuildLoading(); break;
                case "GameScene": BuildGameScene(); break;
                default: throw new ArgumentException("No scene named " + scene);
            }
        }

        // ---- small builders shared by the scene and prefab files ----

        /// <summary>A new object under parent (or at the root), inactive when active is false.</summary>
        static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>A new child object carrying one component T.</summary>
        static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        static UILabel Label(string name, GameObject parent, bool active = true)
        {
            return Add<UILabel>(name, parent, active);
        }

        static UISprite Sprite(string name, GameObject parent, string spriteName = "", bool active = true)
        {
            UISprite s = Add<UISprite>(name, parent, active);
            s.spriteName = spriteName;
            return s;
        }

        /// <summary>A button (sprite + UIButton) that runs onClick when clicked while enabled.</summary>
        static UIButton Button(string name, GameObject parent, EventDelegate.Callback onClick, bool active = true)
        {
            GameObject go = Obj(name, parent, active);
            go.AddComponent<UISprite>();
            UIButton b = Clickable(go);
            if (onClick != null) EventDelegate.Add(b.onClick, onClick);
            return b;
        }

        /// <summary>The buttons' click sound, a placeholder: the game loads no file for it.</summary>
        static readonly AudioClip Click = new AudioClip { name = "Click" };

        /// <summary>Makes go a button: its UIButton, and the ButtonSound that every button carries.</summary>
        static UIButton Clickable(GameObject go)
        {
            UIButton b = go.AddComponent<UIButton>();
            go.AddComponent<ButtonSound>().sound = Click;
            return b;
        }
    }
}
