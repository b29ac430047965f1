/*
 * Loads images as Sprites, either straight from the network or through an on-disk cache under
 * persistentDataPath/imagecache. requireImage picks the route: cached files are named img_ plus a
 * short MD5 of the URL, and their download times live as JSON in PlayerPrefs under expiredata to
 * decide when to refetch. Downloads are written to disk and read back through the local loader, so
 * both cached routes end in CreateSprite. Other helpers report and clear the cache's files.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System;
using LitJson;

public class ResourceLoad : MonoBehaviour
{	
	private static  ResourceLoad _instance;

	/// <summary>
	/// Map from cache file key to the time of its last download request, reloaded from PlayerPrefs
	/// on each cached request.
	/// </summary>
	private JsonData expireData = new JsonData();

	void Awake ()
	{
		DontDestroyOnLoad (this);
	}

	public static ResourceLoad GetInstance ()
	{
		// Found lazily in the scene; if none is present the error is logged and null is returned.
		if (!_instance) {
			_instance = (ResourceLoad)FindObjectOfType (typeof(ResourceLoad));
		
			if (!_instance) {
				Utils.print (LogLevel.ERROR, "There needs to be one active ResourceLoad script on a GameObject in your scene.");
			}
		}
	
		return _instance;
	}

	public void requireImage (string url, bool cache,ImageOKEvent callback)
	{
		Utils.print (LogLevel.DEBUG, "File URL:---> {0}", url);
		long expireSeconds;
		// URLs with this prefix never expire (-1); everything else expires after 259200 seconds,
		// which is three days.
		if (url.StartsWith ("http://wx.qlogo.cn")) {
			expireSeconds = -1;
		} else {
			expireSeconds = 259200;
		}

		if (cache) {
			
			string imageName = MD5Create (url);
			string filePath = Path.Combine (Application.persistentDataPath + "/imagecache/", "img_" + imageName);
			string expireStr = PlayerPrefs.GetString ("expiredata");
			if (!string.IsNullOrEmpty (expireStr)) {
				expireData = JsonMapper.ToObject (expireStr);
			}

			if (File.Exists (filePath)) {
				
				if (expireSeconds != -1) {
					if (expireData.Keys.Contains (imageName)) {
						long nowtime = Global.ComTime ();
						// Stamps and ComTime are compared in milliseconds: with the default limit,
						// a file stamped 259,200,001 ms ago is fetched again, while one
						// 259,200,000 ms old is loaded from disk.
						if (nowtime - (long)expireData [imageName] > expireSeconds*1000) {					
							Utils.print (LogLevel.DEBUG, "File expired, need to downlond again");
							DownloadFromNetwork (url, callback);
							// The stamp is taken when the download starts, not when it finishes.
							expireData [imageName] = Global.ComTime ();
						} else{
							Utils.print (LogLevel.DEBUG, "File doesn't expired and exist at {0}", filePath);
							LoadFromLocal (filePath, callback, imageName);
						}
					} else {
						Utils.print (LogLevel.DEBUG, "Key {0} not exist", imageName);
						DownloadFromNetwork (url, callback);
						expireData [imageName] = Global.ComTime ();
					}
				} else {//expireSeconds==-1 永不过期则本地文件存在直接加载
					Utils.print (LogLevel.DEBUG, "File exist at {0}", filePath);
					LoadFromLocal (filePath, callback, imageName);
				}

			} else {
				Utils.print (LogLevel.DEBUG, "File doesn't exist, create it at---> {0}", filePath);
				expireData [imageName] = Global.ComTime ();
				DownloadFromNetwork (url, callback);
			}
			PlayerPrefs.SetString ("expiredata",expireData.ToJson ());
		} else {
			Utils.print (LogLevel.DEBUG, "Load From Network directly");
			LoadFromNetwork (url, callback);
		}
	}

	public delegate void ImageOKEvent (Sprite s);

	public delegate void ClearFinish();

	public void clearCache(ClearFinish callback)
	{
		DirectoryInfo directory = new DirectoryInfo (Application.persistentDataPath + "/imagecache/");
		deleteCachedImages (directory,callback);
	}

	public void deleteFiles(DirectoryInfo dir)
	{
		deleteFilesInDirectory (dir);
	}

	public string getCacheFileSize()
	{
		DirectoryInfo directory = new DirectoryInfo (Application.persistentDataPath + "/imagecache/");
		long size = 0;
		if (directory == null || !directory.Exists) {
			Utils.print (LogLevel.DEBUG, "Directory Doesn't Exist");
			return "0.0M";
		}
		FileInfo[] files = directory.GetFiles ();
		if (files != null) {
			for (int i = 0; i < files.Length; i++) {
				if (files [i] != null && files [i].Name.StartsWith ("img_")) {
					size += files [i].Length;
				}
			}
		}
		// Bytes times 0.000001 gives decimal megabytes: 1,500,000 bytes of img_ files shows as
		// 1.5M.
		return string.Format ("{0:F1}M", size * 0.000001f);
	}


	private void deleteCachedImages(DirectoryInfo dirs,ClearFinish callback)
	{

		// The callback runs even when there is no cache directory, so callers still get the finish
		// signal.
		if (dirs == null || !dirs.Exists) {
			Utils.print (LogLevel.DEBUG, "Directory Doesn't Exist");
			callback ();
			return;
		}
		FileInfo[] fileInfos = dirs.GetFiles ();	
		if (fileInfos != null) {
			for (int i = 0; i < fileInfos.Length; i++) {
				// Only top-level img_ files are removed; subfolders and other files stay.
				if (fileInfos [i] != null  && fileInfos [i].Name.StartsWith ("img_")) {	
					fileInfos [i].Delete ();	
					fileInfos [i] = null;
				}
			}
			fileInfos = null;
		}

		callback ();

	}

	/// <summary>
	/// Recurses into subdirectories first, then deletes every file at each level; the directories
	/// themselves are kept.
	/// </summary>
	private void deleteFilesInDirectory (DirectoryInfo dirs)
	{
		if (dirs == null || !dirs.Exists) {
			Utils.print (LogLevel.DEBUG, "Directory Doesn't Exist");
			return;
		}
		DirectoryInfo[] dirInfos = dirs.GetDirectories ();
		if (dirInfos != null) {
			for (int i = 0; i < dirInfos.Length; i++) {
				if (dirInfos [i] != null)
					deleteFilesInDirectory (dirInfos [i]);
			}
			dirInfos = null;
		}
		FileInfo[] fileInfos = dirs.GetFiles ();	
		if (fileInfos != null) {
			for (int i = 0; i < fileInfos.Length; i++) {
				if (fileInfos [i] != null) {
					Utils.print (LogLevel.DEBUG, "Delete File: {0}\n", fileInfos [i].FullName);
					fileInfos [i].Delete ();	
					fileInfos [i] = null;
				}
			}
			fileInfos = null;
		}
	}

	private string MD5Create (string str)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();

		// Takes 8 of the 16 hash bytes, starting at index 4, as dash-separated hex; removing
		// dashes and lowercasing leaves a 16-character key. Encoding.Default depends on the
		// platform.
		string result = BitConverter.ToString (md5.ComputeHash (System.Text.Encoding.Default.GetBytes (str)), 4, 8);
		result = result.Replace ("-", string.Empty);
		return result.ToLower ();
	}

	private void DownloadFromNetwork (string url, ImageOKEvent callback)
	{
		StartCoroutine (downloadFromNetwork (url, callback));
	}

	private void LoadFromNetwork (string url, ImageOKEvent callback)
	{
		StartCoroutine (loadFromNetwork (url, callback));
	}

	private void LoadFromLocal (string filePath, ImageOKEvent callback, string imagename)
	{
		StartCoroutine (loadFromLocal (filePath, callback, imagename));
	}

	IEnumerator downloadFromNetwork (string url, ImageOKEvent callback)
	{
		
		WWW www = new WWW (url);
		//make a directory used to cache
		DirectoryInfo dir = new DirectoryInfo (Application.persistentDataPath + "/imagecache/");
		if (!dir.Exists) {
			dir.Create ();
		}
		//cache the image
		string imageName = MD5Create (url);
		string filePath = Path.Combine (Application.persistentDataPath + "/imagecache/", "img_" + imageName);
		yield return www;

		if (www.error == null) {	
			FileStream fs = File.Create (filePath);
			fs.Write (www.bytes, 0, www.bytes.Length);
			fs.Close ();
		} else {
			Utils.print (LogLevel.DEBUG, www.error);
		}
		// Runs even after a failed download: an older file at this path is then loaded instead,
		// and if none exists the local read logs an error and the callback is not called.
		LoadFromLocal (filePath, callback, imageName);
	}

	IEnumerator loadFromNetwork (string url, ImageOKEvent callback)
	{
		WWW  www = new WWW (url);

		yield return www;

		if (www.error == null) {
			Texture2D texture = www.texture;
			// A successful request with no texture falls back to the Texture/3 sprite; on a
			// request error the callback is not called.
			if(texture != null){
				Sprite sp = Sprite.Create (texture,new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f), 100);
				sp.name = "thunmbnial";
				if (callback != null) {
					callback (sp);
				}
			}
			else{
				Sprite sp = Global.LoadSprite("Texture/3");
				sp.name = "thunmbnial";
				if (callback != null) {
					callback (sp);
				}
			}
		} 
		else {
			Utils.print (LogLevel.DEBUG, www.error);
		}
	}

	IEnumerator loadFromLocal (string filepath, ImageOKEvent callback, string imagename)
	{
		WWW data = new WWW ("file://" + filepath);
		yield return data;
		CreateSprite (data, callback,imagename);
	}


	private void CreateSprite (WWW data, ImageOKEvent callback, string imagename)
	{

		try {
			if (data.error == null) {
				Texture2D texture = data.texture;
				// Pivot at the centre and 100 pixels per unit; the sprite is named after its cache
				// key.
				Sprite sp = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f), 100);
				sp.name = imagename;
				if (callback != null) {
					callback (sp);
				}
			} else {
				
				Utils.print (LogLevel.DEBUG, data.error);
			}
		} catch (Exception e) {
			
			Utils.warning ("method unregisted" + e.ToString ());
		}
	}


	
}
