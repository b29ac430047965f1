// The project's missing pop-up window base (gaps.md §1.3): CPopupWindowNew shows its subclasses, PopupManager watches key/used.
using UnityEngine;

using LitJson;

public delegate void PopCallback(JsonData data);

public abstract class PopWindow : MonoBehaviour
{
	public string key = "";
	public bool used;

	private PopCallback popcallback;

	public void SetPopCallback(PopCallback callback)
	{
		popcallback = callback;
	}

	public void onPop(JsonData data)
	{
		popcallback (data);
	}

	public abstract void SetShow(JsonData data, PopCallback callback);

	public abstract void SetHide(int index);

	public virtual void SetHide()
	{
		SetHide (0);
	}

	public virtual void Choose(int index)
	{
		base.StopAllCoroutines ();
		SetHide (index);
	}
}
