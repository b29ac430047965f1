/*
 * Plays background music and UI or game sound effects through the single required AudioSource, as
 * a singleton. Background music uses the source's looping clip, while effects use PlayOneShot on
 * the same source. Effects are gated by the sound flag and vibration by the vibration flag; these
 * flags, together with music, are loaded by RefreshSetting.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

	private static SoundManager _instance = null;

	private AudioSource audiosrc;
	public AudioClip BGMusic, ClickEffect, SelectEffect, TicksEffect, PopEffect, ClickRight, ClickWrong;
	/// <summary>
	/// All three flags are true until RefreshSetting loads saved values.
	/// </summary>
	private bool music = true;
	private bool sound = true;
	private bool vibration = true;

	public static SoundManager GetInstance()
	{
		return _instance;
	}
	
	void Awake()
	{
		_instance = this;
		audiosrc = this.GetComponent<AudioSource>();
	}

	public void BgMusicPlay()
	{
		// When the source is already playing, the call does nothing, so a repeated RefreshSetting
		// does not restart the track.
		if(!audiosrc.isPlaying)
		{
			audiosrc.clip = BGMusic;
			audiosrc.loop = true;
			audiosrc.Play();
		}
	}

	public void BgMusicStop()
	{
		audiosrc.Stop();
	}

	public void Vibration()
	{
		if(vibration)
		{
			Handheld.Vibrate();
		}
	}

	public void Click()
	{
		ClickSoundsPlay();
	}

	/// <summary>
	/// The event-data and string overloads only match different caller signatures; their argument
	/// is ignored.
	/// </summary>
	public void Click(BaseEventData e)
	{
		ClickSoundsPlay();
	}

	public void Click(string name)
	{
		ClickSoundsPlay();
	}
	
	void ClickSoundsPlay()
	{
		if(ClickEffect != null && sound)
		{
			audiosrc.PlayOneShot(ClickEffect, 1f);
		}
	}

	public void Select()
	{
		SelectSoundsPlay();
	}

	void SelectSoundsPlay()
	{
		if(SelectEffect != null && sound)
		{
			audiosrc.PlayOneShot(SelectEffect, 1f);
		}
	}

	public void Ticks()
	{
		TicksSoundPlay();
	}

	void TicksSoundPlay()
	{
		if(TicksEffect != null && sound)
		{
			audiosrc.PlayOneShot(TicksEffect, 1f);
		}
	}

	/// <summary>
	/// The value parameter is ignored.
	/// </summary>
	public void DelayDropSoundPlay(float value)
	{
		if(PopEffect != null && sound)
		{
			audiosrc.PlayOneShot(PopEffect, 1f);
		}
	}

	public void GameClickR()
	{
		ClickRightPlay();
	}

	public void GameClickR(BaseEventData e)
	{
		ClickRightPlay();
	}

	void ClickRightPlay()
	{
		if(ClickRight != null && sound)
		{
			audiosrc.PlayOneShot(ClickRight, 1f);
		}
	}

	public void GameClickW()
	{
		ClickWrongPlay();
	}

	public void GameClickW(BaseEventData e)
	{
		ClickWrongPlay();
	}

	void ClickWrongPlay()
	{
		if(ClickWrong != null && sound)
		{
			audiosrc.PlayOneShot(ClickWrong, 1f);
		}
	}

	public void RefreshSetting()
	{
		string data = string.Empty;
		data = PlayerPrefs.GetString("AutoSavedData");
		LitJson.JsonData json = LitJson.JsonMapper.ToObject(data);
		// AutoSavedData is used only when it has all three keys; otherwise all three flags come
		// from SettingData.
		if(!json.Keys.Contains("vibration") || !json.Keys.Contains("sound") || !json.Keys.Contains("music"))
		{
			data = PlayerPrefs.GetString("SettingData");
			json = LitJson.JsonMapper.ToObject(data);
		}

		// A key missing from the chosen data leaves its flag on.
		vibration = Utils.getKeyValue<bool>(json, "vibration", true);
		sound = Utils.getKeyValue<bool>(json, "sound", true);
		music = Utils.getKeyValue<bool>(json, "music", true);

		if(music)
		{
			BgMusicPlay();
		}
		else
		{
			BgMusicStop();
		}
	}
}
