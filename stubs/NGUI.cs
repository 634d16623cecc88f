// Stand-in for NGUI (the game's UI library): the widgets keep what the game sets on them
// (text, sprite names, colours, enabled flags) so the host can show it. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
	public float fillAmount = 1f;
	public int depth;

	// Sizes the widget to its sprite's pixels; there are no pixels here.
	public void MakePixelPerfect () { }
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color disabledColor = new Color (0.5f, 0.5f, 0.5f, 1f);
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UIProgressBar : MonoBehaviour
{
}

// A colour tween; the game only switches it on and off (Behaviour.enabled).
public class TweenColor : MonoBehaviour
{
}

public static class NGUITools
{
	// As NGUI does: deactivating turns off only the object; activating turns the object on and,
	// when none of its children is active (the old all-off scheme), its children too, down the tree.
	public static void SetActive (GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate (go.transform);
		else go.SetActive (false);
	}

	static void Activate (Transform t)
	{
		t.gameObject.SetActive (true);
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild (i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++)
			Activate (t.GetChild (i));
	}
}
