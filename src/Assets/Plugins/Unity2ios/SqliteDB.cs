/*
 * Opens the app's SQLite database once at startup. SqliteWrapper keeps a single static connection
 * that each call to open replaces. SqliteDB builds the platform-specific path, copies a default
 * database out of StreamingAssets on first run, opens it, and exposes the path through the static
 * getDBPath.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Microsoft.Data.Sqlite;

public static class SqliteWrapper
{
	static SqliteConnection connection;

	public static void open (string uri)
	{
		connection = new SqliteConnection ("Data Source=" + uri);
		connection.Open ();
		//读一次文件头: 不是数据库的文件在这里抛出
		using (SqliteCommand command = new SqliteCommand ("PRAGMA schema_version", connection)) {
			command.ExecuteScalar ();
		}
	}
}

public class SqliteDB : MonoBehaviour
{
	private static string dbPath = string.Empty;

	public string dbName = string.Empty;
	public string dbPathMobile = string.Empty;
	public string dbPathStandalone = string.Empty;
	public string dbPathEnditorOnly = string.Empty;
	public bool isDBCompressed = false;

	void Awake ()
	{	
	}
	
	IEnumerator Start ()
	{
		yield return StartCoroutine (this.init ());
		Utils.print (LogLevel.DEBUG, "SqliteDB: {0}s", Time.time);
	}

	IEnumerator init ()
	{

		switch (Global.SystemType) {
		case Global.SysType.OS_ANDROID:
		case Global.SysType.OS_IOS:
			// Mobile builds use persistentDataPath and desktop builds use dataPath; editor mode
			// then overrides both. Any other SystemType leaves dbPath at its previous value.
			dbPath = string.Format ("{0}/{1}", Application.persistentDataPath, dbName);
			break;
		case Global.SysType.OS_MACOSX:
		case Global.SysType.OS_LINUX:
		case Global.SysType.OS_WINDOWS:
			dbPath = string.Format ("{0}/{1}", Application.dataPath, dbName);
			break;
		}

		if (Global.EditorMode) {
			dbPath = string.Format ("{0}/{1}/{2}", Application.dataPath, dbPathEnditorOnly, dbName);
		}

		Utils.print (LogLevel.DEBUG, dbPath);

		// The copy happens only when no file exists yet, so an existing database and its data are
		// kept.
		if (!Utils.isFileExisting (dbPath)) {
			string defaultDBFilePath = Path.Combine (Application.streamingAssetsPath, dbName);
			byte[] data;
			Utils.readStreamingAssets (defaultDBFilePath, out data);
			Utils.writeFile (dbPath, data);
		}

		// A failed open is only logged, so getDBPath still returns the path.
		try {
			SqliteWrapper.open (dbPath);
		} catch {
			Utils.print (LogLevel.EXCEPTION, "failed to open db");
		}

		yield return new WaitForSeconds (1);
	}
	
	public static string getDBPath ()
	{
		return dbPath;
	}
}
