using UnityEngine;
using System.Text;
using System.IO;
using System;
using LitJson;
using System.Collections.Generic;

public class SaveAssessmentResult : MonoBehaviour {
	private static SaveAssessmentResult _instance = null;
	private int row, column, rowCount, columnCount;
	List<string> stringlist = new List<string>();

	public static SaveAssessmentResult GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// 保存数据，并生成文件
	/// </summary>
	public void SaveData(string subid, string testname, JsonData data)
	{
		SaveToSDcard(subid, testname, data);

		ExportToCsv(subid, testname, data);
	}
	public void SaveToSDcard(string subid, string testname, JsonData data)
	{
		string iospath = string.Format(@"/{0}_{1}_{2}.txt", subid, testname, System.DateTime.Now.ToString("O"));
		string path = Application.persistentDataPath + iospath;

		#if UNITY_ANDROID
		path = string.Format(@"/sdcard{0}", iospath);
		#endif

		if (File.Exists(path)) 
		{
			//如果文件已经存在，则删除
			File.Delete(path);
		}
		try 
		{
			StreamWriter sw = new StreamWriter (new FileStream(path, FileMode.Create), Encoding.UTF8);
			sw.WriteLine(data.ToJson());
			sw.Close();      
		} 
		catch (Exception e) 
		{
			print(e.ToString());
		}
	}

	public void ExportToCsv(string subid, string testname, JsonData data)
	{
		string iospath = string.Format(@"/{0}_{1}_{2}.csv", subid, testname, System.DateTime.Now.ToString("O"));
		string path = Application.persistentDataPath + iospath;
		#if UNITY_ANDROID
		path = string.Format(@"/sdcard{0}", iospath);
		#endif
		if (File.Exists(path)) 
		{
			//如果文件已经存在，则删除
			File.Delete(path);
		}
		StringBuilder sb = new StringBuilder ();
		StringBuilder sbchild = new StringBuilder ();

		try 
		{
			using StreamWriter sw = new StreamWriter (new FileStream(path, FileMode.Create), Encoding.UTF8);
			List<string> columnlist = gettablecolumn(data);
			for (int l = 0; l < columnlist.Count; l++)
			{
				sb.Append(columnlist[l]);
				sb.Append(",");
			}
			sb.Remove(sb.Length - 1, 1);

			sw.WriteLine(sb);

			rowCount = GetJsonDeep(data);
			columnCount = columnlist.Count;
			
			stringlist.Clear();
			for (int i = 0; i < rowCount * columnCount; i++)
			{
				stringlist.Add(string.Empty);
			}

			row = 0;
			column = 0;
			AnalysisJson2 (JsonMapper.ToObject (data.ToJson()));
			
			for(int i=0; i<rowCount*columnCount; i++)
			{
				sbchild.Append(stringlist[i]);
				if((i+1)%columnCount == 0)
				{
					sbchild.Append("\n");
				}
				else
				{
					sbchild.Append(",");
				}
			}
			sbchild.Remove(sbchild.Length - 1, 1);

			sw.WriteLine(sbchild);

			sw.Close();      
		} 
		catch (Exception e) 
		{
			print(e.ToString());
		}
	}

	//获取到所有，json表的字段
	private List<string> gettablecolumn(JsonData js)
	{

		JsonData data = JsonMapper.ToObject(js.ToJson());
		List<string> columns = new List<string>();
		List<string> keys = new List<string>();

		if(data.IsObject)
		{
			foreach(string key in js.Keys){
				keys.Add(key);
			}
		}
		else if(data.IsArray)
		{
			columns.AddRange(gettablecolumn(data[0]));
		}

		for(int i = 0; i < keys.Count; i++)
		{
			if(data[keys[i]].IsArray)
			{//包含
				columns.AddRange(gettablecolumn(data[keys[i]][0]));
			}
			else
			{//不包含
				columns.Add(keys[i]);
			}
		}
		return columns;
	}

	void AnalysisJson(JsonData data)
	{
		//定义一个字符串，存储当前Json串
		string currentstr = data.ToJson ();
		//获取key-value数组
		JsonData jd = JsonMapper.ToObject (currentstr);

		//判定子类的深度
		int deep = GetJsonDeep (jd);

		//保存当前数据行处理前的row值，回溯数据该值时不用重新计算
		int startRow = row;

		if(deep==1)
		{
			if(jd.IsObject)
			{
				for(int i = 0; i < jd.Count; i++)
				{
					if(jd[i].IsArray)
					{
						AnalysisJson(jd[i]);
					}
					else
					{
						row = row%rowCount;
						column = Mathf.Clamp(column, 0, columnCount-1);
						
						stringlist[row*columnCount+column] = jd[i].ToJson();
						column++;
					}
				}
			}
			else if(jd.IsArray)
			{
				AnalysisJson(jd[0]);
				if(!isJsonContainArray(jd[0]))
				{
					row++;
				}
			}
			else
			{
				column = Mathf.Clamp(column, 0, columnCount-1);
				
				stringlist[row*columnCount+column] = jd.ToJson();
				column++;
			}
		}
		else
		{
			//对象
			if(jd.IsObject)
			{
				for(int i=0; i<jd.Count; i++)
				{
					if(jd[i].IsObject || jd[i].IsArray)
					{
						JsonData jdchild = JsonMapper.ToObject(jd[i].ToJson());
						AnalysisJson(jdchild);
					}
					else
					{
						row = row%rowCount;
						column = Mathf.Clamp(column, 0, columnCount-1);
						
						stringlist[row*columnCount+column] = jd[i].ToJson();
						column++;
					}
				}
			}
			else if(jd.IsArray)
			{
				for(int i=0; i<jd.Count; i++)
				{
					JsonData jdchild = JsonMapper.ToObject(jd[i].ToJson());
					AnalysisJson(jdchild);

					if(i<jd.Count-1)
					{//非最后一列时，减去当前列长度
						column -= GetJsonLength(jd[i]);
					}
					if(!isJsonContainArray(jd[i]))
					{
						row++;
					}
				}

				row -= GetJsonDeep(jd);
				row = row < startRow ? startRow : row;
			}
		}
	}

	void AnalysisJson2(JsonData data)
	{
		//定义一个字符串，存储当前Json串
		string currentstr = data.ToJson ();
		//获取key-value数组
		JsonData jd = JsonMapper.ToObject (currentstr);
		
		//判定子类的深度
		int deep = GetJsonDeep (jd);
		
		//保存当前数据行处理前的row值，回溯数据该值时不用重新计算
		int startRow = row;
		
		if(deep==1)
		{
			if(jd.IsObject)
			{
				for(int i = 0; i < jd.Count; i++)
				{
					if(jd[i].IsArray)
					{
						AnalysisJson2(jd[i]);
					}
					else
					{
						row = Mathf.Clamp(row, 0, rowCount-1);
						column = Mathf.Clamp(column, 0, columnCount-1);
						
						stringlist[row*columnCount+column] = jd[i].ToJson();
						column++;
					}
				}
			}
			else if(jd.IsArray)
			{
				AnalysisJson2(jd[0]);
			}
			else
			{
				column = Mathf.Clamp(column, 0, columnCount-1);
				
				stringlist[row*columnCount+column] = jd.ToJson();
				column++;
			}
		}
		else
		{
			//对象
			if(jd.IsObject)
			{
				for(int i=0; i<jd.Count; i++)
				{
					if(jd[i].IsObject || jd[i].IsArray)
					{
						JsonData jdchild = JsonMapper.ToObject(jd[i].ToJson());
						AnalysisJson2(jdchild);
					}
					else
					{
						row = row%rowCount;
						row = Mathf.Clamp(row, 0, rowCount-1);
						column = Mathf.Clamp(column, 0, columnCount-1);
						
						stringlist[row*columnCount+column] = jd[i].ToJson();
						column++;
					}
				}
			}
			else if(jd.IsArray)
			{
				for(int i=0; i<jd.Count; i++)
				{

					if(i > 0)
					{
						row += GetJsonDeep(jd[i - 1]) - 1;
					}

					JsonData jdchild = JsonMapper.ToObject(jd[i].ToJson());
					AnalysisJson2(jdchild);
					
					if(i<jd.Count-1)
					{//非最后一列时，减去当前列长度
						column -= GetJsonLength(jd[i]);
					}
					
					row++;
				}
				
				row -= GetJsonDeep(jd);
				row = row < startRow ? startRow : row;
			}
		}
	}
	
	//获取json串的深度
	int GetJsonDeep(JsonData data)
	{
		int deep = 0, subdeep = 0;
		
		if(data.IsObject)
		{//只考虑对象直接子类情况
			for(int i=0; i<data.Count; i++)
			{
				if(data[i].IsObject || data[i].IsArray)
				{
					subdeep = GetJsonDeep(data[i]);
					deep = deep > subdeep ? deep : subdeep;
				}
				else
				{
					subdeep = 1;
					deep = deep > subdeep ? deep : subdeep;
				}
			}
		}
		else if(data.IsArray)
		{
			for(int i=0; i<data.Count; i++)
			{
				if(data[i].IsArray || data[i].IsObject)
				{
					subdeep = GetJsonDeep(data[i]);
				}
				else
				{
					subdeep = 1;
				}
				
				deep += subdeep;
			}
		}
		else
		{
			subdeep = 1;
			deep = deep > subdeep ? deep : subdeep;
		}
		
		return deep;
	}
	
	//获取json串的长度
	int GetJsonLength(JsonData data)
	{
		int length = 0, sublength = 0;
		
		if(data.IsObject)
		{//只考虑对象直接子类情况
			for(int i=0; i<data.Count; i++)
			{
				if(data[i].IsObject || data[i].IsArray)
				{
					sublength = GetJsonLength(data[i]);
					length += sublength;
				}
				else
				{
					sublength = 1;
					length += sublength;
				}
			}
		}
		else if(data.IsArray)
		{
			sublength = GetJsonLength(data[0]);
			length += sublength;
		}
		else
		{
			sublength = 1;
			length += sublength;
		}

		return length;
	}

	//判定Json串中是否含有数组
	bool isJsonContainArray(JsonData data)
	{
		bool isArray = false;

		for(int i=0; i<data.Count; i++)
		{
			if(data[i].IsArray)
			{
				isArray = true;
				break;
			}

			if(data[i].IsObject)
			{
				isArray = isJsonContainArray(data[i]);
			}
		}

		return isArray;
	}
}
