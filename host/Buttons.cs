// The scene's NGUI button wiring, as the builders record it: which object is the button, and which
// handler (script + method + argument) a tap on it calls. A press of a wired handler goes through its
// button: while the button is not shown (inactive) or its UIButton is disabled, nothing happens.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ButtonWire
{
	public GameObject button;
	public MonoBehaviour target;
	public string method;
	public object argument;	// null: the handler takes none

	/// <summary>Why a tap on the button does nothing now, or null when it works.</summary>
	public string Blocked()
	{
		if (button == null) return "its button is gone";
		if (!button.activeInHierarchy) return "button '" + button.name + "' is not shown";
		UIButton b = button.GetComponent<UIButton>();
		if (b != null && !b.isEnabled) return "button '" + button.name + "' is disabled";
		return null;
	}
}

public static class Buttons
{
	public static readonly List<ButtonWire> Wires = new List<ButtonWire>();

	public static void Clear() { Wires.Clear(); }

	/// <summary>Records that a tap on `button` calls target.method(argument).</summary>
	public static ButtonWire Wire(GameObject button, MonoBehaviour target, string method, object argument = null)
	{
		ButtonWire w = new ButtonWire { button = button, target = target, method = method, argument = argument };
		Wires.Add(w);
		return w;
	}

	public static ButtonWire Wire(Component button, MonoBehaviour target, string method, object argument = null)
	{
		return Wire(button.gameObject, target, method, argument);
	}

	/// <summary>The wires for a handler (component type name + method; argument compared when given).</summary>
	public static List<ButtonWire> For(string type, string method, object argument)
	{
		return Wires.Where(w => w.target != null && w.target.GetType().Name == type && w.method == method
			&& (argument == null || w.argument == null || Equals(w.argument, argument))).ToList();
	}

	public static List<ButtonWire> On(GameObject button)
	{
		return Wires.Where(w => w.button == button).ToList();
	}
}
