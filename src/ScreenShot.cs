/*
 * Captures a screen rectangle to a PNG file and hands the texture to a caller's callback, through
 * a single instance stored in Awake and fetched with GetInstance. Both ShotSharePicture overloads
 * store the callback and then start DoScreenShot, which waits for the frame to finish, reads the
 * pixels, writes the file and calls back. Only one callback is held, so a second shot started
 * before the first finishes makes both report to the later callback.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
/// <summary>
/// 微信分享图片截屏管理者
/// </summary>
public class ScreenShot : MonoBehaviour
{
    private static ScreenShot _instance=null;
    public static ScreenShot GetInstance()
    {
        return _instance;
    }
    private void Awake()
    {
        _instance = this;
    }
    
    public void SetCallback(PictureShot callback)
    {
        onpictureshot = callback;
    }

    private void shotcallback(Texture2D tex)
    {
        if (onpictureshot!=null)
        {
            onpictureshot(tex);
        }
    }

    public PictureShot onpictureshot;
    public delegate void PictureShot(Texture2D tex);


    public void ShotSharePicture(Rect rect, PictureShot callback)
    {
        SetCallback(callback);
        StartCoroutine(DoScreenShot(rect, false));
    }

    public void ShotSharePicture(Rect rect, PictureShot callback, bool replace)
    {
        SetCallback(callback);
        StartCoroutine(DoScreenShot(rect,replace));
    }

    private IEnumerator DoScreenShot(Rect rect, bool replace)
    {
        // ReadPixels has to run after rendering finishes, so the capture waits for the end of the
        // frame.
        yield return new WaitForEndOfFrame();
        // The rect's size is truncated to whole pixels, and the pixels are copied to the texture's
        // origin.
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();

        string filePath = string.Empty;
        // With replace, each shot overwrites the fixed sharepicture.png. Otherwise the name is a
        // fixed prefix plus the local time in sortable "s" format, with colons turned into dashes
        // because some file systems reject them.
        if (replace)
        {
            filePath = Application.persistentDataPath + "/sharepicture.png";
        }
        else
        {
            filePath = Application.persistentDataPath + @"/截屏" + System.DateTime.Now.ToString("s").Replace(':', '-');
        }
        File.WriteAllBytes(filePath, bytes);
        
        shotcallback(tex);
    }
    
}
