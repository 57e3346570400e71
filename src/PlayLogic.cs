/*
 * Runs the board's turn cycle as a per-frame state machine. Update switches on LState to the
 * routine for swapping, falling, clearing, firing special states, reshuffling or the end-of-level
 * bonus. Two clicks swap adjacent tiles in Map's grid, and ExchangeUpdate animates the swap.
 * RemoveLogic then scans rows and columns for runs of three or more; RemoveUpdate clears them
 * group by group on a timer, ElementDrop refills the holes, and DropUpdate animates the fall and
 * rescans for chains. Selection, groups and queues live in fields that persist across frames, so
 * the order in which methods set LState decides what runs next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayLogic : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and returned by GetInstance.
	/// </summary>
	private static PlayLogic Instance;
	
	/// <summary>
	/// Update handles Idle through OverPrize each frame. UsingProp, STBZAnim and NDAnim have empty
	/// cases, so those states end only through calls such as BackIdle, StartSTBZAnim or
	/// SendNDAnimMessage.
	/// </summary>
	public enum LogicState
	{
		/// <summary>
		/// 空闲状态
		/// </summary>
		Idle,
		/// <summary>
		/// 交换状态
		/// </summary>
		Exchange,
		/// <summary>
		/// 下落状态
		/// </summary>
		Drop,
		/// <summary>
		/// 消除状态
		/// </summary>
		Remove,
		/// <summary>
		/// 特殊状态
		/// </summary>
		Special,
		/// <summary>
		/// 全交换状态
		/// </summary>
		AllExchange,
		/// <summary>
		/// 剩余步数转变成特殊状态
		/// </summary>
		OverPrize,

		/// <summary>
		/// Update does nothing in this state; BackIdle sets Idle again.
		/// </summary>
		UsingProp,

		/// <summary>
		/// 炸弹和炮弹升起或发射 动画
		/// </summary>
		STBZAnim,

		/// <summary>
		/// While in this state, the phase to resume is kept in NLState, and SendNDAnimMessage
		/// copies it back once every awaited fade has reported.
		/// </summary>
		NDAnim
	}
	
	/// <summary>
	/// Returns the component that Awake registered.
	/// </summary>
	public static PlayLogic GetInstance()
	{
		if( Instance == null )
		{
			Instance = new PlayLogic();
		}
		return Instance;
	}
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// The lists and queues are created here rather than in their declarations, so they exist only
	/// after Start has run. GRemoveGroup and GTenRemoveGroup are instead assigned by each
	/// successful RemoveLogic.
	/// </summary>
	void Start () 
	{
		DropElement = new ArrayList();
		OneDropElement = new ArrayList();
		CreateStateArray = new ArrayList();
		SpecialStateArray = new ArrayList();
		OverSpecialStateArray = new ArrayList();
		PrioritySpecialStateArray = new Queue();
		BZQue = new Queue();
		STQue = new Queue();


		LState = LogicState.Idle;
	}

	/// <summary>
	/// Runs exactly one routine per frame based on the current phase; states with empty cases wait
	/// for callbacks to move them on.
	/// </summary>
	void Update () 
	{
		switch( LState )
		{
		case LogicState.Idle:
			
			RemindUpdate();	
			
			break;
			
		case LogicState.Exchange:
			
			ExchangeUpdate();
			
			break;
			
		case LogicState.Drop:
			
			DropUpdate();
			
			break;
			
		case LogicState.Remove:
			
			RemoveUpdate();
			
			break;
			
		case LogicState.Special:
			
			SpecialStateUpdate();
			
			break;
			
		case LogicState.AllExchange:
			
			AllExchangeUpdate();
			
			break;
			
		case LogicState.OverPrize:
			
			OverPrizeUpdate();
			
			break;
		// Prop use is handled outside this switch and left through BackIdle.
		case LogicState.UsingProp:

			break;
		case LogicState.STBZAnim:
			
			break;
		case LogicState.NDAnim:
			
			break;
		}
	}
	
	////////////////////////
	
	public float EMoveSpeed;
	
	/// <summary>
	/// The current phase. ElementClick refuses clicks unless this is Idle, and CheckOver only
	/// judges the level while it is Idle.
	/// </summary>
	public LogicState LState;
	
	/// <summary>
	/// RemoveLogic writes the next phase here instead of into LState whenever an NDAnim is already
	/// in progress.
	/// </summary>
	public LogicState NLState;
	
	/// <summary>
	/// Subtracted from the DropTime of a tile already falling in the same column when another tile
	/// in that column starts falling, so the two are not started with the same DropTime.
	/// </summary>
	public float DropDelay = 0;
	
	
	/// <summary>
	/// 当前选中的元素
	/// </summary>
	private Element CurrentE;
	/// <summary>
	/// 第二个选中的元素
	/// </summary>
	private Element ClickT;
	/// <summary>
	/// 判断是不是交换
	/// </summary>
	private bool isExchange;
	/// <summary>
	/// 判断是否返回
	/// </summary>
	private bool GoOrBack;
	
	/// <summary>
	/// 创建特殊状态的数组
	/// </summary>
	private ArrayList CreateStateArray;
	
	/// <summary>
	/// 是否需要要修正。
	/// </summary>
	public bool FixOrRandom;

	/// <summary>
	/// 存放10组合的元素
	/// </summary>
	private ArrayList RemoveTen;
	/// <summary>
	/// 10字组合里处理的次数
	/// </summary>
	private int RemoveTenIndex;
	/// <summary>
	/// 物体消除的序号
	/// </summary>
	private int objectIndex = 0;
	/// <summary>
	/// 需要下落的元素。
	/// </summary>
	private ArrayList DropElement;
	/// <summary>
	/// 其他情况下需下落的元素。
	/// </summary>
	private ArrayList OneDropElement;
	/// <summary>
	/// 是否下落。
	/// </summary>
	private bool isDrop;
	/// <summary>
	/// 消除次数的 索引
	/// </summary>
	public int GameDropIndex;
	/// <summary>
	/// 下落速度增量，消除后继续下落的速度
	/// </summary>
	public float DropMultiple;
	
	/// <summary>
	/// 当前消除中每组 之间的间隔时间。
	/// </summary>
	public float RemoveSpaceTimeGroup;
	/// <summary>
	/// 根据《RemoveSpaceTimeGroup》 加的时间变量
	/// </summary>
	private float TimeGroup = 0.0f;
	
	/// <summary>
	/// 当前消除中的每个元素之间的间隔时间
	/// </summary>
	public float RemoveSpaceTimeSingle;
	/// <summary>
	/// When the last group of a settle has been cleared, TimeGroup is set to RemoveSpaceTimeGroup
	/// minus this value. With a gap of 0.3 and DropSpaceTime of 0.1, TimeGroup becomes 0.2, so the
	/// drop step comes after 0.1 s instead of 0.3 s.
	/// </summary>
	public float DropSpaceTime;
	
	/// <summary>
	/// Plain runs from RemoveAllotGroup, each entry a GameObject[]; RemoveUpdate consumes it from
	/// the front.
	/// </summary>
	private ArrayList GRemoveGroup;
	/// <summary>
	/// Crossing clusters from TenAllotGroup; RemoveUpdate empties this list before it starts on
	/// GRemoveGroup.
	/// </summary>
	private ArrayList GTenRemoveGroup;
	
	/// <summary>
	/// The group being cleared. It is null between groups, and RemoveUpdate takes the next group
	/// only when it is null.
	/// </summary>
	private GameObject[] CurrentRemove;
	
	/// <summary>
	/// Set when a cleared group is a compound element type; RemoveUpdate does not clear further
	/// groups while it is true.
	/// </summary>
	public bool isCompound;

	/// <summary>
	/// Set when a group mixes ND and non-ND tiles; RemoveUpdate pauses until SendNDAnimMessage
	/// clears it.
	/// </summary>
	public bool isRemoveNDAnim;
	
	/// <summary>
	/// 提示的频率
	/// </summary>
	public float RemindSpaceTime;
	/// <summary>
	/// 根据《RemindSpaceTime》 加的时间变量
	/// </summary>
	private float CurRemindSpaceTime;


	/// <summary>
	/// 延迟光波的时间
	/// </summary>
	private bool isSpecialDelayed;
	/// <summary>
	/// 延迟光波的时间
	/// </summary>
	private float SpecialDelayedTime;
	/// <summary>
	/// 延迟光波的时间
	/// </summary>
	private float CurSpecialDelayedTime;

	/// <summary>
	/// 触发状态的数组
	/// </summary>
	[HideInInspector]
	public ArrayList SpecialStateArray;
	
	/// <summary>
	/// 触发状态匹配后的数组
	/// </summary>
	[HideInInspector]
	public ArrayList OverSpecialStateArray;
	
	/// <summary>
	/// 优先触发的状态
	/// </summary>
	[HideInInspector]
	public Queue PrioritySpecialStateArray;
	
	/// <summary>
	/// 触发状态的创建个数
	/// </summary>
	public int SpecialStateNum = 0;
	
	/// <summary>
	/// 是否转换完毕
	/// </summary>
	public bool isOverPrize;
	
	/// <summary>
	/// 创建合成物体的
	/// </summary>
	public GameObject AddSpecialO;
	
	/// <summary>
	/// True while leftover steps are still being turned into special states during OverPrize.
	/// </summary>
	private bool isDistribution;
	
	/// <summary>
	/// Counted down by each SendMessageAddSpecial call; at zero the bonus stage starts firing the
	/// special states left on the board.
	/// </summary>
	private int DistributionNum;
	
	/// <summary>
	/// The step count at the start of the bonus. Subtracting the current step count gives how many
	/// handouts have already been made.
	/// </summary>
	private int AllDistributionNum;
	
	/// <summary>
	/// The tiles picked in advance, one per leftover step, with no tile picked twice.
	/// </summary>
	private GameObject[] DistributionEle;
	
	/// <summary>
	/// The number of seconds between two handouts in OverPrizeUpdate.
	/// </summary>
	public float AddSpecialTime;
	
	private float CurAddSpecialTime;
	
	
	/// <summary>
	/// Elements waiting for their rising animation; StartSTBZAnim empties this queue before it
	/// takes anything from BZQue.
	/// </summary>
	[HideInInspector]
	public Queue STQue;
	
	/// <summary>
	/// Elements waiting for their fire animation, taken only when STQue is empty.
	/// </summary>
	[HideInInspector]
	public Queue BZQue;
	
	/// <summary>
	/// The number of SD pieces still outstanding from a rising animation; SendSDMessage counts it
	/// down.
	/// </summary>
	[HideInInspector]
	public int SDNum;
	
	/// <summary>
	/// The number of HX pieces still outstanding from BoomAnimOver; SendHXMessage counts it down.
	/// </summary>
	[HideInInspector]
	public int HXNum;

	/// <summary>
	/// The number of NDAnim callbacks still awaited, set by StartNDAnim, or set to 1 by a mixed ND
	/// group in RemoveUpdate.
	/// </summary>
	private int NDAnimNum;

	/// <summary>
	/// Picks the combo sound name. It rises by one per cleared group up to 15, so a 16th group
	/// still plays Combo15, and it returns to 1 when a settle runs out of groups and drops.
	/// </summary>
	private int SoundID = 1;

	/// <summary>
	/// When true, a CZZ and SD swap also queues any special states under both tiles before they are
	/// removed.
	/// </summary>
	public bool isCZZActiveSpecial;
	/// <summary>
	/// 玩家能点击 player 按下时
	/// </summary>
	public void ElementClick( Element ClickTag )
	{
		// Clicks outside Idle are refused. The toggle is switched off so the UI does not keep
		// showing a selection that was never taken.
		if( LState != LogicState.Idle )
		{
			ClickTag.GetComponentInChildren<UIToggle>().value = false;
			
			return;
		}

		//取消提示中步步惊心状态
		if( Map.GetInstance().GetMyElement( Map.GetInstance().RemindIndex[0,0], Map.GetInstance().RemindIndex[0,1] ) != null &&
		    Map.GetInstance().GetMyElement( Map.GetInstance().RemindIndex[0,0], Map.GetInstance().RemindIndex[0,1] ).CurAnimName != "stay" )
		{
			// Once the first hinted tile is seen animating, every hinted cell goes back to stay.
			// The check looks only at RemindIndex row 0.
			for( int i = 0 ; i < Map.GetInstance().RemindIndex.GetLength(0) ; i++ )
			{
				Map.GetInstance().GetMyElement( Map.GetInstance().RemindIndex[i,0], Map.GetInstance().RemindIndex[i,1] ).PlayAnim( "stay", -1 );
			}
		}
		
		// The first click only selects. IsManual marks the tile as chosen by the player;
		// RemoveUpdate later prefers such a tile as the spot for a new special tile.
		if( CurrentE == null )
		{
			CurrentE = ClickTag;
			CurrentE.GetComponent<Element>().IsManual = true;
		}
		else
		{
			// In a teaching Move step, a swap goes ahead only when both cells are listed in
			// FixMove. Any other second click just moves the selection.
			if( Teaching.GetInstance().isTeaching && Teaching.GetInstance().TeachData[Teaching.GetInstance().CurTeachIndex].NextT == NEXT_TYPE.Move )
			{
				bool isFixMove = false;

				if( ClickTag.EX != CurrentE.EX || ClickTag.EY != CurrentE.EY )
				{
					// PosInArray returns -1 when a cell is not in the list, so both cells must be
					// found.
					if( Map.GetInstance().PosInArray( Teaching.GetInstance().TeachData[Teaching.GetInstance().CurTeachIndex].FixMove, ClickTag.EX, ClickTag.EY ) != -1 && 
					    Map.GetInstance().PosInArray( Teaching.GetInstance().TeachData[Teaching.GetInstance().CurTeachIndex].FixMove, CurrentE.EX, CurrentE.EY )	!= -1 )
					{
						for( int i = 0 ; i < Map.GetInstance().MyElement.GetLength(0) ; i++ )
						{
							for( int j = 0 ; j < Map.GetInstance().MyElement.GetLength(1) ; j++ )
							{
								if( Map.GetInstance().MyElement[i,j] != null )
								{
									Map.GetInstance().MyElement[i,j].GetComponent<Element>().SetShade( false );
									Teaching.GetInstance().SetArrow( false );

									Teaching.GetInstance().SetWarn( false );
								}
							}
						}
						
						// The accepted teaching move has already cleared every shade, the arrow
						// and the warning before it falls through to the normal swap code below.
						isFixMove = true;
					}
				}

				if( !isFixMove )
				{
					ChangeCur( ClickTag );
					return;
				}
			}
			
			// A second click on a different cell. Clicking the selected cell again deselects it in
			// the else branch.
			if( ClickTag.EX != CurrentE.EX || ClickTag.EY != CurrentE.EY )
			{
				// The clicked cell lies within the 3x3 block around the selection.
				if( ClickTag.EX >= CurrentE.EX - 1 && ClickTag.EX <= CurrentE.EX + 1 &&
				   ClickTag.EY >= CurrentE.EY - 1 && ClickTag.EY <= CurrentE.EY + 1 )
				{
					// When both coordinates differ the neighbour is diagonal, which is not a swap,
					// so the selection moves instead. With the selection at (2,3), a click on
					// (3,4) reselects, and a click on (3,3) swaps.
					if( ClickTag.EX != CurrentE.EX && ClickTag.EY != CurrentE.EY )
					{
						ChangeCur( ClickTag );
					}
					else
					{
						ClickTag.GetComponent<Element>().IsManual = true;
						Map.GetInstance().CreateEffect( EffectEnum.NoExchange, CurrentE.EX, CurrentE.EY );
						Map.GetInstance().CreateEffect( EffectEnum.NoExchange, ClickTag.EX, ClickTag.EY );
						// ExchangeE updates the grid at once; ExchangeUpdate then animates both
						// tiles toward their new cells.
						ExchangeE( CurrentE, ClickTag );
						// Marks this swap as a player move, so that on arrival ExchangeUpdate
						// checks for matches and swaps back if there are none.
						GoOrBack = true;
					}
				}
				else
				{
					ChangeCur( ClickTag );
				}
			}
			else
			{
				// Deselect: the toggle and IsManual are cleared along with CurrentE.
				if( CurrentE.myToggle != null )
				{
					CurrentE.myToggle.value = false;
				}
				
				CurrentE.IsManual = false;
				CurrentE = null;
			}
		}
	}
	
	
	/// <summary>
	/// Swaps two tiles in MyElement and their EX/EY right away and enters Exchange; sprite
	/// positions catch up in ExchangeUpdate. RemoveLogic calls it a second time with the same pair
	/// to undo a swap that made no match.
	/// </summary>
	private void ExchangeE( Element cur, Element clickTag )
	{
		
		// Both grid writes use the coordinates from before the swap, so they must come before EX
		// and EY are changed below.
		Map.GetInstance().MyElement[clickTag.EX,clickTag.EY] = cur.gameObject;
		Map.GetInstance().MyElement[cur.EX,cur.EY] = clickTag.gameObject;
		
		// The first tile's coordinates are copied before they are overwritten.
		int[] curPos = new int[]{ cur.EX, cur.EY };
		cur.EX = clickTag.EX;
		cur.EY = clickTag.EY;
		clickTag.EX = curPos[0];
		clickTag.EY = curPos[1];
		
		// ClickT keeps the second tile so ExchangeUpdate can move it and RemoveLogic can reverse
		// the swap.
		ClickT = clickTag;
		
		LState = LogicState.Exchange;
		
		
		if( cur.myToggle != null )
		{
			cur.myToggle.value = false;
		}
		
		if( clickTag.myToggle != null )
		{
			clickTag.myToggle.value = false;
		}
	}
	
	/// <summary>
	/// Moves the selection to another tile. CurrentE must already be set; the old tile loses its
	/// toggle and IsManual flag.
	/// </summary>
	public void ChangeCur( Element newCur )
	{
		if( CurrentE.myToggle != null )
		{
			CurrentE.myToggle.value = false;
		}
		
		CurrentE.GetComponent<Element>().IsManual = false;
		
		CurrentE = newCur;
		
		CurrentE.GetComponent<Element>().IsManual = true;
	}
	
	/// <summary>
	/// Moves both tiles toward their cells at EMoveSpeed units per second. Only after both are
	/// within 0.01 are they snapped and the outcome decided.
	/// </summary>
	private void ExchangeUpdate()
	{
		CurrentE.transform.position = Vector3.MoveTowards( CurrentE.transform.position, Map.GetInstance().MyPos[CurrentE.EX, CurrentE.EY].transform.position, EMoveSpeed * Time.deltaTime );

		ClickT.transform.position = Vector3.MoveTowards( ClickT.transform.position, Map.GetInstance().MyPos[ClickT.EX, ClickT.EY].transform.position, EMoveSpeed * Time.deltaTime );
		
		// Both tiles must have arrived; otherwise the next frame keeps moving them.
		if( Vector3.Distance( CurrentE.transform.position, Map.GetInstance().MyPos[CurrentE.EX, CurrentE.EY].transform.position ) < 0.01f &&
		   Vector3.Distance( ClickT.transform.position, Map.GetInstance().MyPos[ClickT.EX, ClickT.EY].transform.position ) < 0.01f )
		{
			CurrentE.transform.position = Map.GetInstance().MyPos[CurrentE.EX, CurrentE.EY].transform.position;

			ClickT.transform.position = Map.GetInstance().MyPos[ClickT.EX, ClickT.EY].transform.position;
			
			// GoOrBack is true on the first arrival of a player swap. It is false when the tiles
			// arrive back after an undo, which clears the selection and returns to Idle.
			if( GoOrBack )
			{
				// A non-ND CZZ swapped with a non-ND SD skips the match scan. The CZZ cell is
				// activated, both tiles are removed, and the board goes on to special states or a
				// drop.
				if( IsActiveCZZ( CurrentE, ClickT ) )
				{
					GoOrBack = false;

					// The same step call is made after a swap that produces a match.
					GameControl.GetInstance().ResidueStepPlusOne();

					if( CurrentE.EIndex == GAME_ELEMENT_TYPE.TYPE_CZZ )
					{
						Map.GetInstance().ActiveCZZ( CurrentE.EX, CurrentE.EY );
					}
					else
					{
						Map.GetInstance().ActiveCZZ( ClickT.EX, ClickT.EY );
					}
					
					// Special states are read from the cells before RemoveSelf, while EX and EY
					// still point at them.
					if( isCZZActiveSpecial )
					{
						if( Map.GetInstance().MySpecialState[CurrentE.EX,CurrentE.EY] != null )
						{
							SpecialStateArray.Add( Map.GetInstance().MySpecialState[CurrentE.EX,CurrentE.EY] );
						}
						
						if( Map.GetInstance().MySpecialState[ClickT.EX,ClickT.EY] != null )
						{
							SpecialStateArray.Add( Map.GetInstance().MySpecialState[ClickT.EX,ClickT.EY] );
						}
					}

					CurrentE.RemoveSelf( false, 0 );
					
					ClickT.RemoveSelf( false, 0 );
					
					
					// Special states queued by the CZZ activation or by the lines above fire
					// before anything falls.
					if( SpecialStateArray.Count > 0 )
					{
						LState = LogicState.Special;
						StarSpecialState();
					}
					else
					{
						ElementDrop();
					}
					
					
					return;
				}
				
				// A true result means matches were found, and RemoveLogic has already set Remove,
				// or NLState during an NDAnim. A false result means RemoveLogic has already
				// swapped the tiles back and set Exchange again.
				if( RemoveLogic() )
				{
					GameControl.GetInstance().ResidueStepPlusOne();
					
					// Every tile that ended up in no group, with both GroupIndex entries at -1,
					// gets SetElementNum(1).
					for( int i = 0 ; i < Map.GetInstance().MyElement.GetLength(0) ; i++ )
					{
						for( int j = 0 ; j < Map.GetInstance().MyElement.GetLength(1) ; j++ )
						{
							if( Map.GetInstance().GetMyElement( i, j ) != null && Map.GetInstance().GetMyElement( i, j ).GroupIndex[0] == -1 && Map.GetInstance().GetMyElement( i, j ).GroupIndex[1] == -1)
							{
								Map.GetInstance().MyElement[i,j].GetComponent<Element>().SetElementNum( 1 );
							}
						}
					}
				}

			}
			else
			{
				// Arrival after an undo: both tiles drop IsManual and the board goes back to Idle.
				if( ClickT != null )
				{
					ClickT.GetComponent<Element>().IsManual = false;
				}
				ClickT = null;

				if( CurrentE != null )
				{
					CurrentE.GetComponent<Element>().IsManual = false;
				}
				CurrentE = null;
				LState = LogicState.Idle;
			}
		}
	}
	
	/// <summary>
	/// 消除判断
	/// </summary>
	public bool RemoveLogic()
	{
			// GroupIndex[0] holds a tile's row group and GroupIndex[1] its column group. The code
			// treats -1 as no group and only reads these fields here.
			ArrayList TenGroup = new ArrayList();
			ArrayList Group = new ArrayList();
		
			// One counter serves both passes, so a row group id never equals a column group id;
			// SeparationTen and RemoveAllotGroup depend on this.
			int GroupCount = 0;

			// Row pass: i is the row and j the column. SameNum is the length of the current run of
			// CurType, and a NoSanXiao cell breaks the run.
			for( int i = 0 ; i < Map.GetInstance().MyElement.GetLength(0) ; i++ )
			{
				GAME_ELEMENT_TYPE CurType = GAME_ELEMENT_TYPE.TYPE_NONE;
				int SameNum = 0;

				for( int j = 0 ; j < Map.GetInstance().MyElement.GetLength(1) ; j++ )
				{
					// A breaking cell ends the run. A run of 3 or more that ended at j-1 is
					// recorded from j-1 back to j-SameNum.
					if( Map.GetInstance().NoSanXiao( Map.GetInstance().MyElement[i,j] ) )
					{
						if( SameNum >= 3 )
						{
							GroupCount++; 
							for( int g = 1 ; g < SameNum + 1 ; g++ )
							{
								Group.Add( Map.GetInstance().MyElement[i,j-g] );
								Map.GetInstance().MyElement[i,j-g].GetComponent<Element>().GroupIndex[0] = GroupCount;
							}
						}
						
						CurType = GAME_ELEMENT_TYPE.TYPE_NONE;
						SameNum = 0;
					}
					else
					{
						// After a break CurType is NONE, so this tile starts a new run of its own
						// type.
						if( CurType == GAME_ELEMENT_TYPE.TYPE_NONE )
						{
							CurType = Map.GetInstance().MyElement[i,j].GetComponent<Element>().EIndex;
						}
						
						if( CurType == Map.GetInstance().MyElement[i,j].GetComponent<Element>().EIndex )
						{
							SameNum++;
						}
						else
						{
							// The type changes here, so the run that ended at j-1 is recorded if
							// it reached 3, and this tile starts a new run of length 1.
							CurType = Map.GetInstance().MyElement[i,j].GetComponent<Element>().EIndex;
							
							if( SameNum >= 3 )
							{
								GroupCount++; 
								for( int g = 1 ; g < SameNum + 1 ; g++ )
								{
									Group.Add( Map.GetInstance().MyElement[i,j-g] );
									Map.GetInstance().MyElement[i,j-g].GetComponent<Element>().GroupIndex[0] = GroupCount;
								}
							}
							
							SameNum = 1;
						}
						
						// A run that reaches the last column includes j itself, so offsets go from
						// 0 to SameNum-1. In a 4-wide row of A,B,B,B, at j=3 SameNum is 3, and
						// cells 3, 2 and 1 form one group.
						if( SameNum >= 3 && j == Map.GetInstance().MyElement.GetLength(1) - 1 )
						{
							GroupCount++; 
							for( int g = 0 ; g < SameNum ; g++ )
							{
								Group.Add( Map.GetInstance().MyElement[i,j-g] );
								Map.GetInstance().MyElement[i,j-g].GetComponent<Element>().GroupIndex[0] = GroupCount;
							}
						}
					}
				}
			}

			// Column pass: the same scan with the indices swapped, writing GroupIndex[1]. A tile
			// in both a row run and a column run is added to Group twice.
			for( int i = 0 ; i < Map.GetInstance().MyElement.GetLength(1) ; i++ )
			{
				GAME_ELEMENT_TYPE CurType = GAME_ELEMENT_TYPE.TYPE_NONE;
				int SameNum = 0;
				
				for( int j = 0 ; j < Map.GetInstance().MyElement.GetLength(0) ; j++ )
				{
					if( Map.GetInstance().NoSanXiao( Map.GetInstance().MyElement[j,i] ) )
					{
						if( SameNum >= 3 )
						{
							GroupCount++; 
							for( int g = 1 ; g < SameNum + 1 ; g++ )
							{
								Group.Add( Map.GetInstance().MyElement[j-g,i] );
								Map.GetInstance().MyElement[j-g,i].GetComponent<Element>().GroupIndex[1] = GroupCount;
							}
						}
						
						CurType = GAME_ELEMENT_TYPE.TYPE_NONE;
						SameNum = 0;
					}
					else
					{
						if( CurType == GAME_ELEMENT_TYPE.TYPE_NONE )
						{
							CurType = Map.GetInstance().MyElement[j,i].GetComponent<Element>().EIndex;
						}
						
						if( CurType == Map.GetInstance().MyElement[j,i].GetComponent<Element>().EIndex )
						{
							SameNum++;
						}
						else
						{
							CurType = Map.GetInstance().MyElement[j,i].GetComponent<Element>().EIndex;
							
							if( SameNum >= 3 )
							{
								GroupCount++; 
								for( int g = 1 ; g < SameNum + 1 ; g++ )
								{
									Group.Add( Map.GetInstance().MyElement[j-g,i] );
									Map.GetInstance().MyElement[j-g,i].GetComponent<Element>().GroupIndex[1] = GroupCount;
								}
							}
							
							SameNum = 1;
						}
						
						if( SameNum >= 3 && j == Map.GetInstance().MyElement.GetLength(0) - 1 )
						{
							GroupCount++; 
							for( int g = 0 ; g < SameNum ; g++ )
							{
								Group.Add( Map.GetInstance().MyElement[j-g,i] );
								Map.GetInstance().MyElement[j-g,i].GetComponent<Element>().GroupIndex[1] = GroupCount;
							}
						}
					}
				}
			}
			// Every group that touches a crossing tile moves from Group into TenGroup; the
			// crossing groups are then clustered, and the rest are cut into plain runs.
			SeparationTen( TenGroup, Group );
			TenGroup = TenAllotGroup( TenGroup );
			Group = RemoveAllotGroup( Group );
			// Kept for TenRemove, which walks RemoveTen with its own indices.
			RemoveTen = TenGroup;
			
			if( Group.Count > 0 || TenGroup.Count > 0 )
			{
				// A positive count of ND changes starts NDAnim first, which is why the Remove
				// phase below may have to wait in NLState.
				int temp = Map.GetInstance().AddOrRemoveND();

				if( temp > 0 )
				{
					StartNDAnim( temp );
				}

				GTenRemoveGroup = TenGroup;
				GRemoveGroup = Group;
				
				if( LState == LogicState.NDAnim )
				{
					NLState = LogicState.Remove;
				}
				else
				{
					LState = LogicState.Remove;
				}

				// Presetting the timer to the full gap lets the first group clear on the very next
				// RemoveUpdate frame.
				TimeGroup = RemoveSpaceTimeGroup;

				// Counts the settles that found matches. The value is passed to RandomOneOnTag and
				// CreateSDToRandomPos.
				GameDropIndex++;
				GoOrBack = false;
				return true;
			}
			else
			{
				// No match. A player swap is undone; otherwise the chain of settles ends here.
				if( GoOrBack )
				{
					GoOrBack = false;
					
					// GoOrBack is cleared first, so the swap-back arrival takes the Idle branch in
					// ExchangeUpdate.
					ExchangeE( CurrentE, ClickT );
				}
				else
				{
					int temp =  Map.GetInstance().AddOrRemoveND();

					if( temp > 0 )
					{
						StartNDAnim( temp );
					}

					if( ClickT != null )
					{
						ClickT.GetComponent<Element>().IsManual = false;
					}
					
					ClickT = null;

					if( CurrentE != null )
					{
						CurrentE.GetComponent<Element>().IsManual = false;
					}
					
					CurrentE = null;

					// Idle, the hint and the teaching step happen now only when no ND fade
					// started. Otherwise SendNDAnimMessage restores Idle later and runs Remind and
					// CheckOver then.
					if( LState == LogicState.NDAnim )
					{
						NLState = LogicState.Idle;
					}
					else
					{
						LState = LogicState.Idle;
						Remind();
						
						if( Teaching.GetInstance().isTeaching )
						{
							Teaching.GetInstance().NextTeach( false );
						}
					}

					// During the bonus each settle that ends without matches counts one handout
					// through SendMessageAddSpecial. Otherwise the boss drop runs and the level is
					// judged.
					if( isOverPrize )
					{
						Map.GetInstance().GrassAddNum();

						SendMessageAddSpecial();
					}
					else
					{
						Map.GetInstance().GrassAddNum();

						if( GameBoss.GetInstance().isBossLevel )
						{
							GameBoss.GetInstance().DropOverBoss();
						}

						CheckOver();
					}
				}
			}
			
		// Also reached after an undo, which is how ExchangeUpdate tells a failed swap apart.
		return false;
	}
	
	/// <summary>
	/// Destroys the tiles of RemoveTen one every 0.1 s through Invoke, keeping its place in
	/// objectIndex and RemoveTenIndex between calls. It calls ElementDrop after the last tile and
	/// resets RemoveTenIndex. With groups of 5 and 6 tiles it runs 11 times. A null entry is
	/// skipped but still uses up one call.
	/// </summary>
	public void TenRemove()
	{
		// Each entry of RemoveTen is a GameObject[] made by TenAllotGroup.
		if( ((GameObject[])RemoveTen[RemoveTenIndex])[objectIndex] != null )
		{
			int tempX = ((GameObject[])RemoveTen[RemoveTenIndex])[objectIndex].GetComponent<Element>().EX;
			int tempY = ((GameObject[])RemoveTen[RemoveTenIndex])[objectIndex].GetComponent<Element>().EY;
			
			Destroy( ((GameObject[])RemoveTen[RemoveTenIndex])[objectIndex] );
			
			Map.GetInstance().MyElement[tempX, tempY] = null;
		}

		objectIndex++;
		
		
		// At the end of a group the tile index restarts at 0 and the next group begins.
		if( objectIndex >= ((GameObject[])RemoveTen[RemoveTenIndex]).Length )
		{
			//清空索引
			objectIndex = 0;
			
			//判断是否继续下一组
			RemoveTenIndex++;
			
			if( RemoveTenIndex >= RemoveTen.Count )
			{
				ElementDrop();
				
				RemoveTenIndex = 0;
			}
			else
			{
				//继续调用
				Invoke("TenRemove", 0.1f);
			}
		}
		else
		{
			//继续调用
			Invoke("TenRemove", 0.1f);
		}
	}
	
	/// <summary>
	/// 重复判断
	/// </summary>
	public bool CastRepeat( int v, ArrayList al )
	{
		// Returns true when v is not yet in al; callers add v only on true, which keeps the list
		// free of duplicates.
		for( int i = 0 ; i < al.Count ; i++ )
		{
			if( (int)al[i] == v )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 重复判断
	/// </summary>
	public bool CastRepeat( int[] v, ArrayList al )
	{
		// The same check for coordinate pairs, comparing both entries of each int[].
		for( int i = 0 ; i < al.Count ; i++ )
		{
			if( ((int[])al[i])[0] == v[0] && ((int[])al[i])[1] == v[1] )
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// 重复判断
	/// </summary>
	public bool CastHave( int iv , GameObject[] al )
	{
		// Returns false when the cell of al[iv] occurs at least twice in al. A crossing tile that
		// sits in both its row group and its column group makes both of its entries return false,
		// while every other entry returns true.
		int num = 0;
		for( int i = 0 ; i < al.Length ; i++ )
		{
			if( al[i].GetComponent<Element>().EX == al[iv].GetComponent<Element>().EX && al[i].GetComponent<Element>().EY == al[iv].GetComponent<Element>().EY )
			{
				num++;
				if( num >= 2 )
				{
					return false;
				}
			}
		}
		
		return true;
	}
	/// <summary>
	/// Moves every tile of every group that touches a crossing from remove into ten, keeping their
	/// order. A row group with id 1 crossing a column group with id 4 yields RepeatIndex {1, 4},
	/// and all six entries, including the centre twice, move over.
	/// </summary>
	public void SeparationTen( ArrayList ten, ArrayList remove )
	{
		// Collects every group id carried by a tile whose row and column ids are both set.
		ArrayList RepeatIndex = new ArrayList();
		for( int i  = 0 ; i < remove.Count ; i++ )
		{
			if( ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[0] > -1 &&
			    ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[1] > -1  )
			{
				if( CastRepeat( ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[0], RepeatIndex ) )
				{
					RepeatIndex.Add( ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[0] );
				}
				if( CastRepeat( ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[1], RepeatIndex ) )
				{
					RepeatIndex.Add( ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[1] );
				}
			}
		}
		
		// A tile qualifies when either of its ids is in RepeatIndex. The else-if makes sure its
		// index is added only once.
		ArrayList TemTenIndex = new ArrayList();

		for( int i  = 0 ; i < remove.Count ; i++ )
		{
			if( !CastRepeat( ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[0], RepeatIndex ) )
			{
				TemTenIndex.Add( i );
			}
			else if( !CastRepeat( ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[1], RepeatIndex ) )
			{
				TemTenIndex.Add( i );
			}
		}
		for( int i  = 0 ; i < TemTenIndex.Count ; i++ )
		{
			ten.Add( remove[(int)TemTenIndex[i]] );
		}

		// The remaining entries in remove are the plain runs, in their original scan order.
		RemoveIndexList( remove, TemTenIndex );
	}
	
	/// <summary>
	/// Repeatedly starts from ten[0], collects group ids until a pass over ten adds none, and then
	/// pulls every tile holding any collected id into one GameObject[] group. The outer loop always
	/// ends, because each round removes at least ten[0].
	/// </summary>
	public ArrayList TenAllotGroup( ArrayList ten )
	{
		ArrayList PerfectGroup = new ArrayList();
		while( ten.Count > 0 )
		{ 
			ArrayList  PerfectRepeatIndex = new ArrayList();
			
		
			// Seeds the id set with ten[0]'s own row and column ids; -1 is never added.
			if( ((GameObject)ten[0]).GetComponent<Element>().GroupIndex[0] != -1 )
			{
				PerfectRepeatIndex.Add( ((GameObject)ten[0]).GetComponent<Element>().GroupIndex[0] );
			}
			if( ((GameObject)ten[0]).GetComponent<Element>().GroupIndex[1] != -1 )
			{
				PerfectRepeatIndex.Add( ((GameObject)ten[0]).GetComponent<Element>().GroupIndex[1] );
			}
			
			int Num = 0;
			
			// The id count before and after a pass are compared, and the loop stops once a full
			// pass adds no new id.
			while( Num != PerfectRepeatIndex.Count )
			{
				Num = PerfectRepeatIndex.Count;
				
				for( int i = 0 ; i < ten.Count ; i++ )
				{
					if( ((GameObject)ten[i]).GetComponent<Element>().GroupIndex[0] != -1 )
					{
						if( CastRepeat( ((GameObject)ten[i]).GetComponent<Element>().GroupIndex[0], PerfectRepeatIndex ) )
						{
							PerfectRepeatIndex.Add( ((GameObject)ten[i]).GetComponent<Element>().GroupIndex[0] );
						}
					}

					if( ((GameObject)ten[i]).GetComponent<Element>().GroupIndex[1] != -1 )
					{
						if( CastRepeat( ((GameObject)ten[i]).GetComponent<Element>().GroupIndex[1], PerfectRepeatIndex ) )
						{
							PerfectRepeatIndex.Add( ((GameObject)ten[i]).GetComponent<Element>().GroupIndex[1] );
						}
					}
				}
			}
			
			
			ArrayList PerfectRemove = new ArrayList();
			
			for( int i = 0 ; i < ten.Count ; i++ )
			{
				// A tile joins the group if either of its ids is in the set. Since -1 is never in
				// the set, an unset id never matches.
				if( !CastRepeat( ((GameObject)ten[i]).GetComponent<Element>().GroupIndex[0], PerfectRepeatIndex ) || 
				    !CastRepeat( ((GameObject)ten[i]).GetComponent<Element>().GroupIndex[1], PerfectRepeatIndex ) )
				{
					PerfectRemove.Add( i );
				}
			}
			
			GameObject[] tempG = new GameObject[PerfectRemove.Count];
			
			for( int i = 0 ; i < PerfectRemove.Count ; i++ )
			{
				tempG[i] = (GameObject)ten[(int)PerfectRemove[i]];
			}
				
			// The group is stored first, and then its tiles are removed from ten by index.
			PerfectGroup.Add( tempG );
			RemoveIndexList( ten, PerfectRemove );
		}
		return PerfectGroup;
	}

	/// <summary>
	/// Cuts remove into runs of consecutive tiles with the same group id. LastGroupIndex starts at -2 so
	/// the first tile always opens a run. A run is written out when the id changes or the list
	/// ends. At the end, the last tile is counted into the final run, which is why indices start at
	/// i - 0 there.
	/// </summary>
	public ArrayList RemoveAllotGroup( ArrayList remove )
	{
		ArrayList RemovePerfectGroup = new ArrayList();

		int LastGroupIndex = -2;
		int RepeatNum = 0;

		// Example: with ids [2,2,2,5,5,5], at i=3 the id changes and tiles 2, 1 and 0 are written;
		// at i=5 the end is reached, RepeatNum becomes 3, and tiles 5, 4 and 3 are written.
		for( int i = 0 ; i < remove.Count ; i++ )
		{
			// A tile continues the current run if either its row id or its column id equals
			// LastGroupIndex.
			if( ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[0] != LastGroupIndex && ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[1] != LastGroupIndex || i == remove.Count - 1)
			{
				if( i == remove.Count - 1 )
				{
					RepeatNum++;
				}
				
				if( RepeatNum != 0 )
				{
					
					GameObject[] removeGroup = new GameObject[RepeatNum];

					if( i == remove.Count - 1 )
					{
						for( int j = 0 ; j < RepeatNum ; j++ )
						{
							removeGroup[j] = (GameObject)remove[i - j];
						}
					}
					else
					{
						for( int j = 1 ; j < RepeatNum + 1 ; j++ )
						{
							removeGroup[j-1] = (GameObject)remove[i - j];

						}

					}
					RemovePerfectGroup.Add( removeGroup );
				}

				// The new run is keyed by the tile's row id when that is set, and by its column id
				// otherwise.
				LastGroupIndex = ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[0] != -1 ? ((GameObject)remove[i]).GetComponent<Element>().GroupIndex[0] : ( (GameObject)remove[i]).GetComponent<Element>().GroupIndex[1];

				RepeatNum = 1;
			}
			else
			{
				RepeatNum++;
			}
		}
		return RemovePerfectGroup;
	}

	/// <summary>
	/// The index list must be in ascending order, as every caller builds it. Removing from its end
	/// keeps the earlier indices pointing at the right entries.
	/// </summary>
	public void RemoveIndexList( ArrayList list, ArrayList index )
	{
		for( int i = index.Count - 1 ; i > -1 ; i-- )
		{
			list.RemoveAt( (int)index[i] );
		}
	}
	
	
	 //下落
	public void ElementDrop()
	{
		// The grid is settled in a fixed order: straight falls first, then one spawned tile per
		// feeding column, then diagonal slides, then straight falls and spawning again to fill the
		// holes the slides left. Tiles take their new cells in MyElement at once, and DropUpdate
		// animates them.
		NormalDrop();
		OneDrop();

		ObliqueDrop();
		
		// The second round fills cells emptied by ObliqueDrop in the same call.
		NormalDrop();
		OneDrop();
		
		LState = LogicState.Drop;
	}

	public void NormalDrop()
	{
		// Rows are scanned from the bottom up, and row 0 is skipped because nothing lies above it.
		// Each empty droppable cell pulls down the nearest tile above it in its column.
		for( int i = Map.GetInstance().temporaryLine - 1 ; i > 0 ; i-- )
		{
			for( int j = 0 ; j < Map.GetInstance().temporaryRank ; j++ )
			{
				// Example: rows 0 to 2 filled and row 3 empty in a column. Row 3 takes the tile
				// from row 2, then row 2 takes row 1's tile, and row 1 takes row 0's, leaving row
				// 0 for OneDrop.
				if( Map.GetInstance().MyElement[i,j] == null && Map.GetInstance().GetBGisDrop( i, j ) )
				{
					for( int ii = i - 1 ; ii > -1 ; ii-- )
					{
						// A cell where IsMove is false blocks the column, so nothing above it is
						// pulled past it.
						if( !Map.GetInstance().IsMove( ii, j ) )
						{
							break;
						}

						// Tiles already falling are left alone, since DropUpdate is moving them.
						if( Map.GetInstance().MyElement[ii,j] != null && !Map.GetInstance().MyElement[ii,j].GetComponent<Element>().isDrop && Map.GetInstance().GetBGisDrop( ii, j ) )
						{
							Map.GetInstance().MyElement[i,j] = Map.GetInstance().MyElement[ii,j];
							Map.GetInstance().MyElement[ii,j] = null;
							
							Map.GetInstance().MyElement[i,j].GetComponent<Element>().EX = i;
							Map.GetInstance().MyElement[i,j].GetComponent<Element>().EY = j;
							
							Map.GetInstance().MyElement[i,j].GetComponent<Element>().PlayAnim( "amazing", 1 );

							Map.GetInstance().MyElement[i,j].GetComponent<Element>().StopAnim();

							DropElement.Add( Map.GetInstance().MyElement[i,j].GetComponent<Element>() );
							
							if( !Map.GetInstance().MyElement[i,j].GetComponent<Element>().isDrop )
							{
								bool isDrop = false;
								
								// If another tile in the column is already falling, the new fall
								// starts from that tile's DropTime minus DropDelay; otherwise it
								// starts fresh.
								for( int k = 1 ; k < Map.GetInstance().temporaryLine ; k++ )
								{
									if( Map.GetInstance().MyElement[k,j] != null && Map.GetInstance().MyElement[k,j].GetComponent<Element>().isDrop )
									{
										Map.GetInstance().MyElement[i,j].GetComponent<Element>().BeginDrop( Map.GetInstance().MyElement[k,j].GetComponent<Element>().DropTime - DropDelay );
										isDrop = true;
										break;
									}
								}
								
								if( !isDrop )
								{
									Map.GetInstance().MyElement[i,j].GetComponent<Element>().BeginDrop();
								}
							}
							
							break;
						}
					}
					
			
					// Logs any cell whose tile disagrees with its grid position.
					if( Map.GetInstance().GetMyElement(i,j) != null )
					{
						if(i != Map.GetInstance().GetMyElement(i,j).EX ||
						   j != Map.GetInstance().GetMyElement(i,j).EY )
						{
							Debug.Log( "i == " + i + " j == " + j + " ex == " + Map.GetInstance().GetMyElement(i,j).EX + " ey ==  " + Map.GetInstance().GetMyElement(i,j).EY );
						}
					}
				}
			}
		}
	}
	
	public void OneDrop()
	{
		// Only columns with RankDrop set get new tiles. Each column is walked downward from row 0
		// until its first droppable cell, and that one cell is handled per call.
		for( int j = 0 ; j < Map.GetInstance().MyElement.GetLength(1) ; j++ )
		{
			for( int i = 0 ; i < Map.GetInstance().MyElement.GetLength(0) ; i++ )
			{
				if( !Map.GetInstance().RankDrop[j] )
				{
					break;
				}

				if( Map.GetInstance().RankDrop[j] && Map.GetInstance().MyElement[i,j] == null && Map.GetInstance().GetBGisDrop( i, j ) )
				{
					// The next lines read MyElement[i,j], so RandomOneOnTag must have placed a
					// tile in that cell.
					Map.GetInstance().RandomOneOnTag( i, j, 59.0f, GameDropIndex );
					
					Map.GetInstance().MyElement[i,j].GetComponent<Element>().PlayAnim( "amazing", 1 );
					Map.GetInstance().MyElement[i,j].GetComponent<Element>().StopAnim();


					OneDropElement.Add( Map.GetInstance().MyElement[i,j].GetComponent<Element>() );
					
					if( !Map.GetInstance().MyElement[i,j].GetComponent<Element>().isDrop )
					{
						bool isDrop = false;
						
						for( int k = 1 ; k < Map.GetInstance().temporaryLine ; k++ )
						{
							if( Map.GetInstance().MyElement[k,j] != null && Map.GetInstance().MyElement[k,j].GetComponent<Element>().isDrop )
							{
								Map.GetInstance().MyElement[i,j].GetComponent<Element>().BeginDrop( Map.GetInstance().MyElement[k,j].GetComponent<Element>().DropTime - DropDelay );
								isDrop = true;
								break;
							}
						}
						
						if( !isDrop )
						{
							Map.GetInstance().MyElement[i,j].GetComponent<Element>().BeginDrop();
						}
					}

				}
				else if( Map.GetInstance().RankDrop[j] && Map.GetInstance().MyElement[i,j] != null && Vector3.Distance( Map.GetInstance().MyElement[i,j].transform.localPosition, Map.GetInstance().MyPos[i,j].transform.localPosition ) < 0.01f && Map.GetInstance().GetBGisDrop( i, j ) )	//下落到最低
				{
					Map.GetInstance().MyElement[i,j].GetComponent<Element>().EndDrop();

					Map.GetInstance().MyElement[i,j].GetComponent<Element>().ContinueAnim();
				}
				
				// Stopping at the first droppable cell means at most one tile is spawned per
				// column per call; DropUpdate calls OneDrop again when a spawned tile lands.
				if( Map.GetInstance().GetBGisDrop( i, j ) )
				{
					break;
				}
			}
		}
	}

	public void ObliqueDrop()
	{
		// Slides a resting, movable tile one row down and one column sideways into an empty
		// droppable cell. It does so only when the neighbour beside the tile is not movable and
		// the target is not isATDorp. The left side is tried first.
		for( int j = 0 ; j < Map.GetInstance().MyElement.GetLength(1) ; j++ )
		{
			for( int i = 0 ; i < Map.GetInstance().MyElement.GetLength(0) ; i++ )
			{
				if( Map.GetInstance().MyElement[i,j] != null && !Map.GetInstance().MyElement[i,j].GetComponent<Element>().isDrop && Map.GetInstance().GetBGisDrop( i, j ) && Map.GetInstance().MyElement[i,j].GetComponent<Element>().isMove && i + 1 < Map.GetInstance().MyElement.GetLength(0) )
				{
					if( j -1 >= 0 && Map.GetInstance().MyElement[i+1,j-1] == null && Map.GetInstance().GetBGisDrop( i+1, j-1 ) && !Map.GetInstance().IsMove( i, j-1 ) && !Map.GetInstance().isATDorp( i+1, j-1 ) )
					{
						// The left slide is refused only when the tile's own cell is not isATDorp
						// and column j-2 exists and is isATDorp. The right side uses the mirrored
						// rule with j+2.
						if( Map.GetInstance().isATDorp( i, j ) || j - 2 < 0 || !Map.GetInstance().isATDorp( i, j-2 ) )
						{
							Map.GetInstance().MyElement[i+1,j-1] = Map.GetInstance().MyElement[i,j];
							Map.GetInstance().MyElement[i,j] = null;
							
							Map.GetInstance().MyElement[i+1,j-1].GetComponent<Element>().EX = i+1;
							Map.GetInstance().MyElement[i+1,j-1].GetComponent<Element>().EY = j-1;
							
							Map.GetInstance().MyElement[i+1,j-1].GetComponent<Element>().PlayAnim( "amazing", 1 );

							Map.GetInstance().MyElement[i+1,j-1].GetComponent<Element>().StopAnim();

							DropElement.Add( Map.GetInstance().MyElement[i+1,j-1].GetComponent<Element>() );
						
							
							Map.GetInstance().MyElement[i+1,j-1].GetComponent<Element>().BeginDrop();
							
							break;
						}
					}
					
					if( j + 1 < Map.GetInstance().MyElement.GetLength(1) && Map.GetInstance().MyElement[i+1,j+1] == null && Map.GetInstance().GetBGisDrop( i+1, j+1 ) && !Map.GetInstance().IsMove( i, j+1 ) && !Map.GetInstance().isATDorp( i+1, j+1 ) )
					{
						// Instead of moving, the scan goes on to the next row of this column.
						if( !Map.GetInstance().isATDorp( i, j ) && j + 2 < Map.GetInstance().MyElement.GetLength(1) && Map.GetInstance().isATDorp( i, j+2 ) )
						{
							continue;
						}

						Map.GetInstance().MyElement[i+1,j+1] = Map.GetInstance().MyElement[i,j];
						Map.GetInstance().MyElement[i,j] = null;
						
						Map.GetInstance().MyElement[i+1,j+1].GetComponent<Element>().EX = i+1;
						Map.GetInstance().MyElement[i+1,j+1].GetComponent<Element>().EY = j+1;
						
						Map.GetInstance().MyElement[i+1,j+1].GetComponent<Element>().PlayAnim( "amazing", 1 );

						Map.GetInstance().MyElement[i+1,j+1].GetComponent<Element>().StopAnim();

						DropElement.Add( Map.GetInstance().MyElement[i+1,j+1].GetComponent<Element>() );
						
						Map.GetInstance().MyElement[i+1,j+1].GetComponent<Element>().BeginDrop();
						
						// Each break leaves the row loop, so at most one diagonal move is made per
						// column per call.
						break;
					}
				}
			}
		}
	}
	
	private void DropUpdate()
	{
		// Runs while anything is falling. Once both lists are empty, the else branch refills and
		// then rescans for matches.
		if( DropElement.Count != 0 || OneDropElement.Count != 0 )
		{
			ArrayList DeleteEle = new ArrayList();

			for( int i = 0 ; i < DropElement.Count ; i++ )
			{
				Element tempEle = (Element)DropElement[i];
				
				// A negative DropTime is treated as 0, which gives a speed of 0.
				float DropT = tempEle.DropTime < 0 ? 0 : tempEle.DropTime;

				// The speed is 10·DropT·10·DropT/2 = 50·DropT² per second, times DropMultiple.
				// With DropT 0.2 and DropMultiple 1 a tile moves 2 units per second.
				tempEle.transform.position = Vector3.MoveTowards( tempEle.transform.position, Map.GetInstance().MyPos[tempEle.EX, tempEle.EY].transform.position, ( 10 * DropT * ( 10 * DropT ) / 2 ) * DropMultiple * Time.deltaTime );
				
				// On reaching its slot a tile first looks for a further move: straight down, then
				// down-left, then down-right.
				if( Vector3.Distance( tempEle.transform.position, Map.GetInstance().MyPos[tempEle.EX, tempEle.EY].transform.position ) < 0.01f )
				{
					bool isEnd = true;
					
					// A tile on the bottom row has no cell below, so it ends here without a final
					// snap.
					if( tempEle.EX + 1 < Map.GetInstance().MyElement.GetLength(0) )
					{
						if( Map.GetInstance().MyElement[tempEle.EX+1, tempEle.EY] == null && Map.GetInstance().GetBGisDrop( tempEle.EX + 1 , tempEle.EY ) )
						{
							isEnd = false;

							// Searches down the column for the first stop. An occupied cell or a
							// non-droppable empty cell stops the tile just above it, and reaching
							// the bottom lets it use the bottom row. From row 2, with rows 3 and 4
							// empty and row 5 occupied, EX becomes 4.
							for( int il = tempEle.EX + 1 ; il < Map.GetInstance().MyElement.GetLength(0) ; il++ )
							{
								if( Map.GetInstance().MyElement[il,tempEle.EY] != null )
								{
									Map.GetInstance().MyElement[il - 1, tempEle.EY] = tempEle.gameObject;
									Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
									tempEle.EX = il - 1;
									break;
								}
								else if( Map.GetInstance().MyElement[il,tempEle.EY] == null && !Map.GetInstance().GetBGisDrop( il , tempEle.EY ) )
								{
									Map.GetInstance().MyElement[il - 1, tempEle.EY] = tempEle.gameObject;
									Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
									tempEle.EX = il - 1;
									break;
								}
								else if( Map.GetInstance().MyElement[il,tempEle.EY] == null && il == Map.GetInstance().MyElement.GetLength(0) - 1 )
								{
									Map.GetInstance().MyElement[il, tempEle.EY] = tempEle.gameObject;
									Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
									tempEle.EX = il;
									break;
								}
							}		
						}
						else if( tempEle.EY - 1 >= 0 && Map.GetInstance().MyElement[tempEle.EX+1, tempEle.EY - 1] == null && !Map.GetInstance().IsMove( tempEle.EX, tempEle.EY-1 ) && !Map.GetInstance().isATDorp( tempEle.EX+1, tempEle.EY - 1 ) && Map.GetInstance().GetBGisDrop( tempEle.EX + 1 , tempEle.EY - 1  ) )
						{
							// A diagonal slide keeps the tile in DropElement with a new target
							// cell.
							isEnd = false;
							
							Map.GetInstance().MyElement[tempEle.EX + 1, tempEle.EY - 1] = tempEle.gameObject;
							Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
							tempEle.EX ++;
							tempEle.EY --;
						}
						else if( tempEle.EY + 1 < Map.GetInstance().MyElement.GetLength(1) && Map.GetInstance().MyElement[tempEle.EX+1, tempEle.EY + 1] == null && !Map.GetInstance().IsMove( tempEle.EX, tempEle.EY+1 ) && !Map.GetInstance().isATDorp( tempEle.EX+1, tempEle.EY + 1 ) && Map.GetInstance().GetBGisDrop( tempEle.EX + 1 , tempEle.EY + 1  ) )
						{
							isEnd = false;
							
							Map.GetInstance().MyElement[tempEle.EX + 1, tempEle.EY + 1] = tempEle.gameObject;
							Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
							tempEle.EX ++;
							tempEle.EY ++;
						}
						else
						{
							// No further move, so the tile is snapped to its slot and isEnd stays
							// true.
							tempEle.transform.position = Map.GetInstance().MyPos[tempEle.EX, tempEle.EY].transform.position; 
						}
					}
					if( isEnd )
					{
						DeleteEle.Add( i );
					}
				}
			}
			
			
			// Removal runs from the end of the list so earlier indices stay valid; each landed
			// tile ends its drop and resumes its animation.
			for( int i = DeleteEle.Count - 1 ; i > -1 ; i-- )
			{
				( (Element)DropElement[(int)DeleteEle[i]] ).EndDrop();
				( (Element)DropElement[(int)DeleteEle[i]] ).ContinueAnim();
				DropElement.RemoveAt( (int)DeleteEle[i] );
			}
			DeleteEle.Clear();

			// Becomes true when a spawned tile reaches the cell it spawned into, which frees that
			// cell or ends the tile's fall.
			bool isResetUpdate = false;
			for( int i = 0 ; i < OneDropElement.Count ; i++ )
			{
				Element tempEle = (Element)OneDropElement[i];
				
				float DropT = tempEle.DropTime < 0 ? 0 : tempEle.DropTime;

				tempEle.transform.position = Vector3.MoveTowards( tempEle.transform.position, Map.GetInstance().MyPos[tempEle.EX, tempEle.EY].transform.position, ( 10 * DropT * ( 10 * DropT ) / 2 ) * DropMultiple * Time.deltaTime );
				
				if( Vector3.Distance( tempEle.transform.position, Map.GetInstance().MyPos[tempEle.EX, tempEle.EY].transform.position ) < 0.01f )
				{
					isResetUpdate = true;

					bool isEnd = true;

					if( tempEle.EX + 1 < Map.GetInstance().MyElement.GetLength(0) )
					{
						// A spawned tile that can fall further is handed over to DropElement with
						// its new target. It is still removed from OneDropElement below, because
						// isEnd stays true.
						if( Map.GetInstance().MyElement[tempEle.EX+1, tempEle.EY] == null && Map.GetInstance().GetBGisDrop( tempEle.EX + 1 , tempEle.EY ) )
						{
							for( int il = tempEle.EX + 1 ; il < Map.GetInstance().MyElement.GetLength(0) ; il++ )
							{
								if( Map.GetInstance().MyElement[il, tempEle.EY] != null )
								{
									// Every branch that moves the tile adds it to DropElement
									// first, so the ++/-- edits below act on this same tile.
									DropElement.Add( tempEle );
									Map.GetInstance().MyElement[il - 1, tempEle.EY] = tempEle.gameObject;
									Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
									tempEle.EX = il - 1;
									break;
								}
								else if( Map.GetInstance().MyElement[il,tempEle.EY] == null && !Map.GetInstance().GetBGisDrop( il , tempEle.EY ) )
								{
									DropElement.Add( tempEle );
									Map.GetInstance().MyElement[il - 1, tempEle.EY] = tempEle.gameObject;
									Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
									tempEle.EX = il - 1;
									break;
								}
								else if( Map.GetInstance().MyElement[il,tempEle.EY] == null && il == Map.GetInstance().MyElement.GetLength(0) - 1 )
								{
									DropElement.Add( tempEle );
									Map.GetInstance().MyElement[il, tempEle.EY] = tempEle.gameObject;
									Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
									tempEle.EX = il;
									break;
								}
							}	
						}
						else if( tempEle.EY - 1 >= 0 && Map.GetInstance().MyElement[tempEle.EX+1, tempEle.EY - 1] == null && !Map.GetInstance().IsMove( tempEle.EX, tempEle.EY-1 ) && !Map.GetInstance().isATDorp( tempEle.EX+1, tempEle.EY - 1 ) && Map.GetInstance().GetBGisDrop( tempEle.EX + 1 , tempEle.EY - 1  ) )
						{
							DropElement.Add( tempEle );

							Map.GetInstance().MyElement[tempEle.EX + 1, tempEle.EY - 1] = tempEle.gameObject;
							Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
							
							( (Element)DropElement[DropElement.Count - 1] ).EX ++;
							( (Element)DropElement[DropElement.Count - 1] ).EY --;
						}
						else if( tempEle.EY + 1 < Map.GetInstance().MyElement.GetLength(1) && Map.GetInstance().MyElement[tempEle.EX+1, tempEle.EY + 1] == null && !Map.GetInstance().IsMove( tempEle.EX, tempEle.EY+1 ) && !Map.GetInstance().isATDorp( tempEle.EX+1, tempEle.EY + 1 ) && Map.GetInstance().GetBGisDrop( tempEle.EX + 1 , tempEle.EY + 1  ) )
						{
							DropElement.Add( tempEle );

							Map.GetInstance().MyElement[tempEle.EX + 1, tempEle.EY + 1] = tempEle.gameObject;
							Map.GetInstance().MyElement[tempEle.EX, tempEle.EY] = null;
							
							( (Element)DropElement[DropElement.Count - 1] ).EX ++;
							( (Element)DropElement[DropElement.Count - 1] ).EY ++;
						}
						else
						{
							// With no move available the tile is snapped in place and dropped from
							// OneDropElement.
							tempEle.transform.position = Map.GetInstance().MyPos[tempEle.EX, tempEle.EY].transform.position; 
						}
					}

					if( isEnd )
					{
						DeleteEle.Add( i );
					}
				}
			}
			
			for( int i = DeleteEle.Count - 1 ; i > -1 ; i-- )
			{
				OneDropElement.RemoveAt( (int)DeleteEle[i] );
			}
			
			// OneDrop spawns into the top cell now free, or ends the drop of a tile resting there.
			if( isResetUpdate )
			{
				OneDrop();
			}
		}
		else
		{
			// Nothing is falling, so ElementDrop runs once more to catch holes made meanwhile. If
			// it started any fall, Drop continues; otherwise RemoveLogic looks for chain matches.
			ElementDrop();
			
			if( DropElement.Count != 0 || OneDropElement.Count != 0 )
			{
				Debug.Log( "jinru" );
				return ;
			}
			
			
			//检测连开局三消
			
			RemoveLogic();
		}
	}
	
	
	private void RemoveUpdate()
	{
		// Clears one group every RemoveSpaceTimeGroup seconds. The timer keeps running while a
		// compound merge or an ND fade holds the clearing back.
		TimeGroup += Time.deltaTime;
		
		if( TimeGroup >= RemoveSpaceTimeGroup && !isCompound && !isRemoveNDAnim  )
		{
			TimeGroup = 0;

			bool isHaveTen = false;

			// A group left in CurrentRemove by an ND pause is reused, and isHaveTen is worked out
			// again from its tiles.
			if( CurrentRemove == null )
			{
				if( GTenRemoveGroup.Count > 0 )
				{
					// Each group plays the next combo sound, so later groups in a chain sound
					// higher up the list.
					GameMusic.GetInstance().PlaySound( "Combo" + SoundID );

					if( SoundID < 15 )
					{
						SoundID ++;
					}

					CurrentRemove = (GameObject[])GTenRemoveGroup[0];
					
					Debug.Log( "10字数量 == " + CurrentRemove.Length );
					
					GTenRemoveGroup.RemoveAt(0);
					
					isHaveTen = true;
				}
				else if( GRemoveGroup.Count > 0 )
				{
					GameMusic.GetInstance().PlaySound( "Combo" + SoundID );

					if( SoundID < 15 )
					{
						SoundID ++;
					}

					CurrentRemove = (GameObject[])GRemoveGroup[0];
					
					GRemoveGroup.RemoveAt(0);
				}
				else
				{
					// All groups are done. Queued ST/BZ animations go first, then special states,
					// and only then the drop.
					if( STQue.Count > 0 || BZQue.Count > 0 )
					{
						LState = LogicState.STBZAnim;
						
						StartSTBZAnim();
					}
					else if( SpecialStateArray.Count > 0 )
					{
						LState = LogicState.Special;
						
						StarSpecialState();
					}
					else
					{
						ElementDrop();

						SoundID = 1;
					}
					return;
				}
			}
			else
			{
				// A group counts as a cross when any of its tiles has both a row id and a column
				// id.
				for( int i = 0 ; i < CurrentRemove.Length ; i ++ )
				{
					Element tempE = CurrentRemove[i].GetComponent<Element>();
					
					if( tempE.GroupIndex[0] != -1 && tempE.GroupIndex[1] != -1 )
					{
						isHaveTen = true;
						break;
					}
				}
			}

			// Example: a group of 4 with one ND tile. The other 3 become ND and fade, and one
			// callback is awaited. On the next pass NDNum is 4, equal to the length, so the group
			// is cleared, but with NDNum not 0 no TEN, FOUR or FIVE is created.
			int NDNum = 0;

			for( int i = 0 ; i < CurrentRemove.Length ; i++ )
			{
				if( CurrentRemove[i].GetComponent<Element>().isND )
				{
					NDNum ++;
				}
			}


			if( NDNum > 0 && NDNum < CurrentRemove.Length )
			{
				for( int i = 0 ; i < CurrentRemove.Length ; i++ )
				{
					if( !CurrentRemove[i].GetComponent<Element>().isND  )
					{
						CurrentRemove[i].GetComponent<Element>().SetND( true );
						
						CurrentRemove[i].GetComponent<Element>().PlayAnim( "amazing", 1 );

						if( Map.GetInstance().IsNormalElement( CurrentRemove[i].GetComponent<Element>().EIndex ) )
						{
							CurrentRemove[i].GetComponent<Element>().ND.GetComponent<Animator>().Play( "FadeND" );
						}
					}
				}

				// One callback is awaited however many tiles fade.
				NDAnimNum = 1;
				isRemoveNDAnim = true;

				return;
			}

			
			
			// Special states under cleared tiles are queued to fire once the groups are done, each
			// recording the type of the tile cleared above it. A FIVE under a compound element is
			// not queued.
			for( int i = 0 ; i < CurrentRemove.Length ; i++ )
			{
				if( Map.GetInstance().MySpecialState[CurrentRemove[i].GetComponent<Element>().EX,CurrentRemove[i].GetComponent<Element>().EY] != null )
				{
					if( !Map.GetInstance().IsCompoundElement( CurrentRemove[i].GetComponent<Element>().EIndex ) || 
					   Map.GetInstance().MySpecialState[CurrentRemove[i].GetComponent<Element>().EX,CurrentRemove[i].GetComponent<Element>().EY].GetComponent<SpecialState>().index != SPECIAL_TYPE.FIVE )
					{
						Map.GetInstance().MySpecialState[CurrentRemove[i].GetComponent<Element>().EX,CurrentRemove[i].GetComponent<Element>().EY].GetComponent<SpecialState>().CurElementIndex = CurrentRemove[i].GetComponent<Element>().EIndex;
						SpecialStateArray.Add( Map.GetInstance().MySpecialState[CurrentRemove[i].GetComponent<Element>().EX,CurrentRemove[i].GetComponent<Element>().EY] );
					}
				}
			}
			//生成10字
			if( isHaveTen && Map.GetInstance().HaveTen && NDNum == 0 )
			{
				// Each crossing tile gets a Compound effect that creates a TEN state at its cell.
				for( int i = 0 ; i < CurrentRemove.Length ; i++ )
				{
					if( CurrentRemove[i].GetComponent<Element>().GroupIndex[0] != -1 &&
					   CurrentRemove[i].GetComponent<Element>().GroupIndex[1] != -1 )
					{
						Map.GetInstance().CreateEffect( EffectEnum.Compound, CurrentRemove[i].GetComponent<Element>().EX, CurrentRemove[i].GetComponent<Element>().EY ).GetComponent<EffectsSprite>().SetCreateSpecialState( SPECIAL_TYPE.TEN, CurrentRemove[i].GetComponent<Element>().EX, CurrentRemove[i].GetComponent<Element>().EY );
					}
				}
			}
			//生成4连
			else if( CurrentRemove.Length > 3 )
			{
				// The new special tile goes on the first IsManual tile. Failing that it goes on
				// the tile with the highest DropIndex, and on a tie the later tile wins because
				// the test uses <=.
				int TempIndex = 0;
				int TemDropIndex = 0;
				for( int i = 0 ; i < CurrentRemove.Length ; i++ )
				{
					if( CurrentRemove[i].GetComponent<Element>().IsManual )
					{
						TempIndex = i;
						break;
					}
					else
					{
						if( TemDropIndex <= CurrentRemove[i].GetComponent<Element>().DropIndex )
						{
							TemDropIndex = CurrentRemove[i].GetComponent<Element>().DropIndex;
							TempIndex = i;
						}
					}
				}
				
				// Exactly 4 tiles give FOUR and 5 or more give FIVE, each only when the map allows
				// that type and no tile is ND.
				if( CurrentRemove.Length == 4 && Map.GetInstance().HaveFour && NDNum == 0 )
				{
					Map.GetInstance().CreateEffect( EffectEnum.Compound, CurrentRemove[TempIndex].GetComponent<Element>().EX, CurrentRemove[TempIndex].GetComponent<Element>().EY ).GetComponent<EffectsSprite>().SetCreateSpecialState( SPECIAL_TYPE.FOUR, CurrentRemove[TempIndex].GetComponent<Element>().EX, CurrentRemove[TempIndex].GetComponent<Element>().EY );
				}
				else if( CurrentRemove.Length > 4 && Map.GetInstance().HaveFive && NDNum == 0 )
				{
					Map.GetInstance().CreateEffect( EffectEnum.Compound, CurrentRemove[TempIndex].GetComponent<Element>().EX, CurrentRemove[TempIndex].GetComponent<Element>().EY ).GetComponent<EffectsSprite>().SetCreateSpecialState( SPECIAL_TYPE.FIVE, CurrentRemove[TempIndex].GetComponent<Element>().EX, CurrentRemove[TempIndex].GetComponent<Element>().EY );
				}
				
			}
			
			
			
			// The group's type and ND flag, read from its first tile, are passed to
			// GameControl.EVerify.
			if( GameControl.GetInstance().EVerify( CurrentRemove[0].GetComponent<Element>().EIndex, CurrentRemove[0].GetComponent<Element>().isND ) != -1 )
			{
				for( int i = 0 ; i < CurrentRemove.Length ; i++ )
				{
					// Each tile's position in the group is passed on together with the cross flag.
					CurrentRemove[i].GetComponent<Element>().RemoveSelf( isHaveTen, i );
				}
				
				// For compound types the tiles merge into one target tile, and isCompound pauses
				// RemoveUpdate until it is cleared.
				if( Map.GetInstance().IsCompoundElement( CurrentRemove[0].GetComponent<Element>().EIndex ) )
				{
					isCompound = true;

					
					// repeatNum counts crossing duplicates. For a 5-tile cross listed as 6 entries, the
					// centre appears twice, so repeatNum = 2 and the merge count is 6 - 2 - 1 = 3.
					int repeatNum = 0;
					
					if( isHaveTen )
					{
						for( int i = 0 ; i < CurrentRemove.Length ; i++ )
						{
							if( !CastHave( i, CurrentRemove ) )
							{
								repeatNum++;
							}
						}
					}
					
					
					// The merge target is the first duplicated crossing entry for a cross.
					// Otherwise it is the first IsManual tile, or else the highest DropIndex,
					// where a strict > keeps the earlier tile on ties.
					int tempIndex = -1;
					
					int TemDropIndex = -1;

					for( int i = 0 ; i < CurrentRemove.Length ; i++ )
					{
						if( isHaveTen )
						{
							if( !CastHave( i, CurrentRemove ) )
							{
								tempIndex = i;
								break;
							}
						}
						else
						{
							if( CurrentRemove[i].GetComponent<Element>().IsManual )
							{
								tempIndex = i;
								break;
							}

							if( CurrentRemove[i].GetComponent<Element>().DropIndex > TemDropIndex  )
							{
								tempIndex = i;
								TemDropIndex = CurrentRemove[i].GetComponent<Element>().DropIndex;
							}
						}
					}
					
					for( int i = 0 ; i < CurrentRemove.Length ; i++ )
					{
						Debug.Log( "鸡蛋合成个数" + i );
						// The target and any entry at the same cell, such as its crossing
						// duplicate, get true. All other tiles merge into the target. For a plain
						// run of 4 the count passed is 4 - 0 - 1 = 3.
						if( i == tempIndex || 
						    ( CurrentRemove[tempIndex].GetComponent<Element>().EX == CurrentRemove[i].GetComponent<Element>().EX && 
						     CurrentRemove[tempIndex].GetComponent<Element>().EY == CurrentRemove[i].GetComponent<Element>().EY ) )
						{
							CurrentRemove[i].GetComponent<Element>().BeginCompound( true, null, ( CurrentRemove.Length - repeatNum - 1 ) );
						}
						else
						{
							CurrentRemove[i].GetComponent<Element>().BeginCompound( false, CurrentRemove[tempIndex], ( CurrentRemove.Length - repeatNum - 1 ) );
						}
					}
				}

				// NeedAddNum fills NeedEffect with int[] {x, y} cells around each cleared tile.
				// Cells inside the group are skipped, and each of the others gets ActivateAround.
				ArrayList NeedEffect = new ArrayList();

				for( int i = 0 ; i < CurrentRemove.Length ; i++ )
				{
					Map.GetInstance().NeedAddNum( CurrentRemove[i].GetComponent<Element>().EX, CurrentRemove[i].GetComponent<Element>().EY, NeedEffect );
				}

				for( int i = 0 ; i < NeedEffect.Count ; i++ )
				{
					int[] cell = (int[])NeedEffect[i];

					bool isInGroup = false;

					for( int j = 0 ; j < CurrentRemove.Length ; j++ )
					{
						if( cell[0] == CurrentRemove[j].GetComponent<Element>().EX && cell[1] == CurrentRemove[j].GetComponent<Element>().EY )
						{
							isInGroup = true;
						}
					}

					// A cell listed by more than one cleared tile appears more than once, so it
					// gets ActivateAround once per listing.
					if( isInGroup ) continue;

					Map.GetInstance().MyElement[cell[0],cell[1]].GetComponent<Element>().ActivateAround();
				}

				// Clearing CurrentRemove lets the next timed pass take the next group.
				CurrentRemove = null;
			}
			else
			{
				// The same removal, merge and neighbour steps as the branch above.
				for( int i = 0 ; i < CurrentRemove.Length ; i++ )
				{
					CurrentRemove[i].GetComponent<Element>().RemoveSelf( isHaveTen, i );
				}
				
				if( Map.GetInstance().IsCompoundElement( CurrentRemove[0].GetComponent<Element>().EIndex ) )
				{
					isCompound = true;
					
					
					int repeatNum = 0;

					if( isHaveTen )
					{
						for( int i = 0 ; i < CurrentRemove.Length ; i++ )
						{
							if( !CastHave( i, CurrentRemove ) )
							{
								repeatNum++;
							}
						}
					}

					int tempIndex = -1;

					int TemDropIndex = -1;
					
					for( int i = 0 ; i < CurrentRemove.Length ; i++ )
					{
						if( isHaveTen )
						{
							if( !CastHave( i, CurrentRemove ) )
							{
								tempIndex = i;
								break;
							}
						}
						else
						{
							if( CurrentRemove[i].GetComponent<Element>().IsManual )
							{
								tempIndex = i;
								break;
							}
							
							if( CurrentRemove[i].GetComponent<Element>().DropIndex > TemDropIndex  )
							{
								tempIndex = i;
								TemDropIndex = CurrentRemove[i].GetComponent<Element>().DropIndex;
							}
						}
					}
					
					for( int i = 0 ; i < CurrentRemove.Length ; i++ )
					{
						if( i == tempIndex || 
						    ( CurrentRemove[tempIndex].GetComponent<Element>().EX == CurrentRemove[i].GetComponent<Element>().EX && 
						     CurrentRemove[tempIndex].GetComponent<Element>().EY == CurrentRemove[i].GetComponent<Element>().EY ) )
						{
							CurrentRemove[i].GetComponent<Element>().BeginCompound( true, null, ( CurrentRemove.Length - repeatNum - 1 ) );
						}
						else
						{
							CurrentRemove[i].GetComponent<Element>().BeginCompound( false, CurrentRemove[tempIndex], ( CurrentRemove.Length - repeatNum - 1 ) );
						}
					}
				}
				
				ArrayList NeedEffect = new ArrayList();
				
				for( int i = 0 ; i < CurrentRemove.Length ; i++ )
				{
					
					Map.GetInstance().NeedAddNum( CurrentRemove[i].GetComponent<Element>().EX, CurrentRemove[i].GetComponent<Element>().EY, NeedEffect );
				}
				
				for( int i = 0 ; i < NeedEffect.Count ; i++ )
				{
					int[] cell = (int[])NeedEffect[i];

					bool isInGroup = false;
					
					for( int j = 0 ; j < CurrentRemove.Length ; j++ )
					{
						if( cell[0] == CurrentRemove[j].GetComponent<Element>().EX && cell[1] == CurrentRemove[j].GetComponent<Element>().EY )
						{
							isInGroup = true;
						}
					}

					if( isInGroup ) continue;

					
					Map.GetInstance().MyElement[cell[0],cell[1]].GetComponent<Element>().ActivateAround();
				}
				
				CurrentRemove = null;
			}

			
			// Only the final group shortens the wait before the drop; earlier groups wait the full
			// gap.
			if( GTenRemoveGroup.Count == 0 && GRemoveGroup.Count == 0 )
			{
				TimeGroup = RemoveSpaceTimeGroup - DropSpaceTime;
			}
		}
	}
	
	public void ElementRemove( GameObject ele )
	{		
		// GameControl is told the type and ElementNum of the tile before it is destroyed.
		GameControl.GetInstance().EVerifyAndRemove( ele.GetComponent<Element>().EIndex, ele.GetComponent<Element>().ElementNum );
		
		int tempX = ele.GetComponent<Element>().EX;
		int tempY = ele.GetComponent<Element>().EY;
		
		Destroy( ele.gameObject );
		
		Map.GetInstance().MyElement[tempX, tempY] = null;
		
		Map.GetInstance().CreateEffect( EffectEnum.Exchange, tempX, tempY );
	}
	
	public void ElementRemoveInfor( GameObject ele )
	{		
		int tempX = ele.GetComponent<Element>().EX;
		int tempY = ele.GetComponent<Element>().EY;
		
		// Frees the cell and plays the effect, but neither destroys the object nor reports it to
		// GameControl.
		Map.GetInstance().MyElement[tempX, tempY] = null;
		
		Map.GetInstance().CreateEffect( EffectEnum.Exchange, tempX, tempY );
	}
	
	public void Remind()
	{
		// Restarts the hint timer. When Map.IsRemove returns false, the board is reshuffled
		// instead.
		CurRemindSpaceTime = 0;
		
		if( Map.GetInstance().IsRemove() )
		{

		}
		else
		{
			BeginAllExchange();
		}
	}
	
	public void RemindUpdate()
	{
		CurRemindSpaceTime += Time.deltaTime;
		
		// Every RemindSpaceTime seconds in Idle, except during teaching, the cells in RemindIndex
		// play laugh.
		if( CurRemindSpaceTime >= RemindSpaceTime && !Teaching.GetInstance().isTeaching )
		{
			CurRemindSpaceTime = 0;
			
			for( int i = 0 ; i < Map.GetInstance().RemindIndex.GetLength(0) ; i++ )
			{
				Map.GetInstance().MyElement[Map.GetInstance().RemindIndex[i,0],Map.GetInstance().RemindIndex[i,1]].GetComponent<Element>().PlayAnim( "laugh", 2 );
			}
		}
	}
	
	/// <summary>
	/// 没有消除时所有交换。 AllExchange
	/// </summary>
	public void BeginAllExchange()
	{
		Debug.Log( "无消除" );
		
		// Map has already reassigned the cells; the tiles then slide to them in AllExchangeUpdate.
		Map.GetInstance().AllExchange();
		
		LState = LogicState.AllExchange;
	}
	
	/// <summary>
	/// 状态全交换
	/// </summary>
	private void AllExchangeUpdate()
	{
		// Tiles are moved in local position space at EMoveSpeed·800 per second. Empty cells and
		// tiles that are not movable are skipped.
		bool isend = true;

		for( int i = 0 ; i < Map.GetInstance().MyElement.GetLength(0) ; i++ )
		{
			for( int j = 0 ; j < Map.GetInstance().MyElement.GetLength(1) ; j++ )
			{
				if( Map.GetInstance().MyElement[i,j] == null || !Map.GetInstance().MyElement[i,j].GetComponent<Element>().isMove )
				{
					continue;
				}

				// A tile counts as arrived within 0.2 local units, and only then are its EX and EY
				// set to the cell.
				if( Vector3.Distance( Map.GetInstance().MyElement[i,j].transform.localPosition, Map.GetInstance().MyPos[i,j].transform.localPosition ) > 0.2f )
				{
					isend = false;

					Map.GetInstance().MyElement[i,j].transform.localPosition = Vector3.MoveTowards(Map.GetInstance().MyElement[i,j].transform.localPosition, Map.GetInstance().MyPos[i,j].transform.localPosition , EMoveSpeed * 800 * Time.deltaTime );
				}
				else
				{
					Map.GetInstance().MyElement[i,j].transform.localPosition = Map.GetInstance().MyPos[i,j].transform.localPosition;
					Map.GetInstance().MyElement[i,j].GetComponent<Element>().EX = i;
					Map.GetInstance().MyElement[i,j].GetComponent<Element>().EY = j;
				}
			}
		}

		// When every tile has arrived the board goes to Idle and is scanned. That either starts a
		// Remove or, through Remind, shuffles again.
		if( isend )
		{
			Debug.Log( "交换完毕" );
			LState = LogicState.Idle;
			
			RemoveLogic();
		}
	}
	
	//////////////////////特殊状态
	
	
	
	public void DelayedSpecial( float time )
	{
		// Arms a one-shot timer; SpecialStateUpdate calls StarSpecialState when it runs out.
		SpecialDelayedTime = time;
		CurSpecialDelayedTime = 0;
		isSpecialDelayed = true;
	}
	
	private void SpecialStateUpdate()
	{
		// Without a pending delay, Special waits for MessageSpecialStateNum.
		if( isSpecialDelayed )
		{
			CurSpecialDelayedTime += Time.deltaTime;
			
			if( CurSpecialDelayedTime >= SpecialDelayedTime )
			{
				isSpecialDelayed = false;
				
				SpecialDelayedTime = 0;
				
				CurSpecialDelayedTime = 0;
				
				StarSpecialState();
			}
		}
	}
	
	public void StarSpecialState()
	{
		// Bonus-stage states in OverSpecialStateArray take precedence over the normal queues.
		if( OverSpecialStateArray.Count > 0 )
		{
			OverStarSpecialState();
		}
		else
		{
			NormalStarSpecialState();
		}
	}
	
	
	
	
	public void OverStarSpecialState()
	{
		// Fires every state of one chosen type at once and destroys them. When the array is empty,
		// the board drops.
		if( OverSpecialStateArray.Count == 0 )
		{
			ElementDrop();
			return ;
		}
		
		SpecialStateNum = 0;
		
		// Choice: FOUR if any is present, else FIVE if any, else TEN or ONE, whichever of those
		// two is seen last. {TEN, FIVE, TEN} picks FIVE, and {TEN, ONE} picks ONE.
		SPECIAL_TYPE index = SPECIAL_TYPE.NONE;
		
		for( int i = 0 ; i < OverSpecialStateArray.Count ; i++ )
		{
			if( ((GameObject)OverSpecialStateArray[i]).GetComponent<SpecialState>().index == SPECIAL_TYPE.FOUR )
			{
				index = SPECIAL_TYPE.FOUR;
				
				break;
			}
			else if( ((GameObject)OverSpecialStateArray[i]).GetComponent<SpecialState>().index == SPECIAL_TYPE.FIVE )
			{
				index = SPECIAL_TYPE.FIVE;
			}
			else if( ((GameObject)OverSpecialStateArray[i]).GetComponent<SpecialState>().index == SPECIAL_TYPE.TEN || ((GameObject)OverSpecialStateArray[i]).GetComponent<SpecialState>().index == SPECIAL_TYPE.ONE  )
			{
				if( index != SPECIAL_TYPE.FIVE )
				{
					index = ((GameObject)OverSpecialStateArray[i]).GetComponent<SpecialState>().index;
				}
			}
		}
		
		ArrayList ClearArray = new ArrayList();
		
		for( int i = 0 ; i < OverSpecialStateArray.Count ; i++ )
		{
			if( ((GameObject)OverSpecialStateArray[i]).GetComponent<SpecialState>().index == index )
			{
				
				SpecialState Temp = ((GameObject)OverSpecialStateArray[i]).GetComponent<SpecialState>();
				
				// If a tile still sits on the state's cell, its current type is recorded before
				// activation.
				if( Map.GetInstance().MyElement[Temp.EX,Temp.EY] != null )
				{
					Temp.CurElementIndex = Map.GetInstance().MyElement[Temp.EX,Temp.EY].GetComponent<Element>().EIndex;
				}
				
				Temp.ActivateState();
				
				ClearArray.Add( i );
				
				Destroy( Temp.gameObject );
			}
		}
		
		RemoveIndexList( OverSpecialStateArray, ClearArray );
	}
	
	public void NormalStarSpecialState()
	{
		// Fires one state per call: the priority queue first, then SpecialStateArray in order.
		// When both are empty, ST/BZ animations come next, otherwise the drop.
		if( SpecialStateArray.Count == 0 && PrioritySpecialStateArray.Count == 0 )
		{	
			if( BZQue.Count > 0 || STQue.Count > 0 )
			{
				LState = LogicState.STBZAnim;
				StartSTBZAnim();
			}
			else
			{
				ElementDrop();
			}
			
			return;
		}
		
		SpecialStateNum = 0;
		
		if( PrioritySpecialStateArray.Count > 0 )
		{
			GameObject tempS = (GameObject)PrioritySpecialStateArray.Dequeue();
			
			// A destroyed or missing entry is skipped with a 0.2 s delay before the next one.
			if( tempS == null )
			{
				DelayedSpecial( 0.2f );
				return ;
			}
			
			SpecialState Temp = tempS.GetComponent<SpecialState>();
			
			Temp.ActivateState();
			
			Destroy( Temp.gameObject );
		}
		else
		{
			
			if( (GameObject)SpecialStateArray[0] == null )
			{
				SpecialStateArray.RemoveAt( 0 );
				DelayedSpecial( 0.2f );
				
				return;
			}
			
			SpecialState Temp = ((GameObject)SpecialStateArray[0]).GetComponent<SpecialState>();
			
			SpecialStateArray.RemoveAt( 0 );
			
			Temp.ActivateState();
			// The state is deactivated and removed from MySpecialState right away, and the object
			// is destroyed only after 10 s.
			Temp.gameObject.SetActive( false );
			Map.GetInstance().MySpecialState[Temp.EX,Temp.EY] = null;
			Destroy( Temp.gameObject, 10.0f );

		}
	}
	
	public void MessageSpecialStateNum()
	{
		// Calls outside Special are ignored.
		if( LState != LogicState.Special )
			return;
		
		// Counts down to the next state. With SpecialStateNum at 3, two calls bring it to 1, and
		// the third starts the next state.
		if( SpecialStateNum > 1 )
		{
			SpecialStateNum--;
		}
		else
		{
			SpecialStateNum = 0;
			StarSpecialState();
		}
	}
	
	public void BeginOverPrize()
	{
		// Starts the leftover-step bonus once the level is won.
		CurAddSpecialTime = 0;
		
		LState = LogicState.OverPrize;
		
		isDistribution = false;
		
		// With steps left, tiles are picked now and handed out one at a time in OverPrizeUpdate.
		if( GameControl.GetInstance().GetResidueStep() > 0 )
		{
			isDistribution = true;
			DistributionNum = GameControl.GetInstance().GetResidueStep();
			AllDistributionNum = GameControl.GetInstance().GetResidueStep();
			RandomDistribution();
		}
		
		if( !isDistribution )
		{
			bool isEnd = false;
			
			for( int i = 0 ; i < Map.GetInstance().MySpecialState.GetLength(0) ; i++ )
			{
				for( int j = 0 ; j < Map.GetInstance().MySpecialState.GetLength(1) ; j++ )
				{
					if( Map.GetInstance().MySpecialState[i,j] != null )
					{
						isEnd = true;
						break;
					}
				}
				
				if( isEnd )
				{
					break;
				}
			}
			
			// No steps and no special states on the board: the win panel opens at once. If states
			// remain, the phase stays OverPrize, and OverPrizeUpdate calls SendMessageAddSpecial,
			// which fires them.
			if( !isEnd )
			{
				LState = LogicState.Idle;
				
				GameControl.GetInstance().EndPanelOpen( true );
			}
			
			
		}
	}
	
	private void RandomDistribution()
	{
		// One tile per remaining step. Draws are repeated until isAddSpecialState accepts one, so
		// enough eligible tiles must be on the board for the loop to finish.
		DistributionEle = new GameObject[GameControl.GetInstance().GetResidueStep()];
		
		for( int i = 0 ; i < DistributionEle.Length ; i++ )
		{
			GameObject temp = RandomElement();
			
			while( !isAddSpecialState( temp ) )
			{
				temp = RandomElement();
			}
			
			DistributionEle[i] = temp;
		}
	}

	private void DistributionSpecialState()
	{
		if( GameControl.GetInstance().GetResidueStep() > 0 )
		{
			// Spawns an AddSpecial object at the step label, parented under EffectsFather, and
			// hands it the target tile and the type to add.
			GameObject tempST = (GameObject)Instantiate( AddSpecialO );
			tempST.transform.position = GameControl.GetInstance().ResidueStepLabel.transform.position;
			tempST.transform.parent = Map.GetInstance().EffectsFather.transform;
			tempST.transform.localScale = Vector3.one;

			// Steps left count down, so tiles are taken in order. With 5 steps, the first call
			// uses index 0 and addedNum 0 (TEN), then index 1 (FOUR), then index 2 (FIVE). Later ones
			// get NONE.
			GameObject tempTag = DistributionEle[DistributionEle.Length - GameControl.GetInstance().GetResidueStep()];

			int addedNum = AllDistributionNum - GameControl.GetInstance().GetResidueStep();

			// Called after both reads above, so the index and addedNum use the step count from
			// before this call.
			GameControl.GetInstance().ResidueStepPlusOne();

			SPECIAL_TYPE tempIndex = SPECIAL_TYPE.NONE;

			switch( addedNum )
			{
			case 0:
				tempIndex = SPECIAL_TYPE.TEN;
				break;
			case 1:
				tempIndex = SPECIAL_TYPE.FOUR;
				break;
			case 2:
				tempIndex = SPECIAL_TYPE.FIVE;
				break;
			}

			tempST.GetComponent<AddSpecial>().BeginAdd( tempTag, tempIndex );
		}
	}
	
	private GameObject RandomElement()
	{
		// Random.Range with int bounds excludes the upper bound, so any cell can be drawn,
		// including an empty one.
		int i = Random.Range( 0, Map.GetInstance().MyElement.GetLength(0) );
		int j = Random.Range( 0, Map.GetInstance().MyElement.GetLength(1) );

		return Map.GetInstance().MyElement[i,j];
	}
	
	private bool isAddSpecialState( GameObject e )
	{
		// Rejects empty cells, cells that already have a special state, IsBK tiles, BZ/XG/ST
		// types, and tiles already picked. Unfilled slots in DistributionEle are null and never
		// equal e.
		if( e == null )
		{
			return false;
		}
		
		Element tEle = e.GetComponent<Element>();
		
		if( Map.GetInstance().MySpecialState[tEle.EX, tEle.EY] != null )
		{
			return false;
		}

		if( tEle.IsBK )
		{
			return false;
		}
		
		switch( tEle.EIndex )
		{
		case GAME_ELEMENT_TYPE.TYPE_BZ:
		case GAME_ELEMENT_TYPE.TYPE_XG:
		case GAME_ELEMENT_TYPE.TYPE_ST:
			return false;
		default :
			for( int i = 0 ; i < DistributionEle.Length ; i++ )
			{
				if( e.Equals( DistributionEle[i] ) )
				{
					return false;
				}
			}
			break;
		}
		
		return true;
	}
	
	public void SendMessageAddSpecial()
	{
		// Each call counts one finished handout. At zero the bonus picks one type of state from
		// the board: FOUR if any, else TEN, else FIVE. ONE is not looked for here.
		DistributionNum--;
		if( DistributionNum <= 0 )
		{
			DistributionNum = 0;
			isDistribution = false;
			
			SPECIAL_TYPE index = SPECIAL_TYPE.NONE;
			
			for( int i = 0 ; i < Map.GetInstance().MySpecialState.GetLength(0) ; i++ )
			{
				for( int j = 0 ; j < Map.GetInstance().MySpecialState.GetLength(1) ; j++ )
				{
					if( Map.GetInstance().MySpecialState[i,j] == null )
						continue;
					
					if( Map.GetInstance().MySpecialState[i,j].GetComponent<SpecialState>().index == SPECIAL_TYPE.FOUR )
					{
						index = SPECIAL_TYPE.FOUR;
						break;
					}
					else if( Map.GetInstance().MySpecialState[i,j].GetComponent<SpecialState>().index == SPECIAL_TYPE.TEN )
					{
						index = SPECIAL_TYPE.TEN;
					}
				}
				
				// The break above leaves only the inner loop, so this check ends the outer one.
				if( index == SPECIAL_TYPE.FOUR )
				{
					break;
				}
			}
			
			if( index == SPECIAL_TYPE.NONE )
			{
				for( int i = 0 ; i < Map.GetInstance().MySpecialState.GetLength(0) ; i++ )
				{
					for( int j = 0 ; j < Map.GetInstance().MySpecialState.GetLength(1) ; j++ )
					{
						if( Map.GetInstance().MySpecialState[i,j] == null )
							continue;
						
						if( Map.GetInstance().MySpecialState[i,j].GetComponent<SpecialState>().index == SPECIAL_TYPE.FIVE )
						{
							index = SPECIAL_TYPE.FIVE;
						}
					}
				}
			}
			
			// With no states left the level ends with the win panel.
			if( index == SPECIAL_TYPE.NONE )
			{
				Debug.Log( "触发状态结束" );

				GameControl.GetInstance().EndPanelOpen( true );
			}
			else
			{
				for( int i = 0 ; i < Map.GetInstance().MySpecialState.GetLength(0) ; i++ )
				{
					for( int j = 0 ; j < Map.GetInstance().MySpecialState.GetLength(1) ; j++ )
					{
						if( Map.GetInstance().MySpecialState[i,j] == null )
							continue;
						
						if( Map.GetInstance().MySpecialState[i,j].GetComponent<SpecialState>().index == index )
						{
							OverSpecialStateArray.Add( Map.GetInstance().MySpecialState[i,j] );
						}
					}
				}
				
				// Every state of the chosen type is queued, and they fire together in
				// OverStarSpecialState.
				LState = LogicState.Special;
				
				StarSpecialState();
			}
		}
	}
	
	/// <summary>
	/// 状态剩余步数随机转化特殊状态 OverPrize
	/// </summary>
	private void OverPrizeUpdate()
	{
		// While handing out, one special is given every AddSpecialTime seconds. Otherwise each
		// frame calls SendMessageAddSpecial, which is how the bonus ends when BeginOverPrize found
		// no steps.
		if( isDistribution )
		{
			CurAddSpecialTime += Time.deltaTime;
			
			if( CurAddSpecialTime >= AddSpecialTime )
			{
				DistributionSpecialState();
				
				CurAddSpecialTime = 0;
			}
		}
		else
		{
			SendMessageAddSpecial();
		}
	}
	
	public void BackIdle()
	{
		// Returns to Idle from any phase and destroys the prop effect object held by GameProp.
		LState = LogicState.Idle;

		Destroy( GameProp.GetInstance().PropEff );
	}

	public void StartSTBZAnim()
	{
		// Starts one queued animation per call, with ST before BZ. When both queues are empty it
		// goes on to special states or a drop.
		SDNum = 0;
		if( STQue.Count == 0 && BZQue.Count == 0 )
		{
			
			if( SpecialStateArray.Count > 0 || OverSpecialStateArray.Count > 0 )
			{
				LState = LogicState.Special;
				
				StarSpecialState();
			}
			else
			{
				ElementDrop();
			}
			
			return;
		}
		
		if( STQue.Count > 0 )
		{
			Element tEle = ((GameObject)STQue.Dequeue()).GetComponent<Element>();

			tEle.isActivate = false;

			// The animation name is built from the element type, the action and StateLevel.
			tEle.PlayAnim( tEle.EIndex.ToString() + "_rising" + tEle.StateLevel, 1 );

			// A level-0 ST creates four SD pieces, and SDNum waits for all four through
			// SendSDMessage.
			if( tEle.StateLevel == 0 )
			{
				SDNum = 4;

				Map.GetInstance().CreateSDToRandomPos( tEle.EX, tEle.EY, GameDropIndex, SDNum );
			}
		}
		else
		{
			Element tEle = ((GameObject)BZQue.Dequeue()).GetComponent<Element>();
			
			tEle.isActivate = false;
			
			tEle.PlayAnim( tEle.EIndex.ToString() + "_fire" + tEle.StateLevel, 1 );

			// A level-3 BZ is flagged IsBoom.
			if( tEle.StateLevel == 3 )
			{
				Debug.Log( "触发爆竹爆炸" );
				tEle.IsBoom = true;
			}
		}
	}
	
	public void BoomAnimOver( Element ele )
	{
		// Creates four HX pieces at the element's cell, then destroys the element; SendHXMessage
		// counts the pieces.
		HXNum = 4;
		Map.GetInstance().CreateHXToRandomPos( ele.EX, ele.EY, HXNum );
		Destroy( ele.gameObject );
	}
	
	public void SendSDMessage()
	{
		SDNum--;
		
		Debug.Log( "SDNum == " + SDNum );
		
		// After the last piece reports, the next queued animation starts.
		if( SDNum <= 0 )
		{
			SDNum = 0;
			StartSTBZAnim();
		}
	}
	
	public void SendHXMessage()
	{
		HXNum--;
		
		if( HXNum <= 0 )
		{
			HXNum = 0;
			StartSTBZAnim();
		}
	}

	public void StartNDAnim( int num )
	{
		// Anything that would leave NDAnim before the count ends must go through NLState;
		// RemoveLogic does this.
		NDAnimNum = num;
		LState = LogicState.NDAnim;
	}

	/// <summary>
	/// If the count ends while in NDAnim, the parked state is restored; back at Idle, the win/lose
	/// check runs as a settle without a fade runs it. If it ends during removal,
	/// RemoveUpdate is released instead.
	/// </summary>
	public void SendNDAnimMessage()
	{
		NDAnimNum --;
		
		if( NDAnimNum <= 0 )
		{
			NDAnimNum = 0;

			// Outside NDAnim the only waiter is a mixed ND group in RemoveUpdate, which is
			// released through isRemoveNDAnim.
			if( LState == LogicState.NDAnim )
			{
				LState = NLState;

				if( NLState == LogicState.Idle )
				{
					Remind();

					CheckOver();
				}
			}
			else
			{
				isRemoveNDAnim = false;
			}
		}
	}

	/// <summary>
	/// Win/lose is checked only in timed-out-free mode (not isSpeedType), outside the leftover-move
	/// bonus and only once Idle is reached: when a settle starts no ND fade, or when the fades it
	/// started end. A positive IsOver turns leftover moves into the bonus, and a negative one opens
	/// the fail panel.
	/// </summary>
	void CheckOver()
	{
		// IsOver is zero while the level is still open; positive and negative results are handled
		// below.
		if( !isOverPrize && !GameControl.GetInstance().isSpeedType && LState == LogicState.Idle && GameControl.GetInstance().IsOver() != 0 )
		{
			if( GameControl.GetInstance().IsOver() > 0 )
			{
				Debug.Log( "你赢了" );

				isOverPrize = true;
				
				BeginOverPrize();
			}
			else
			{
				Debug.Log( "你输了" );
				
				GameControl.GetInstance().EndPanelOpen( false );
			}
		}
	}

	public bool IsActiveCZZ( Element cur, Element click )
	{
		// True only for a non-ND CZZ paired with a non-ND SD, in either order. Two CZZs or two SDs
		// return false because the types must differ.
		if( cur.EIndex == GAME_ELEMENT_TYPE.TYPE_CZZ || cur.EIndex == GAME_ELEMENT_TYPE.TYPE_SD )
		{
			if( !cur.isND )
			{
				if( click.EIndex == GAME_ELEMENT_TYPE.TYPE_CZZ || click.EIndex == GAME_ELEMENT_TYPE.TYPE_SD )
				{
					if( !click.isND && cur.EIndex != click.EIndex )
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	void OnGUI()
	{
	}
}
