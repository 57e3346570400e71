/*
 * Plain data holder extending Prop with an id, count, limit and position, each a property over its
 * own private field with no checks, so any int is stored as given.
 */
using UnityEngine;

public class BagProp : Prop {
	
	public BagProp()
	{
		
	}
    private int _PropId;
    private int _PropNum;
    private int _PropLimit;
    private int _Position;

    public int PropId
    {
       set{_PropId=value;}
       get{return _PropId;}
    }
    public int PropNum
    {
        set { _PropNum = value; }
        get { return _PropNum; }
    }
    public int PropLimit
    {
        set { _PropLimit = value; }
        get { return _PropLimit; }
    }
    public int Position
    {
        set { _Position = value; }
        get { return _Position; }
    }
}
