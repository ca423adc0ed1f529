/*
 * Opens the app's store rating page through the platform URL handler when onRate is called.
 */
using UnityEngine;

public class ExtLinks : MonoBehaviour
{
	public void onRate()
	{
		Application.OpenURL("itms-apps:itunes.apple.com/us/app/numeric-stairs/id1434537994?ls=1&mt=8");
	}
}
