using UnityEngine;
using System.Reflection;

public class EditorHelper{
	
	public static Vector2 GetMainGameViewSize(){
	
		System.Type T = System.Type.GetType("UnityEditor.GameView,UnityEditor");
		System.Reflection.MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
		System.Object Res                                  = GetSizeOfMainGameView.Invoke(null,null);
		return (Vector2)Res;
	
	}

}
