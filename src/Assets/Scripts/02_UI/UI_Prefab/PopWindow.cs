// Pop-up window base: CPopupWindowNew shows its subclasses, PopupManager watches key/used.
using UnityEngine;
using System.Collections;

using LitJson;

public delegate void PopCallback(JsonData data);

public abstract class PopWindow : MonoBehaviour
{
	public string key = "";
	public bool used;

	public GameObject Container;

	protected JsonData popdata;

	private PopCallback popcallback;

	// every window's SetShow hands on its callback: from then until it closes, "HidePopWin" (PopupManager.Hide) closes it with result 0
	public void SetPopCallback(PopCallback callback)
	{
		popcallback = callback;
		BroadcastManager.GetInstance ().register ("PopWindow" + GetHashCode (), "HidePopWin", data => Choose (0));
	}

	public void onPop(JsonData data)
	{
		// Unregister before the callback, so a window shown again from inside it keeps its new
		// registration under the same key.
		BroadcastManager.GetInstance ().unregister ("PopWindow" + GetHashCode (), "HidePopWin");
		popcallback (data);
	}

	public abstract void SetShow(JsonData data, PopCallback callback);

	// what every window's SetShow does first: keep the data and the callback, open the window
	protected void Show(JsonData data, PopCallback callback)
	{
		key = data ["keyword"].ToString ();
		popdata = data;
		Container.SetActive (true);
		used = true;
		SetPopCallback (callback);
	}

	public virtual void SetHide(int index)
	{
		// AutoClose, Choose and HidePopWin can all reach here, and used makes only the first one
		// count.
		if (used) {
			Container.SetActive (false);
			used = false;

			popdata ["result"] = index;
			JsonData data = popdata;

			key = string.Empty;
			popdata = new JsonData ();
			onPop (data);
		}
	}

	protected IEnumerator AutoClose(float t)
	{
		yield return new WaitForSeconds (t);
		SetHide (0);
	}

	public virtual void SetHide()
	{
		SetHide (0);
	}

	public virtual void Choose(int index)
	{
		// Stops a pending AutoClose so it cannot close this window after it is shown again.
		base.StopAllCoroutines ();
		SetHide (index);
	}
}
