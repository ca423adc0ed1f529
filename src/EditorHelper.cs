/*
 * Reads the Game view's current size through reflection, by invoking the editor's non-public
 * static GameView.GetSizeOfMainGameView.
 */
using UnityEngine;
using System.Reflection;

public class EditorHelper{
	
	public static Vector2 GetMainGameViewSize(){
	
		System.Type T = System.Type.GetType("UnityEditor.GameView,UnityEditor");
		System.Reflection.MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
		return (Vector2)GetSizeOfMainGameView.Invoke(null,null);
	
	}

}
