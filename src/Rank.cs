/*
 * Holds one ranking entry as four string properties: two icon names, a nickname and a grade. Each
 * is a plain pass-through to its own private field, with no validation.
 */
using UnityEngine;

public class Rank
{
	private string _RankIcon;
	public string RankIcon {
		get {
			return _RankIcon;
		}
		set {
			_RankIcon = value;
		}
	}	
	private string _HeadIcon;
	
	public string HeadIcon {
		get {
			return _HeadIcon;
		}
		set {
			_HeadIcon = value;
		}
	}
	
	private string _NickName;
	
	public string NickName {
		get {
			return _NickName;
		}
		set {
			_NickName = value;
		}
	}
	
	private string _Grade;
	
	public string Grade {
		get {
			return _Grade;
		}
		set {
			_Grade = value;
		}
	}
}
