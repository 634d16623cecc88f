/*
 * Holds the data and visuals for one upgrade-store button and passes its click on as a message to
 * a set target object.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour 
{
	public string name = "empty";
	public string description = "empty";
	public GameObject target;
	public string functionName;
	public Vector2 parameter;
	public GameObject highlight;
	public GameObject unlockedVisual;
	public enum Function
	{
		Buy,
		Assign,
		Slots,
		SelectStoreSlot,
		Arrows,
	}
	
	public string iconName = string.Empty;
	public UISprite icon;
	public UILabel buttonText;
	public int price;
	public bool on;
	public bool alreadyBought;
	public GameObject glow;
	
	/// <summary>
	/// Runs when the button is clicked; only while this component is enabled does it call
	/// functionName on the target with the Vector2 parameter.
	/// </summary>
	void OnClick ()
	{
		if (enabled)
			target.SendMessage(functionName, parameter);
	}
	
	/// <summary>
	/// All three states use the same sprite, so the button looks the same on hover and press;
	/// MakePixelPerfect then resizes the sprite to fit its texture.
	/// </summary>
	public void SetButton(string textureName, bool isOn)
	{
		UIButton button = GetComponent<UIButton>();
		UISprite sprite = GetComponent<UISprite>();

		button.normalSprite = textureName;
		button.pressedSprite = textureName;
		button.hoverSprite = textureName;
		sprite.MakePixelPerfect();
		on = isOn;
	}
	
	public void SetAvailable(bool isAvailable)
	{
	}
	
	public void SetUnlockedVisual(bool unlocked)
	{
		unlockedVisual.SetActive(unlocked);
		glow.SetActive(unlocked);
	}
}
