// Stand-in for "Mobile Native Pop Up" (native rate-us and message dialogs): a dialog prints its
// title and message through Engine.Out; the open rate dialog waits for the host (typed command)
// or a test to answer it with MobileNativeRateUs.Answer. It never answers by itself.
using System;
using UnityEngine;

public class MNFeaturePreview : MonoBehaviour
{
}

public enum MNDialogResult { RATED, REMIND, DECLINED }

public class MobileNativeRateUs
{
	// The rate dialog on screen, waiting for an answer; null when none is open.
	public static MobileNativeRateUs Open;

	public string title;
	public string message;
	public string androidAppUrl;
	public Action<MNDialogResult> OnComplete = delegate { };

	public MobileNativeRateUs (string title, string message)
	{
		this.title = title;
		this.message = message;
	}

	public void SetAndroidAppUrl (string url)
	{
		androidAppUrl = url;
	}

	// Shows the dialog.
	public void Start ()
	{
		Engine.Out.WriteLine ("[Rate dialog] " + title + " - " + message + " (rate / remind / declined)");
		Open = this;
	}

	// The player's answer to the open dialog; false when no rate dialog is open.
	public static bool Answer (MNDialogResult result)
	{
		MobileNativeRateUs dialog = Open;
		if (dialog == null) return false;
		Open = null;
		dialog.OnComplete (result);
		return true;
	}
}

public class MobileNativeMessage
{
	public MobileNativeMessage (string title, string message)
	{
		Engine.Out.WriteLine ("[Message] " + title + " - " + message);
	}
}
