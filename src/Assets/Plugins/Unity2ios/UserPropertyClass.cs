using UnityEngine;
using LitJson;

/// <summary>
/// GetInfomation does not assign these fields, so they stay 0.
/// </summary>
public class UserPropertyClass {
	public float speedvalue, accuratevalue;

	/*
	 * properties/get/all
	[{
	"code": 0,"message": "成功","gamename": "集中训练","gameprop": "专心度,集中力","gameid": "G0101","propid": "P010101",
	"result": 400,"maxscore": 400,"commcent": 400,"testtime": "2015-11-19T11:39:17.000Z"
	}]
	*/
	
	public void GetInfomation(JsonData js)
	{
		
	}
}
