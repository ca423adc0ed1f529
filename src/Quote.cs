/*
 * Fills the losing text once, at Start, with an entry picked from looseLines by RandomItem.
 */
using UnityEngine;
using UnityEngine.UI;

// put random quotes on game canvas
public class Quote : MonoBehaviour {

    public Text looseText, winText;
    public string[] winLines;
    public string[] looseLines;

	void Start () {

        looseText.text = looseLines.RandomItem();

	}

}
