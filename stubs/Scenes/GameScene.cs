// Stand-in for the Unity scene file "GameScene": the lobby, popups and in-game UI, built in code.
using UnityEngine;

namespace Scenes
{
    public static partial class SceneBook
    {
        static void BuildGameScene()
        {
        }
    }
}
