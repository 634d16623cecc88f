// The typed commands: one line in, its output out (through `Output`), then the errors the engine
// logged meanwhile. Program feeds it stdin; tests call Run with the same lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Commands
{
	/// <summary>
	/// Every command writes its results here; Program passes the console, and tests can pass any
	/// TextWriter.
	/// </summary>
	public TextWriter Output;
	/// <summary>
	/// Set by quit or exit. Program's read loop checks it before it reads the next line.
	/// </summary>
	public bool Quit;
	/// <summary>
	/// Index into Engine.Errors of the first error not yet printed; ReportErrors moves it forward.
	/// </summary>
	int errorsShown;

	public Commands(TextWriter output)
	{
		Output = output;
		// Starting at the current count means errors logged before this object existed are never
		// printed, only those that come later.
		errorsShown = Engine.Errors.Count;
	}

	public const string Help =
		"press <Component>.<Method> [arg]   call an inspector-wired handler, as its button would\n" +
		"click <object name>                send OnClick to that active object, as NGUI does for a tap on it\n" +
		"touch <x> <y> | release            put / move finger 0 on the screen (pixels) / lift it\n" +
		"wait <seconds>                     run frames for that much simulated time\n" +
		"rate <rated|remind|declined>       answer the open rate dialog\n" +
		"show                               scene, UI panels, labels, disabled buttons, prefs\n" +
		"quit";

	/// <summary>Runs one command line.</summary>
	public void Run(string line)
	{
		// A null line counts as empty. A line that is empty after trimming, or starts with #,
		// returns before ReportErrors and so prints nothing at all.
		line = (line ?? "").Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		// A null separator array splits on any whitespace and empty entries are dropped, so
		// parts[0] exists for every line that gets this far.
		string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string cmd = parts[0].ToLowerInvariant();
		// rest keeps the inner spacing of the remainder, so click can take an object name with
		// spaces, while touch, wait and rate read the separate words in parts.
		string rest = line.Substring(parts[0].Length).Trim();
		try
		{
			// Only the command word is lowercased, so PRESS and press are the same; the remainder
			// keeps its case because type, method and object names are matched exactly.
			switch (cmd)
			{
				case "press": Press(rest); break;
				case "click": Click(rest); break;
				case "touch": TouchAt(parts); break;
				case "release": Release(); break;
				case "wait": Wait(parts); break;
				case "rate": Rate(parts); break;
				case "show": Show(); break;
				case "help": Output.WriteLine(Help); break;
				case "quit": case "exit": Quit = true; break;
				default: Fail("unknown command '" + parts[0] + "' (try help)"); break;
			}
		}
		catch (Exception e)
		{
			// Any exception a command throws becomes one error line and the session goes on.
			Fail(e.Message);
		}
		// Runs after every command, failed or not, so engine errors raised by frames or handlers
		// appear right after the command that led to them.
		ReportErrors();
	}

	void Fail(string message) { Output.WriteLine("error: " + message); }

	/// <summary>Prints the errors the engine logged since the last command.</summary>
	public void ReportErrors()
	{
		// Each error prints once. With 3 errors logged and 1 already shown, errors 1 and 2 print
		// and the index ends at 3.
		for (; errorsShown < Engine.Errors.Count; errorsShown++)
			Output.WriteLine("ERROR: " + Engine.Errors[errorsShown]);
	}

	// ---- press / click ----

	void Press(string rest)
	{
		// For "press MainMenu.SetDifficultyButton 2", spec is "MainMenu.SetDifficultyButton" and
		// argText below becomes "2"; everything after the first word is one argument.
		string spec = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";
		string argText = rest.Length > spec.Length ? rest.Substring(spec.Length).Trim() : null;
		if (argText == "") argText = null;
		// The last dot splits the type from the method. A missing dot (-1) or a leading dot (0) is
		// refused, and a trailing dot leaves an empty method name that no method matches.
		int dot = spec.LastIndexOf('.');
		if (dot <= 0) { Fail("press needs <Component>.<Method>"); return; }
		string typeName = spec.Substring(0, dot), methodName = spec.Substring(dot + 1);

		// Only components on objects active in the hierarchy count. Among several instances an
		// enabled one comes first, and OrderBy keeps scene order between equals.
		MonoBehaviour target = Engine.Components<MonoBehaviour>()
			.Where(c => c.GetType().Name == typeName && c.gameObject.activeInHierarchy)
			.OrderBy(c => c.enabled ? 0 : 1).FirstOrDefault();
		if (target == null) { Fail("no active " + typeName + " in scene " + Engine.SceneName); return; }

		// Non-public methods count too, and only overloads with no parameter or one parameter are
		// candidates.
		MethodInfo[] methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(m => m.Name == methodName && m.GetParameters().Length <= 1).ToArray();
		if (methods.Length == 0) { Fail(typeName + " has no method " + methodName); return; }
		// Giving an argument selects the one-parameter overload; giving none selects the
		// parameterless one.
		MethodInfo method = argText == null
			? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
			: methods.FirstOrDefault(m => m.GetParameters().Length == 1);
		if (method == null)
		{
			// With no argument and no parameterless overload, every candidate has exactly one
			// parameter, so methods[0] has a parameter type to name.
			if (argText == null) Fail(typeName + "." + methodName + " needs an argument (" + methods[0].GetParameters()[0].ParameterType.Name + ")");
			else Fail(typeName + "." + methodName + " takes no argument");
			return;
		}
		object arg = null;
		if (argText != null)
		{
			Type pt = method.GetParameters()[0].ParameterType;
			// TryParse sets which parameter types a command line can supply; any other type stops
			// here.
			if (!TryParse(argText, pt, out arg)) { Fail("cannot read '" + argText + "' as " + pt.Name); return; }
		}

		// When buttons are wired to this handler, the press goes through them and happens only if
		// at least one of them is shown and enabled. A handler that no button is wired to is
		// called directly.
		List<ButtonWire> wires = Buttons.For(typeName, methodName, arg);
		if (wires.Count > 0)
		{
			List<string> blocked = wires.Select(w => w.Blocked()).ToList();
			if (blocked.All(b => b != null))
			{
				// When every wire is blocked, the first wire's reason is printed and the handler
				// is not called.
				Output.WriteLine("nothing happens: " + blocked[0]);
				return;
			}
			// The first open wire decides which instance runs the handler, so a press reaches the
			// object its button would, not just the first active instance found above.
			ButtonWire open = wires[blocked.FindIndex(b => b == null)];
			if (open.target != null && open.target.GetType().Name == typeName) target = open.target;
		}
		Invoke(target, method, arg);
	}

	void Invoke(MonoBehaviour target, MethodInfo method, object arg)
	{
		try
		{
			// Calling a handler that returns IEnumerator only builds the enumerator, so that
			// enumerator is handed to StartCoroutine on the target.
			object result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
			if (result is System.Collections.IEnumerator) target.StartCoroutine((System.Collections.IEnumerator)result);
		}
		catch (TargetInvocationException e)
		{
			// An exception thrown inside the handler arrives wrapped. Its inner exception is
			// logged as an engine error with its stack, so ReportErrors prints it and the command
			// itself does not fail.
			Exception inner = e.InnerException ?? e;
			Engine.Error(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
		}
	}

	static string TargetName(GameObject target)
	{
		// Names the object by its first script's type and falls back to the object's name; show
		// uses this for targets of self-sending buttons.
		MonoBehaviour mb = target.GetComponents<MonoBehaviour>().FirstOrDefault();
		return mb != null ? mb.GetType().Name : target.name;
	}

	static bool TryParse(string text, Type type, out object value)
	{
		value = null;
		// The invariant culture makes "1.5" read the same under any machine locale.
		CultureInfo ci = CultureInfo.InvariantCulture;
		if (type == typeof(string)) { value = text; return true; }
		if (type == typeof(int)) { int i; if (!int.TryParse(text, NumberStyles.Integer, ci, out i)) return false; value = i; return true; }
		if (type == typeof(float)) { float f; if (!float.TryParse(text, NumberStyles.Float, ci, out f)) return false; value = f; return true; }
		// bool.TryParse accepts true and false in any letter case.
		if (type == typeof(bool)) { bool b; if (!bool.TryParse(text, out b)) return false; value = b; return true; }
		if (type == typeof(Vector2))
		{
			// A Vector2 is written "x,y"; for example "1.5, -2" gives (1.5, -2), since each part
			// is trimmed before parsing.
			string[] xy = text.Split(',');
			float x, y;
			if (xy.Length != 2 || !float.TryParse(xy[0].Trim(), NumberStyles.Float, ci, out x) || !float.TryParse(xy[1].Trim(), NumberStyles.Float, ci, out y)) return false;
			value = new Vector2(x, y);
			return true;
		}
		if (type.IsEnum)
		{
			// Enum names are matched ignoring case.
			try { value = Enum.Parse(type, text, true); return true; }
			catch (ArgumentException) { return false; }
		}
		// Parameter types not listed above cannot be given on the command line.
		return false;
	}

	void Click(string name)
	{
		if (name.Length == 0) { Fail("click needs an object name"); return; }
		// The first active object with exactly this name is used, and inactive objects with the
		// same name are skipped.
		GameObject go = Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		if (go == null) { Fail("no active object named '" + name + "'"); return; }
		UIButton b = go.GetComponent<UIButton>();
		// Only a UIButton that is present and disabled blocks the click; an object without one
		// still takes it.
		if (b != null && !b.isEnabled) { Output.WriteLine("nothing happens: button '" + name + "' is disabled"); return; }
		List<ButtonWire> wires = Buttons.On(go);
		bool handled = wires.Count > 0;
		// Each wire recorded on this object is called. Its method is picked by parameter count,
		// one when the wire holds an argument and none otherwise, and a wire whose method is not
		// found is skipped without a message.
		foreach (ButtonWire w in wires)
		{
			MethodInfo m = w.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == w.method && x.GetParameters().Length == (w.argument == null ? 0 : 1));
			if (m != null) Invoke(w.target, m, w.argument);
		}
		// NGUI's OnClick message to every script on the tapped object
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			if (mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				handled = true;
		// OnClick is sent when a wire ran or when a script here has a parameterless OnClick.
		// DontRequireReceiver lets the message go out even when only wires handled the click.
		if (handled) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		else Output.WriteLine("nothing happens: '" + name + "' has no click handler");
	}

	// ---- touch / wait ----

	void TouchAt(string[] parts)
	{
		float x, y;
		// Coordinates are screen pixels, read with the invariant culture.
		if (parts.Length < 3 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			|| !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			Fail("touch needs <x> <y>");
			return;
		}
		Vector2 pos = new Vector2(x, y);
		// Only finger 0 is simulated.
		int i = Engine.Touches.FindIndex(t => t.fingerId == 0);
		// If no finger is down, or the finger was already lifted, the old touch is replaced by a
		// new one in phase Began.
		if (i < 0 || Engine.Touches[i].phase == TouchPhase.Ended)
		{
			if (i >= 0) Engine.Touches.RemoveAt(i);
			Engine.Touches.Add(new Touch { fingerId = 0, position = pos, phase = TouchPhase.Began });
			return;
		}
		Touch t0 = Engine.Touches[i];
		// A touch still in Began keeps that phase when it moves before any frame has run, so the
		// game still sees it begin. Otherwise an unchanged position gives Stationary and a new
		// position gives Moved.
		if (t0.phase != TouchPhase.Began)
			t0.phase = t0.position.x == pos.x && t0.position.y == pos.y ? TouchPhase.Stationary : TouchPhase.Moved;
		t0.position = pos;
		// Touch is a struct, so the changed copy must be stored back into the list before the game
		// sees it.
		Engine.Touches[i] = t0;
	}

	void Release()
	{
		int i = Engine.Touches.FindIndex(t => t.fingerId == 0);
		// Release with no finger down is only reported, not treated as an error.
		if (i < 0) { Output.WriteLine("no finger on the screen"); return; }
		Touch t0 = Engine.Touches[i];
		t0.phase = TouchPhase.Ended;
		// The touch stays in the list in phase Ended until the next touch command replaces it.
		Engine.Touches[i] = t0;
	}

	void Wait(string[] parts)
	{
		float s;
		// A negative or unreadable time is refused; 0 is accepted and runs no frame.
		if (parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s) || s < 0)
		{
			Fail("wait needs <seconds>");
			return;
		}
		Frames(s);
	}

	/// <summary>Runs frames for that much simulated time; a finger that began or moved is stationary after a frame.</summary>
	public static void Frames(float seconds)
	{
		// The frame count is the time divided by the fixed step, rounded. Math.Round sends halves
		// to the even number, so a quotient of 2.5 gives 2 frames and 3.5 gives 4.
		int n = (int)Math.Round(seconds / Engine.Step);
		for (int k = 0; k < n; k++)
		{
			Engine.Frame();
			for (int i = 0; i < Engine.Touches.Count; i++)
			{
				Touch t = Engine.Touches[i];
				// After each frame, a Began or Moved touch turns Stationary, so the game sees each
				// of those phases for exactly one frame.
				if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved)
				{
					t.phase = TouchPhase.Stationary;
					Engine.Touches[i] = t;
				}
			}
		}
	}

	// ---- rate ----

	void Rate(string[] parts)
	{
		MNDialogResult r;
		// Only the first word after rate counts, lowercased; "rate" and "decline" are accepted as
		// short forms.
		string a = parts.Length > 1 ? parts[1].ToLowerInvariant() : "";
		if (a == "rated" || a == "rate") r = MNDialogResult.RATED;
		else if (a == "remind") r = MNDialogResult.REMIND;
		else if (a == "declined" || a == "decline") r = MNDialogResult.DECLINED;
		else { Fail("rate needs rated, remind or declined"); return; }
		// Answer returns false when no dialog is open to answer.
		if (!MobileNativeRateUs.Answer(r)) Output.WriteLine("no rate dialog is open");
	}

	// ---- show ----

	void Show()
	{
		Output.WriteLine("scene: " + Engine.SceneName);
		// The UI root is matched by name among top-level objects only.
		GameObject root = Engine.Objects.FirstOrDefault(o => o.name == Scenes.UIRootName && o.transform.parent == null);
		List<string> panels = new List<string>();
		if (root != null)
			foreach (Transform t in root.transform)
				if (t.gameObject.activeInHierarchy) panels.Add(t.name);
		Output.WriteLine("panels: " + string.Join(", ", panels));
		Output.WriteLine("labels:");
		// Only labels on active objects whose component is enabled are listed.
		List<UILabel> labels = Engine.Components<UILabel>().Where(l => l.gameObject.activeInHierarchy && l.enabled).ToList();
		foreach (UILabel l in labels)
		{
			// a name that several shown labels share gets its parent's name in front
			string name = labels.Count(o => o.name == l.name) > 1 && l.transform.parent != null ? l.transform.parent.name + "/" + l.name : l.name;
			// Line breaks in a label's text are printed as \n, which keeps one output line per
			// label.
			Output.WriteLine("  " + name + ": " + (l.text ?? "").Replace("\n", "\\n"));
		}
		// These are shown but disabled, so a press or click through them does nothing.
		List<string> disabled = Engine.Components<UIButton>()
			.Where(b => b.gameObject.activeInHierarchy && !b.isEnabled).Select(b => b.name).ToList();
		Output.WriteLine("disabled buttons: " + string.Join(", ", disabled));
		List<string> shown = Buttons.Wires.Where(w => w.button != null && w.button.activeInHierarchy && w.target != null)
			.Select(w => w.button.name + " -> " + w.target.GetType().Name + "." + w.method + (w.argument == null ? "" : " " + w.argument)).ToList();
		// ButtonParameterMessage and UpgradeButton keep their target and parameter themselves
		// instead of in Buttons.Wires, so they are listed from their components.
		foreach (ButtonParameterMessage m in Engine.Components<ButtonParameterMessage>())
			if (m.gameObject.activeInHierarchy && m.target != null)
				shown.Add(m.name + " -> " + TargetName(m.target) + "." + m.functionName + " " + m.parameter);
		foreach (UpgradeButton u in Engine.Components<UpgradeButton>())
			if (u.gameObject.activeInHierarchy && u.target != null)
				shown.Add(u.gameObject.name + " -> " + TargetName(u.target) + "." + u.functionName + " " + u.parameter.x + "," + u.parameter.y);
		Output.WriteLine("buttons: " + string.Join(", ", shown));
		if (MobileNativeRateUs.Open != null) Output.WriteLine("rate dialog open: " + MobileNativeRateUs.Open.title);
		Output.WriteLine("prefs:");
		// Lists every stored pref with its current value.
		foreach (KeyValuePair<string, object> p in PlayerPrefs.All)
			Output.WriteLine("  " + p.Key + " = " + p.Value);
	}
}
