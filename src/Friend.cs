/*
 * Holds one friend's record: server id, nickname, icon number and number of completed levels. Each
 * is a private field behind a plain get/set property, with no checks on values.
 */
using UnityEngine;
public class Friend 
{
    //----------------------------------------------------------------------------private
    private  int _FramId;        //服务器ID

    private  string _NickName;   //呢称
		
	private  int _Icon;       //图标
	
    private  int _PassLevel_Num; //已完成 关卡总数
	
	//----------------------------------------------------------------------------public
	
	public int FramId
	{
		get { return this._FramId; }
		set { this._FramId = value; }
	}
		
	public string NickName
	{
		get { return this._NickName; }
		set { this._NickName = value; }
	}
	
	
	public int Icon
	{
		get { return this._Icon; }
		set { this._Icon = value; }
	}
	
	public int PassLevel_Num
	{
		get { return this._PassLevel_Num; }
		set { this._PassLevel_Num = value; }
	}

	
}
