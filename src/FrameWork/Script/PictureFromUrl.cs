/*
 * Puts a sprite into this object's Image, loading addresses starting with "http" in any letter
 * case through ResourceLoad and other names through Global.LoadSprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PictureFromUrl : MonoBehaviour
{
	void applypicture(Sprite s)
	{
		// The sprite is dropped if the object is inactive or has no Image component.
		if (gameObject!=null && gameObject.activeSelf && GetComponent<Image>() != null)
		{
			GetComponent<Image>().sprite=s;
		}
	}
	public void SetPicture(string url)
	{
		if (url.ToLower().StartsWith("http"))
		{
			ResourceLoad.GetInstance().requireImage(url,true,applypicture);
		} else {
			applypicture(Global.LoadSprite(url));
		}

	}

}
