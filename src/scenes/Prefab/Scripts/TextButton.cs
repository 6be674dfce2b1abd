/*
 * A Button that lowers its child Text by 6 units while it is held, changing the offset only when
 * the pressed state flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextButton : Button {

	private bool pressed;

	private GameObject textGameObject;

	protected override void Start()
	{
		textGameObject = this.transform.Find ("Text").gameObject;
	}
	
	public void Update()
	{
		if (pressed != IsPressed()) {
			RectTransform rect = textGameObject.GetComponent<RectTransform>();
			rect.offsetMax= new Vector2(rect.offsetMax.x,(IsPressed () ?-6:0));
			pressed = IsPressed();
		}
	}
}
