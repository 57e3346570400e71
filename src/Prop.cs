/*
 * Holds one item's data as six read/write properties: id, name, type, info text, price and limit.
 * Each is a plain pass-through to its own private field, with no checks or conversion on get or
 * set.
 */
using UnityEngine;

public class Prop
{
	private int _PropId;
	
	public int PropId {
		get {
			return _PropId;
		}
		set {
			_PropId = value;
		}
	}
	
	private string _PropName;
	
	public string PropName {
		get {
			return _PropName;
		}
		set {
			_PropName = value;
		}
	}
	
	private int _PropType;
	
	public int PropType {
		get {
			return _PropType;
		}
		set {
			_PropType = value;
		}
	}
	
	private string _PropInfo;
	
	public string PropInfo {
		get {
			return _PropInfo;
		}
		set {
			_PropInfo = value;
		}
	}
	
	private int _Price;
	
	public int Price {
		get {
			return _Price;
		}
		set {
			_Price = value;
		}
	}
	
	private int _PropLimit;
	
	public int PropLimit {
		get {
			return _PropLimit;
		}
		set {
			_PropLimit = value;
		}
	}
}
