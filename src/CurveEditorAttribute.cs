/*
 * Unity property attribute that holds a Rect built from x, y, width and height, a colour that
 * defaults to green, and a name; only the six-argument constructor sets overrideName to true.
 */
using UnityEngine;

public class CurveEditorAttribute : PropertyAttribute {
	
	public Rect range;
	public Color color;
	public bool overrideName;
	public string name;

	public CurveEditorAttribute(float x, float y, float width, float height) {
		
		range = new Rect(x, y, width, height);
		color = Color.green;
		overrideName = false;

	}

	public CurveEditorAttribute(float x, float y, float width, float height, Color color) {
		
		range = new Rect(x, y, width, height);
		this.color = color;
		overrideName = false;
	
	}

	public CurveEditorAttribute(float x, float y, float width, float height, Color color, string name) {

		this.name = name;
		this.overrideName = true;
		range = new Rect(x, y, width, height);
		this.color = color;
	
	}

}
