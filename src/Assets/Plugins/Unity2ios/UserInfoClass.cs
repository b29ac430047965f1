/*
 * Holds one user's profile, ability scores and settings as plain fields. Three methods each fill a
 * separate subset of the fields from a server JSON payload; any field a method does not touch
 * keeps its previous value.
 */
using UnityEngine;
using LitJson;
using System;

public class UserInfoClass {
	public string guid = string.Empty, username = string.Empty, accesstoken = string.Empty, mobile = string.Empty, password = string.Empty, ensureword = string.Empty, newpassword = string.Empty, nickname = string.Empty, headimguri = string.Empty, bgimguri = string.Empty, gender = string.Empty, education = string.Empty, profession = string.Empty, IP = string.Empty, Country = string.Empty, Area = string.Empty, Region = string.Empty, City = string.Empty, County = string.Empty, ISP = string.Empty, Language = string.Empty, updateAt = string.Empty, grade = string.Empty;
	public bool mailverified = false, mobileverifed = false;
	public string age;
	public int birthday;
	public string invitecode;

	public float focus = 0f, speed = 0f, solve = 0f, flexi = 0f, lang = 0f, calc = 0f, memory = 0f;
	//用户（测试者提供）的属性信息
	public int gradenumber = -1;
	public int rank = -1;

	public int physical = 0;
	public string recovertime = string.Empty;

	public bool music = false, sound = true, vibration = false, physicalnotification = false;

	public string wechatopenid = string.Empty, wechattoken = string.Empty, qqopenid = string.Empty, qqtoken = string.Empty, weiboopenid = string.Empty, weibotoken = string.Empty, devicetoken = string.Empty, devicetype = string.Empty, appversion = string.Empty, os = string.Empty;
	
	//用户类的更新数据
	//递归方式传值注意用“Extensions KeyIsClount”类的数据为“Keys.Contains(\"XXX\")”

	public void GetUserInfomation(JsonData data)
	{
		//key-value模式获取json串，不需要区分json的真是类型
		guid = data["guid"].ToString();

		// Read through getKeyValue with a default. The direct data["info"][...] lookups below are
		// used as required keys.
		mailverified = Utils.getKeyValue<bool>(data["info"], "mailverified", false);
		mobileverifed = Utils.getKeyValue<bool>(data["info"], "mobileverifed", false);
		nickname = Global.Filter(data["info"]["nickname"].ToString());

		// The gender code is accepted either as a letter ("m" or "f") or as a number (1 or 2). For
		// example, 2 is mapped to the second label, and any other value is stored as raw text.
		if(data["info"]["gender"].ToString().Equals("m") || data["info"]["gender"].Equals(1))
		{
			gender = "男";
		}
		else if(data["info"]["gender"].ToString().Equals("f") || data["info"]["gender"].Equals(2))
		{
			gender = "女";
		}
		else
		{
			gender = data["info"]["gender"].ToString();
		}

		age = data["info"]["age"].ToString();
		if(!string.IsNullOrEmpty(data["info"]["birthday"].ToString()))
		{
			// Throws FormatException if the birthday is not numeric. When the birthday is empty,
			// the field keeps its earlier value.
			birthday = System.Convert.ToInt32(data["info"]["birthday"].ToString());
		}
		if(birthday.Equals(0) && !string.IsNullOrEmpty(age))
		{
			// The birth year is estimated from age: in year Y, age 10 gives Y − 10 + 1 = Y − 9.
			birthday = DateTime.Now.Year - System.Convert.ToInt32(age) + 1;
		}

		education = data["info"]["education"].ToString();
		profession = data["info"]["profession"].ToString();
		Language = data["info"]["language"].ToString();
		City = data["info"]["city"].ToString();
		Region = data["info"]["province"].ToString();
		Country = data["info"]["country"].ToString();
		headimguri = data["info"]["headimguri"].ToString();
		bgimguri = data["info"]["bgimguri"].ToString();
		mobile = data["info"]["mobile"].ToString();
		updateAt = data["info"]["updateAt"].ToString();
	}

	public void GetUserProperty(JsonData data)
	{
		Utils.print(LogLevel.DEBUG, "属性：{0}", data.ToJson());
		// The server level is 1-based and is floored at 0: level 3 gives 2, and levels 1 and 0
		// both give 0.
		gradenumber = Mathf.Max((int)data["level"] - 1, 0);

		// LevelData comes from PlayerPrefs. The grade name is read only when that list has more
		// than one entry, and gradenumber must be within the list's range.
		JsonData levelData = LitJson.JsonMapper.ToObject(PlayerPrefs.GetString("LevelData"));
		if(levelData["levels"].Count>1)
		{
			grade = levelData["levels"][gradenumber]["name"].ToString();
		}

		// lang is not assigned here and keeps its earlier value.
		focus = Global.convert(data["prop"]["focus"], 200f);
		speed = Global.convert(data["prop"]["speed"], 200f);
		solve = Global.convert(data["prop"]["psolving"], 200f);
		flexi = Global.convert(data["prop"]["flexi"], 200f);
		calc = Global.convert(data["prop"]["calc"], 200f);
		memory = Global.convert(data["prop"]["memory"], 200f);

	}

	public void GetUserSetting(JsonData data)
	{
		Utils.print(LogLevel.DEBUG, "读取用户设置信息：{0}", data.ToJson());
		music = Utils.getKeyValue<bool>(data, "music", false);
		sound = Utils.getKeyValue<bool>(data, "sound", true);
		vibration = Utils.getKeyValue<bool>(data, "vibration", false);
		physicalnotification = Utils.getKeyValue<bool>(data, "physicalnotification", false);

		// When the key is missing, stamina defaults to 6. The recovertime default is computed from
		// Global.ComTime on every call, even when the key is present.
		physical = Utils.getKeyValue<int>(data, "physical", 6);
		recovertime = Utils.getKeyValue<string>(data, "recovertime", Global.ComTime().ToString());
	}
	
}
