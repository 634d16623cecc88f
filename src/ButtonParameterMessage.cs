/// Add this script to a GUI button to send a message to the desired game-object when clicked.
/// If the receiving function has a parameter, it will be sent along with the call.

using UnityEngine;

public class ButtonParameterMessage : MonoBehaviour
{
	/// <summary>
	/// The object that will receive the calls.
	/// </summary>
	public GameObject target;
	/// <summary>
	/// Name of the function to call.
	/// </summary>
	public string functionName;

	/// <summary>
	/// The value to call this function with.
	/// </summary>
	public int parameter = 0;

	/// <summary>
	/// Possible messages that can be sent when the button gets clicked.
	/// </summary>
	public enum Function
	{
		Buy,
		Assign,
		Slots,
		SelectStoreSlot,
		Arrows
	}
	
	/// <summary>
	/// Nothing is sent while the component is disabled. The parameter is always passed, so the
	/// target function has to accept an int.
	/// </summary>
	void OnClick () { if (enabled) target.SendMessage(functionName, parameter); }

	void Start ()
	{
	}

	void Update ()
	{
	}
}
