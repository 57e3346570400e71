using UnityEngine;

/// <summary>
/// Plain data record; Price holds the _Money field.
/// </summary>
public class Money
{
	private int _Type;

	public int Type {
		get {
			return _Type;
		}
		set {
			_Type = value;
		}
	}
	
	private int _Quantity;
	
	public int Quantity {
		get {
			return _Quantity;
		}
		set {
			_Quantity = value;
		}
	}
	
	private int _Money;
	
	public int Price {
		get {
			return _Money;
		}
		set {
			_Money = value;
		}
	}
}
