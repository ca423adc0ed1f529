/*
 * Stand-in for the Unity editor's game view: the main game view has the screen's size.
 */
using UnityEngine;

namespace UnityEditor
{
    class GameView
    {
        static Vector2 GetSizeOfMainGameView()
        {
            return new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
        }
    }
}
