/*
 * Runs the same popup pipeline as PopupManager with its own CPopupWindowNew and its own queue:
 * AddTask sends single requests through taskqueue one at a time and special ones straight to the
 * window, and results are broadcast under each request's keyword. Here the one- and two-button
 * dialogs are marked single, so they wait their turn, while friend, share, level and hold-on
 * popups still go out at once. Broadcast registrations are keyed by the GameObject's name.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class PopupManagerForSave : MonoBehaviour
{
	private PopupManagerForSave ()
	{
	}

	private static PopupManagerForSave _instance = null;

	public static PopupManagerForSave GetInstance() {
		if (_instance == null) {
			_instance = new PopupManagerForSave ();
		} 

		return _instance;
	}

	/// <summary>
	/// Set from StartTask until CallBack; it blocks a second queued popup from opening.
	/// </summary>
	private bool executing;

	void Awake()
	{
		_instance = this;
	}

	public Queue<JsonData> taskqueue = new Queue<JsonData> ();

	public void AddTask(JsonData data )
	{
		if (data ["poptype"].ToString () == "single") {
			taskqueue.Enqueue (data);
			if (!executing) {
				StartTask ();
			}
		} else if (data ["poptype"].ToString () == "special") {
			PopUpPrepare ();
			// Special requests ignore executing and can overlap the queued one.
			cpw.PopupMessage (data, SpecialCallBack);
		}
	}

	public void StartTask ()
	{
		if (taskqueue.Count > 0 && !executing) {
			executing = true;
			DoTask ();
		}
	}

	public void DoTask ()
	{
		PopUpPrepare ();
		// The head stays in the queue until CallBack removes it.
		cpw.PopupMessage (taskqueue.Peek (), CallBack);
	}

	/// <summary>
	/// The queue advances only through this callback: broadcast first, then free the slot, drop the
	/// head and show the next.
	/// </summary>
	public void CallBack (JsonData data)
	{
	    Utils.print (LogLevel.DEBUG, "|keyword|-> {0},|data|-> {1}", data ["keyword"], data.ToJson ());
		BroadcastManager.GetInstance ().BroadCast (data ["keyword"].ToString (), data);

		executing = false;
		// The count check keeps a callback on an empty queue from throwing in Dequeue.
		if (taskqueue.Count > 0) {
			taskqueue.Dequeue ();  
		}
		StartTask ();
	}

	public void SpecialCallBack (JsonData data)
	{
		BroadcastManager.GetInstance ().BroadCast (data ["keyword"].ToString (), data);
		// Special results only broadcast; StartTask resumes the queue if anything is waiting and
		// nothing is showing.
		StartTask ();
	}

	void Start()
	{
		// this.name is both the registration owner and the key used in OnDestroy, so it must be
		// the same name at both times.
		BroadcastManager.GetInstance ().register (this.name,"LoginCallback",HideHodeOnPage);
		BroadcastManager.GetInstance ().register (this.name,"ShareCallback",HideHodeOnPage);
		BroadcastManager.GetInstance ().register (this.name,"APIErrorCallback",HideHodeOnPage);
	}

	void OnDestroy()
	{
		BroadcastManager.GetInstance ().unregister(this.name ,"LoginCallback");
		BroadcastManager.GetInstance ().unregister(this.name,"ShareCallback");
		BroadcastManager.GetInstance ().unregister(this.name,"APIErrorCallback");
	}

	public void PopupMessage (string keyword, string message )
	{
		JsonData data = new JsonData ();
		data ["keyword"] = keyword;
		data ["message"] = message;
		data ["type"] = "noreply";
		data ["poptype"] = "single";
		AddTask (data);
	}

	public void PopupMessage (string keyword, string message, long spacetime )
	{
		JsonData data = new JsonData ();
		data ["keyword"] = keyword;
		data ["message"] = message;
		data ["spacetime"] = spacetime;
		data ["type"] = "notification";
		data ["poptype"] = "single";
		AddTask (data);
	}

	public void PopupMessage (string keyword, string message , string positivestr)
	{
		JsonData data = new JsonData ();
		data ["keyword"] = keyword;
		data ["message"] = message;
		data ["positive"] = positivestr;
		data ["type"] = "single";
		// Marked single, so this dialog is queued and its answer arrives through CallBack.
		data ["poptype"] = "single";
		AddTask (data);
	}

	public void PopupMessage (string keyword, string message, string positivestr, string negativestr )
	{
		JsonData data = new JsonData ();
		data ["keyword"] = keyword;
		data ["message"] = message;
		data ["positive"] = positivestr;
		data ["negative"] = negativestr;
		data ["type"] = "choice";
		data ["poptype"] = "single";
		AddTask (data);
	}

	public void PopupMessage (string keyword, JsonData data, string positivestr, string negativestr )
	{
		JsonData message = new JsonData ();
		message ["keyword"] = keyword;
		// Copies only content, as the message, and ext from data.
		message ["message"] = data ["content"];
		message ["ext"] = data ["ext"];
		message ["positive"] = positivestr;
		message ["negative"] = negativestr;
		message ["type"] = "choice";
		message ["poptype"] = "single";
		AddTask (message);
	}

	public void PopupFriendMessage(string keyword, JsonData message, string positivestr, string negativestr )
	{
		JsonData data = new JsonData ();
		data ["keyword"] = keyword;
		data ["message"] = message;
		data ["positive"] = positivestr;
		data ["negative"] = negativestr;
		data ["type"] = "friend";
		data ["poptype"] = "special";
		AddTask (data);
	}

	public void PopupFriendMessage(string keyword, JsonData message, string positivestr )
	{
		PopupFriendMessage (keyword,message,positivestr,string.Empty);
	}
	public void PopupShareWindow (string keyword, string message, string state){
		JsonData data = new JsonData ();
		data ["keyword"] = keyword;
		data ["message"] = message;
		data ["sharestate"] = state;
		data ["type"] = "share";
		data ["poptype"] = "special";
		AddTask (data);
	}


	public void PopupLevelChange (string keyword, JsonData data)
	{
		JsonData message = new JsonData ();
		message ["keyword"] = keyword;
		message ["type"] = "level";
		message ["poptype"] = "special";
		message ["message"] = data;
		AddTask (message);
	}

	public void Hide ()
	{
		BroadcastManager.GetInstance ().BroadCast ("HidePopWin", new JsonData ());
	}

	#region Pop
	public GameObject popuppage;

	private CPopupWindowNew cpw;

	private void PopUpPrepare ()
	{
		// Reuses the first window found or created for all later popups.
		if (cpw != null) {
			return;
		}

		// A scene window is taken over by reparenting it under this object; otherwise popuppage is
		// instantiated as a child.
		if (FindObjectOfType<CPopupWindowNew> () != null) {
			cpw = FindObjectOfType<CPopupWindowNew> ();
			if (cpw.transform.parent != this.transform) {
				cpw.transform.SetParent (this.transform, false);
			}
		} else {
			GameObject go = Instantiate (popuppage);
			go.transform.SetParent (this.transform, false);
			cpw = go.GetComponent<CPopupWindowNew> ();
		}
	}
	#endregion
	public void PopupHodeOnPage(string  message){
		JsonData data = new JsonData ();
		data ["keyword"] = "HodeOn";
		data ["message"] = message;
		data ["type"] = "hodeon";
		data ["poptype"] = "special";
		AddTask (data);
	}

	/// <summary>
	/// Invoked by the three registered broadcasts; forwards their data so the hold-on page can
	/// close.
	/// </summary>
	public void HideHodeOnPage(JsonData data){
		BroadcastManager.GetInstance ().BroadCast ("HideHodeOnPage", data);
	}
	
}
