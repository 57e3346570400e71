/*
 * Holds one level's settings as plain get/set properties with no validation. LevelManage reads
 * these objects from GameData.lList by 0-based index. Many values are kept as strings and parsed
 * where they are used.
 */
using UnityEngine;

public class Level{

	private int _Level_num;
	/// <summary>
	/// LevelManage treats this as a star count: 1, 2 and 3 pick the matching passlevel sprite, and
	/// 0 leaves the button unchanged.
	/// </summary>
	private int _Star_Level;
	private int _Pass_Condition;
	private int _Step;
	/// <summary>
	/// The array length is the number of pass conditions shown. Each entry is parsed as an int and
	/// cast to GAME_ELEMENT_TYPE to build a sprite name.
	/// </summary>
	private string[] _LevelType;
	/// <summary>
	/// Only the first entry is checked by LevelManage: "-1" gives the level button the boss sprite
	/// and orange label colours.
	/// </summary>
	private string[] _Count;
	private string[] _Power;
	private string[] _Star;
	private string[] _FirstRandomType;
	private string[] _DropDownType;
	/// <summary>
	/// Entries are prop sprite names for up to five start slots. A first entry of "#" locks all
	/// five slots instead.
	/// </summary>
	private string[] _Item;
	private string[] _RewardType;
	private string[] _RewardCount;
	private string[] _FirstRandomProbability;
	private string[] _DownRandomProbability;
	private string[,] _RandomND;
	private string[,] _ElementUp;
	private int _BossID;
	private float _RandomScale;
	private int _Score;

	public int Level_num {
		get { return _Level_num; }
		set { _Level_num = value; }
	}

	public int Star_Level {
		get { return _Star_Level; }
		set { _Star_Level = value; }
	}

	public int Pass_Condition {
		get { return _Pass_Condition; }
		set { _Pass_Condition = value; }
	}

	public int Step {
		get { return _Step; }
		set { _Step = value; }
	}

	public string[] LevelType {
		get { return _LevelType; }
		set { _LevelType = value; }
	}

	public string[] Count {
		get { return _Count; }
		set { _Count = value; }
	}

	public string[] Power {
		get { return _Power; }
		set { _Power = value; }
	}

	public string[] Star {
		get { return _Star; }
		set { _Star = value; }
	}

	public string[] FirstRandomType {
		get { return _FirstRandomType; }
		set { _FirstRandomType = value; }
	}

	public string[] DropDownType {
		get { return _DropDownType; }
		set { _DropDownType = value; }
	}

	public string[] Item {
		get { return _Item; }
		set { _Item = value; }
	}

	public string[] RewardType {
		get { return _RewardType; }
		set { _RewardType = value; }
	}

	public string[] RewardCount {
		get { return _RewardCount; }
		set { _RewardCount = value; }
	}

	public string[] FirstRandomProbability {
		get { return _FirstRandomProbability; }
		set { _FirstRandomProbability = value; }
	}

	public string[] DownRandomProbability {
		get { return _DownRandomProbability; }
		set { _DownRandomProbability = value; }
	}

	public string[,] RandomND {
		get { return _RandomND; }
		set { _RandomND = value; }
	}

	public string[,] ElementUp {
		get { return _ElementUp; }
		set { _ElementUp = value; }
	}

	public int BossID {
		get { return _BossID; }
		set { _BossID = value; }
	}

	public float RandomScale {
		get { return _RandomScale; }
		set { _RandomScale = value; }
	}

	public int Score {
		get { return _Score; }
		set { _Score = value; }
	}
}
