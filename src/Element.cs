/*
 * Represents one piece on the board grid, turning swipes into paired ClickMe calls and taps into
 * PlayLogic selections or prop use. Update drives four separate per-frame routines, each gated by
 * its own flag that a Begin method sets: delayed removal, the arc flight to a goal icon, sliding
 * into a merge point and the count label pulse. Init must run first, because it sets scale, grid
 * coordinates, GroupIndex and layer state. EX indexes the first dimension of Map.MyElement and EY
 * the second, so those fields and the Map array must agree. Score, goal counts and boss damage are
 * reported to GameControl and GameBoss at fixed points.
 */
using UnityEngine;

public class Element : MonoBehaviour {
    //-----------------------------------
    //元素
    //-------------------------------------
    public bool isMove;//元素是否可移动
    public float EWidth;	//元素宽度
    int lastID = -1;		//上一个手指ID
	/// <summary>
	/// A value of -1 means no press is recorded; ButtonDown stores the finger id, and ButtonUp
	/// compares it and always resets it to -1.
	/// </summary>
	int TouchID = -1;		//编号
    public float EHight;	//元素高度
    public int EX;//元素的坐标X，表示第几列元素
    public int EY;//元素的坐标Y，表示第几行元素
    public UIToggle myToggle;//元素附带的组件Toggle，用于交换元素和点击显示元素信息
    public GAME_ELEMENT_TYPE EIndex;//元素类型
    public int StateLevel;//元素动态展示级数，比如象国的级数，比如球的级数
    /// <summary>
    /// Two slots that hold -1 when the element belongs to no group; Init, RemoveSelf and a finished
    /// merge all reset both slots to -1.
    /// </summary>
    public int[] GroupIndex;//元素群体所拥有的元素数量
    public int DropIndex;//掉落的ID
    public bool IsManual; //是不是手动生成的
    public float DropTime;//下降的时间
    public bool isDrop;//是否下降
    public UISprite Shade;
    
    private Vector3 lastPos;//获取元素触摸位置
	/// <summary>
	/// The press point in world space, divided by the Map root scale so it is in the same units as
	/// the element's localPosition.
	/// </summary>
	private Vector3 DownPos;//

    //----------------------------------
    //元素动画
    //-------------------------------------
    public Animator eAnim;//元素上面的动画脚本组件,控制元素动画
    public UISprite uis;//元素上面的图片脚本组件，控制元素图片
    public int AnimNum;//动画的类型
    public string CurAnimName;//当前动画的名字
    
    //------------------------------------
    //元素移除效果
    //--------------------------------------
    private bool isNeedRemove;//是不是在等待元素回收的状态
    private float NeedWaitTime;//第一层等待的时间
    private float CurWaitTime;//当前第一层等待的时间
    /// <summary>
    /// Starts arcDis to the right of the goal point and is pulled toward it each frame while the
    /// element chases it, which bends the flight into a curve.
    /// </summary>
    private Vector3 NeedTargetPos;//元素的目标点(弧线顶点)
    private Vector3 OPos;//元素的原点
    public float arcDis;//弧线高度
    public float UpSpeed;//回收移动的速度
    public float arcPosMulriple;//弧线位置的速度倍率 arcDis/arcPosMulriple必须==UpSpeed 不然元素会往后挪
    
    private bool isWaitTimeRemove;//是不是在等待 执行移除自身的状态
    private float WaitTimeRemove;//等待的时间
    private float CurWaitTimeRemove;//当前等待的时间
    private bool IsInfor;//是否执行数组的信息清除
    
    //-----------------------------------
    //元素合组效果
    //-----------------------------------
    private bool isCompoud;//是不是在合组中
    private bool isCompoundTag;//是不是监听方的合组标志对象
    private GameObject CompoundTag;//合组标志对象
    /// <summary>
    /// On the merge target, the number of moving parts still expected; each arrival lowers it by
    /// one.
    /// </summary>
    private int CompoundNum;//合组数量
    public float CompoundSpeed;//合组速度
    
    //-------------------------------------
    //元素数量
    //--------------------------------------
    public int ElementNum;//元素数量
    public UILabel ElementNumLabel;//元素上面显示元素数量的组件
    
    //------------------------------------
    //元素背景煤球可激活状态
    //------------------------------------
    [HideInInspector]
    public bool isActivate;//是不是被激活
    public bool IsBK;//是不是背景里的元素
    public UISprite BK;//背景里的元素组件
    
    //-------------------------------------
    //元素数量动画
    //--------------------------------------
    private bool isNumAnim;//是不是数量动画状态
    private bool isNumAnimForword;//元素数量组件的缩放数量动画是往前方向的
    private float NumAnimSpeed;
    private float NumAnimMultiple;
    
    //-------------------------------------
    //元素SD移动
    //----------------------------------------------------------
    public TweenPosition ETP;
    public TweenScale ETS;
    
    //------------------------------------------
    //元素槽落雷炸弹元素横线和竖线，跳雷
    //------------------------------------------
    [HideInInspector]
    public bool IsBoom;//是不是雷
    
    //--------------------------------------------
    //加时道具
    //------------------------------------------------------
    public UISprite ND;
    public bool isND;
    
    //---------------------------------------------
    //加时道具时间+1
    //--------------------------------------------------
    public bool isPlus;
    public UISprite Plus;
    
    void Start() {
    
    }
    /// <summary>
    /// The timer and the four update routines run every frame in this order; each routine returns
    /// at once unless its own flag is set.
    /// </summary>
    void Update() {
        if (isDrop) {
            DropTime += Time.deltaTime;
        }
        //等待回收状态的提示
        NeedRemoveUpdate();
        WaitTimeRemoveUpdate();
        //合组状态的提示
        CompoudUpdate();
        //元素数量动画状态的提示
        NumAnimUpdate();
    }
    
    //----------------------------------------
    //初始化元素
    //--------------------------------------------
    public void Init(float W, float H, Vector3 pos, int X, int Y, int DropI, GAME_ELEMENT_TYPE index, GAME_LAYER_TYPE gameL) {
        // The scale is the requested size over the default size, e.g. W 100 with ElementDefaultW
        // 80 gives an x scale of 1.25. TYPE_ST and TYPE_BZ keep their current sprite here.
        EIndex = index;
        EWidth = W;
        EHight = H;
        transform.localScale = new Vector3(EWidth / GlobalData.ElementDefaultW, EHight / GlobalData.ElementDefaultH, 1);
        transform.localPosition = pos;
        EX = X;
        EY = Y;
        DropIndex = DropI;
        GroupIndex = new int[2];
        GroupIndex[0] = -1;
        GroupIndex[1] = -1;
        //设置元素数量1
        SetElementNum(1);
        switch(EIndex){
        case GAME_ELEMENT_TYPE.TYPE_XG:
            isMove = false;
            uis.spriteName = EIndex.ToString() + "_stay";//象国的第一种动画，不动状态
            break;
        case GAME_ELEMENT_TYPE.TYPE_ST:
            isMove = false;
            break;
        case GAME_ELEMENT_TYPE.TYPE_BZ:
            isMove = true;
            break;
        default:
            uis.spriteName = EIndex.ToString() + "_stay";
            isMove = true;
            break;
        }

        if (ND != null) {
            ND.spriteName = EIndex.ToString() + "_ND";
        }

        switch(gameL){
        case GAME_LAYER_TYPE.TYPE_BK:
            OpenGameStateBK();
            break;
        case GAME_LAYER_TYPE.TYPE_ZW:
            break;
        case GAME_LAYER_TYPE.TYPE_WN:
            // The TYPE_WN layer marks the element with ND, shows the boring sprite and plays
            // FadeND, which needs ND and its Animator to be present.
            SetND(true);
            uis.spriteName = EIndex.ToString() + "_boring";
            ND.GetComponent<Animator>().Play("FadeND");
            break;
        case GAME_LAYER_TYPE.TYPE_XQ:
            break;
        case GAME_LAYER_TYPE.TYPE_ZD:
            break;
        default:
            break;
        }
	}
	
	//-----------------------------------------------
	//当元素被点击时
	//-----------------------------------------------
	public void ClickMe(){
        // The early returns for Hammer and Rainbow leave the method before the prop count changes
        // and before PropEff is destroyed, so the prop stays armed for another target.
        do {
            //影响Toggle
            if (!isMove && myToggle != null) {
                myToggle.value = false;
            }
            //不影响Toggle
            if (PlayLogic.GetInstance().LState == PlayLogic.LogicState.Idle && isMove && GameControl.GetInstance().GameState == eGameState.Game) {
                PlayLogic.GetInstance().ElementClick(this);
            } else if (PlayLogic.GetInstance().LState == PlayLogic.LogicState.UsingProp) {
                //手动点击方式使用道具
                //1.提示动画消失
                Teaching tea = Teaching.GetInstance();
                // During a teaching step that waits for a prop, the arrow, the warning, the
                // teaching shade and the shade on every occupied grid cell are all turned off
                // before the prop acts.
                if (tea.isTeaching && tea.TeachData[tea.CurTeachIndex].NextT == NEXT_TYPE.UseProp) {
                    tea.SetArrow(false);
                    tea.SetWarn(false);
                    tea.SetTeachShade(false);
                    for (int i = 0; i < Map.GetInstance().MyElement.GetLength(0); i++) {
                        for (int j = 0; j < Map.GetInstance().MyElement.GetLength(1); j++) {
                            if (Map.GetInstance().MyElement[i, j] != null) {
                                Map.GetInstance().MyElement[i, j].GetComponent<Element>().SetShade(false);
                            }
                        }
                    }
                }
                //2.开始执行
                switch (GameProp.GetInstance().CurUsingProp) {
                    case PROP_TYPE.Hammer:
                        {
                            if (!IsBK) {
                                if (EIndex == GAME_ELEMENT_TYPE.TYPE_JDOne || EIndex == GAME_ELEMENT_TYPE.TYPE_YDTwo) {
                                    //在非背景情况下不可以用
                                    return;
                                }
                            }
                            GameMusic.GetInstance().PlaySound("Hammer");
                            GameProp.GetInstance().UseHammer(this);
                        }
                        break;
                    case PROP_TYPE.Rainbow:
                        {
                            if (!Map.GetInstance().IsNormalElement(EIndex)) {
                                //不是普通元素不可以用
                                return;
                            }
                            GameProp.GetInstance().UseRainbow(this);
                        }
                        break;
                    case PROP_TYPE.Bomb:
                        GameProp.GetInstance().UseBomb(this);
                        break;
                    case PROP_TYPE.ClearOneLine:
                        GameProp.GetInstance().UseClearOneLine(this);
                        break;
                    case PROP_TYPE.ClearThreeLine:
                        break;
                }
                //3.数量--
                GameProp.GetInstance().PropNum[(int)GameProp.GetInstance().CurUsingProp - 10]--;
                GameProp.GetInstance().PropCurUseNum[(int)GameProp.GetInstance().CurUsingProp - 10]++;
                if (!Teaching.GetInstance().isTeaching) {
                    ClassTools.UpdateBagProp(((int)GameProp.GetInstance().CurUsingProp).ToString(), (-1).ToString());
                }

                GameProp.GetInstance().ReDisplayProp();
                //4.删除道具动画
                Destroy(GameProp.GetInstance().PropEff);
            }
        } while (false);
    }
	
		//函数：按下事件
		//功能：得到按上按钮时按下的时间
		public void ButtonDown(){
		
			// Reads touch 0 only, so it expects a touch to be active when the press event arrives.
			TouchID = Input.GetTouch(0).fingerId;//获取手指编号
			DownPos = Camera.main.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position);
			DownPos.Set(DownPos.x / Map.GetInstance().root.localScale.x, DownPos.y / Map.GetInstance().root.localScale.y, DownPos.z / Map.GetInstance().root.localScale.z); 
		}
		
		 
		
		//函数：放开事件
		//功能：当放开按钮时计算出滑动距离和滑动方向
		
		public void ButtonUp(){
			// Only a release by the same finger that pressed counts; any other release just clears
			// TouchID below.
			if(TouchID == Input.GetTouch(0).fingerId){
				Vector3 UpPos = Camera.main.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position);
				UpPos.Set(UpPos.x / Map.GetInstance().root.localScale.x, UpPos.y / Map.GetInstance().root.localScale.y, UpPos.z / Map.GetInstance().root.localScale.z);   
				// Releases no farther than ControlSensitivity from the press point do nothing
				// here. The direction is then measured from the element's own localPosition, not
				// from the press point.
				if (Vector3.Distance(DownPos,UpPos) > Map.GetInstance().ControlSensitivity) {
						 
					//计算出滑动的方向
					//先将初始位置和 放手位置 的 x y 都归到 00 然后求得一个直角三角形 两个直角边就是
					//滑动的方向
					UpPos -= transform.localPosition;
					
					//计算出uppos和up的夹角
					float angle = Vector3.Angle(UpPos,Vector3.up);
					//夹角较小 向上
					if (angle <  Map.GetInstance().ElementSpace/2) {
						// An angle to Vector3.up below ElementSpace/2 means up, toward row EX-1;
						// for example, ElementSpace 90 accepts angles under 45 degrees. Over 135
						// degrees means down, and otherwise the sign of x picks left or right; an
						// x of exactly 0 does nothing. A swap is sent as two clicks, first on this
						// element and then on the neighbour.
						if(EX-1 >= 0){
							if(Map.GetInstance().MyElement[EX-1,EY] != null){
								ClickMe();
								Map.GetInstance().MyElement[EX-1,EY].GetComponent<Element>().ClickMe();
							}
						}
					}
					//夹角大于135 向下
					else if (angle > 135) {
						// Down is bounded by Map.temporaryLine, the current row count used for the
						// first index.
						if(EX+1 < Map.GetInstance().temporaryLine){
							if(Map.GetInstance().MyElement[EX+1,EY] != null){
								ClickMe();
								Map.GetInstance().MyElement[EX+1,EY].GetComponent<Element>().ClickMe();
							}
						}	
					} 
					else if (UpPos.x < 0) {
						if(EY-1 >= 0){
							if(Map.GetInstance().MyElement[EX,EY-1] != null){
								ClickMe();
								Map.GetInstance().MyElement[EX,EY-1].GetComponent<Element>().ClickMe();
							}
						}
					}
					else if (UpPos.x > 0) {
						// Right is bounded by Map.temporaryRank, which limits the second index.
						if(EY+1 < Map.GetInstance().temporaryRank){
							if(Map.GetInstance().MyElement[EX,EY+1] != null){
								ClickMe();
								Map.GetInstance().MyElement[EX,EY+1].GetComponent<Element>().ClickMe();
							}
						}
					}
					
				}
			
			}
		
			TouchID =-1;
		}
		//函数：修改元素动画
		//功能：统一修改动画名，AnimName动画名，num动画数量
		public void PlayAnim(string AnimName, int num){
            //在背景状态不播放动画
            if (!IsBK) {
                // Animations only change in the Game or Start state, and never for background
                // elements.
                if (GameControl.GetInstance().GameState == eGameState.Game || GameControl.GetInstance().GameState == eGameState.Start) {
                    //记录当前名字
                    CurAnimName = AnimName;
                    //如果是over说明它死了,播放它自己的消除动画
                    switch (CurAnimName) {
                        // over adds the score for ElementNum now; the sprite is left alone, and
                        // AnimOver destroys the object when the clip ends.
                        case "over":
                            GameControl.GetInstance().AddIntegral(EIndex, ElementNum);
                            break;
                        case "click":
                            // The Animator bool with the same name as the animation is cleared;
                            // stay is the only name that skips this.
                            eAnim.SetBool(CurAnimName, false);
                            break;
                        default:
                            if (CurAnimName != "stay") {
                                eAnim.SetBool(CurAnimName, false);
                            }
                            //当不是合组元素时候修改图片为相应的动画图片
                            if (Map.GetInstance().IsCompoundElement(EIndex)) {
                                //合组元素没有UIsprite
                            } else {
                                if (uis != null) {
                                    // Elements marked ND always show the boring sprite, whatever
                                    // animation is asked for.
                                    if (isND) {
                                        uis.spriteName = EIndex.ToString() + "_boring";
                                        break;
                                    } else {
                                        uis.spriteName = EIndex.ToString() + "_" + AnimName;
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                    //当是球或吧嗞且动画名字不是特定动画名字的时候 修改动画
                    if (EIndex == GAME_ELEMENT_TYPE.TYPE_ST || EIndex == GAME_ELEMENT_TYPE.TYPE_BZ) {
                        // ST and BZ change Animator state only for their own clip names; the
                        // shared expression names change only the sprite. Every other type plays a
                        // shared state, e.g. laugh becomes element_01_laugh.
                        if (AnimName == "amazing" || AnimName == "laugh" || AnimName == "stay" || AnimName == "boring" || AnimName == "over" || AnimName == "click") {
                            //不修改
                        } else {
                            eAnim.Play(AnimName, 0, 0f);
                        }
                    } else {
                        eAnim.Play("element_01_" + AnimName, 0, 0f);
                    }


                    AnimNum = num;
                }
            }
		}
		
		//函数：动画结束
		//功能：动画片段结束的事件按当前动画名继续:over回收自身,球和吧嗞继续播放队列,吧嗞第3级爆炸
		public void AnimOver(){
			// An animation event calls this at the end of a clip. The grid cell is cleared only if
			// it still holds this object, because a dropped element may already sit in it.
			if (CurAnimName == "over") {
				if (Map.GetInstance().MyElement[EX, EY] == gameObject) {
					Map.GetInstance().MyElement[EX, EY] = null;
				}
				Destroy(gameObject);
			} else if (IsBoom) {
				// Exploding elements pass control to PlayLogic.BoomAnimOver instead of advancing
				// the ST/BZ queue.
				PlayLogic.GetInstance().BoomAnimOver(this);
			} else if (CurAnimName != EIndex.ToString() + "_rising0") {
				// ST rising 0 goes on when its SD pieces report.
				PlayLogic.GetInstance().StartSTBZAnim();
			}
		}
		//函数：停止动画
		//功能：将动画脚本的速度设置为0
		public void StopAnim(){
			// Used while the element is in the background layer, to freeze its animation until
			// CloseGameStateBK restarts it.
			eAnim.speed = 0;
		}
		//函数:继续动画
		//功能:将动画脚本的速度设置为1(原速度)
		public void ContinueAnim(){
			eAnim.speed = 1;
		}
		//函数开始下降
		//功能：给isDrop赋值为true，方便下降计时
		public void BeginDrop(){
			isDrop = true;
			DropTime = 0;
		}
		
		/// <summary>
		/// Starts the drop timer at v seconds instead of 0, so this element counts as if it had
		/// been falling for that long.
		/// </summary>
		public void BeginDrop(float v){
			isDrop = true;
			DropTime = v;
		}
		//函数：结束下降
		//功能：给isdrop赋值为false，方便下降计时，当方位为止时调用.
		public void EndDrop(){
			isDrop = false;
			DropTime = 0;
		}
    //-------------------------------------------------
    //元素消除动画
    //--------------------------------------------------
    //函数:开始等待回收
    //功能:将isNeedRemove设置为true，让元素处于等待回收状态
    public void BeginNeedRemove(Vector3 pos, float waitTime) {
        //记分
        GameControl.GetInstance().AddIntegral(EIndex, ElementNum);
        // Score is added before the flight starts. OPos is the goal icon position, and the chase
        // point starts arcDis to its right.
        isNeedRemove = true;
        //从上往下的弧线
        NeedTargetPos = pos;
        //从左往右的弧线
        NeedTargetPos = pos + new Vector3(arcDis, 0, 0);
        OPos = pos;
        NeedWaitTime = waitTime;
        //调整层级
        if (uis != null) {
            // A sprite depth of 6 lifts the flying element above board sprites with a lower depth.
            uis.depth = 6;
        }
        // Real boss health drops now, at take-off; shown health and the goal count drop on arrival
        // in NeedRemoveUpdate.
        GameControl.GetInstance().NeedNumRemove(EIndex, ElementNum);
        if (GameBoss.GetInstance().isBossLevel) {
            GameBoss.GetInstance().BossHpReduce(EIndex, ElementNum, false);
        }
    }

    public void BeginWaitTimeRemove(float waitTime, bool isInfor) {
        // IsInfor picks whether the timed removal only clears the element's PlayLogic entry or
        // also plays the over animation.
        isWaitTimeRemove = true;
        WaitTimeRemove = waitTime;
        IsInfor = isInfor;
    }
    //函数:时间到了移动自身
    private void WaitTimeRemoveUpdate() {
        // Both branches clear the element's PlayLogic entry; only the second also plays over,
        // which ends in AnimOver destroying the object.
        if (isWaitTimeRemove) {
            CurWaitTimeRemove += Time.deltaTime;
            if (CurWaitTimeRemove >= WaitTimeRemove) {
                isWaitTimeRemove = false;
                if (IsInfor) {
                    PlayLogic.GetInstance().ElementRemoveInfor(gameObject);
                } else {
                    PlayLogic.GetInstance().ElementRemoveInfor(gameObject);
                    PlayAnim("over", 1);
                }
            }
        }
    }

    //函数：等待结束回收
    //功能：改变元素的位置，将自身移动到指定的方向范围.playlogic执行该命令
    private void NeedRemoveUpdate() {
        // Nothing moves until NeedWaitTime has passed. After that, the element chases
        // NeedTargetPos at UpSpeed while that point slides toward OPos at UpSpeed*arcPosMulriple.
        // For example, with arcDis 200, arcPosMulriple 0.5 and UpSpeed 400, the point moves 200
        // units per second and reaches OPos after 1 s.
        if (isNeedRemove) {
            CurWaitTime += Time.deltaTime;
            if (CurWaitTime >= NeedWaitTime) {
                // Scale shrinks toward 80% of the element's size at 0.2 per second. The z target is
                // recomputed from the current z every frame.
                transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(EWidth / GlobalData.ElementDefaultW * 0.8f, EHight / GlobalData.ElementDefaultH * 0.8f, transform.localScale.z * 0.8f), 0.2f * Time.deltaTime);
                //朝目标位置移动
                NeedTargetPos = Vector3.MoveTowards(NeedTargetPos, new Vector3(OPos.x, OPos.y, OPos.z), UpSpeed * arcPosMulriple * Time.deltaTime);
                //如果与目标比例相近则设置为目标比例
                if (Vector3.Distance(transform.localScale, new Vector3(EWidth / GlobalData.ElementDefaultW * 0.8f, EHight / GlobalData.ElementDefaultH * 0.8f, transform.localScale.z * 0.8f)) < 1) {
                    transform.localScale = new Vector3(EWidth / GlobalData.ElementDefaultW * 0.8f, EHight / GlobalData.ElementDefaultH * 0.8f, transform.localScale.z * 0.8f);
                }
                //如果与目标位置相近则设置为目标位置
                if (Vector3.Distance(NeedTargetPos, new Vector3(OPos.x, OPos.y, OPos.z)) < 1) {
                    // Once the chase point is within 1 unit of the goal, it snaps to the goal so
                    // that the arrival check below can succeed.
                    NeedTargetPos = OPos;
                }
                //朝目标位置移动
                Vector3 pos = Vector3.MoveTowards(transform.localPosition, NeedTargetPos, UpSpeed * Time.deltaTime);
                //设置元素位置为移动中的位置
                transform.localPosition = pos;
                //移动结束
                if (Vector3.Distance(transform.localPosition, NeedTargetPos) < 1) {
                    // On arrival, boss levels lower the shown health and play the hit animation; other
                    // levels count the goal. Then the object is destroyed.
                    if (GameBoss.GetInstance().isBossLevel) {
                        GameBoss.GetInstance().BossHpReduce(EIndex, ElementNum, true);
                        GameBoss.GetInstance().BossPlayAnim(BOSS_ANIM_TYPE.behit.ToString());
                    } else {
                        GameControl.GetInstance().EVerifyAndRemove(EIndex, ElementNum);
                    }
                    GameMusic.GetInstance().PlaySound("Collect");
                    isNeedRemove = false;
                    Destroy(gameObject);
                }
            }
        }
    }
    //-------------------------------------------
    //元素合组动画
    //---------------------------------------------
    //元素合组
    public void BeginCompound(bool isCTag, GameObject CTag, int CNum) {
        // Both the merge target and each moving part add score. Moving parts keep CTag and ignore
        // CNum; the target keeps CNum and ignores CTag.
        GameControl.GetInstance().AddIntegral(EIndex, ElementNum);
        isCompoundTag = isCTag;
        if (!isCompoundTag) {
            isCompoud = true;
            CompoundTag = CTag;
        } else {
            CompoundNum = CNum;
        }

    }
    //合组标志告诉父母有一个元素到达
    public void SendCompoundMessage() {

        // At zero, the type evolves only while PlayLogic is merging or a prop is in use; otherwise
        // the count stays at or below zero and nothing changes.
        CompoundNum--;
        if (CompoundNum <= 0) {
            //判断PlayLogic是否处于合成阶段,是则初始化标志,不是则表示遇到混合道具情况
            if (PlayLogic.GetInstance().isCompound || PlayLogic.GetInstance().LState == PlayLogic.LogicState.UsingProp) {
                CompoundNum = 0;
                EIndex = CompoudEvolution(EIndex);
            if (uis != null) {
				uis.spriteName = EIndex.ToString() + "_stay";
			}
                //两个搜到一起合并的时候 删除一个
                if (EIndex == GAME_ELEMENT_TYPE.TYPE_JDTwo || EIndex == GAME_ELEMENT_TYPE.TYPE_YDThree) {
                    // A merge that produces TYPE_JDTwo or TYPE_YDThree removes the new element at
                    // once, with no delay.
                    RemoveSelf(false, 0);
                }
                GroupIndex[0] = -1;
                GroupIndex[1] = -1;
                PlayLogic.GetInstance().isCompound = false;
            }
        }
    }
    //函数:元素合组
    //功能:元素向合组点移动
    private void CompoudUpdate() {
        if (isCompoud) {
            // MoveTowards lands exactly on the target once it is within one step, so the exact
            // distance test against 0 below does fire. The target object must stay alive until
            // every part arrives.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, CompoundTag.transform.localPosition, CompoundSpeed * Time.deltaTime);
            if (Vector3.Distance(transform.localPosition, CompoundTag.transform.localPosition) == 0) {
                isCompoud = false;
                // The target is told about the arrival before this part is removed, so the last
                // arrival triggers the evolution first.
                CompoundTag.GetComponent<Element>().SendCompoundMessage();
                //删除自己
                PlayLogic.GetInstance().ElementRemove(this.gameObject);
            }
        }
    }
    //元素合组进化
    private GAME_ELEMENT_TYPE CompoudEvolution(GAME_ELEMENT_TYPE ET) {
        // Evolution follows fixed chains, e.g. JD to JDOne to JDTwo, and YD through YDOne and
        // YDTwo to YDThree. Any other input logs a warning and returns TYPE_NONE.
        switch (ET) {
            case GAME_ELEMENT_TYPE.TYPE_JD:
                return GAME_ELEMENT_TYPE.TYPE_JDOne;
            case GAME_ELEMENT_TYPE.TYPE_JDOne:
                return GAME_ELEMENT_TYPE.TYPE_JDTwo;
            case GAME_ELEMENT_TYPE.TYPE_YD:
                return GAME_ELEMENT_TYPE.TYPE_YDOne;
            case GAME_ELEMENT_TYPE.TYPE_YDOne:
                return GAME_ELEMENT_TYPE.TYPE_YDTwo;
            case GAME_ELEMENT_TYPE.TYPE_YDTwo:
                return GAME_ELEMENT_TYPE.TYPE_YDThree;
        }

        Debug.LogWarning("进化源错误！！ " + ET.ToString());
        return GAME_ELEMENT_TYPE.TYPE_NONE;
    }
    //--------------------------------------------
    //元素数量
    //----------------------------------------------
    //函数:元素数量改变
    //功能:改变元素数量
    public void SetElementNum(int n) {
        // A count of 1 blanks the label. Any other value, including 0, shows the number and starts
        // the pulse with speed 20 and peak scale 2.8.
        if (n == 1) {
            ElementNum = n;
            //如果存在数量显示
            if (ElementNumLabel != null)
                ElementNumLabel.text = System.String.Empty;
        } else {
            ElementNum = n;
            //如果存在数量显示
            if (ElementNumLabel != null)
                ElementNumLabel.text = n.ToString();
            BeginNumAnim(20, 2.8f);
        }
    }
    //元素激活情况
    public void ActivateAround() {
        // Triggered when a neighbouring clear reaches this element. The listed plain types add 1
        // to the Map count at their own cell, but only when they are not in the background layer.
        switch (EIndex) {
            //如果激活元素是可激活的元素
            case GAME_ELEMENT_TYPE.TYPE_KG:
            case GAME_ELEMENT_TYPE.TYPE_XHS:
            case GAME_ELEMENT_TYPE.TYPE_SD:
            case GAME_ELEMENT_TYPE.TYPE_TY:
            case GAME_ELEMENT_TYPE.TYPE_QZ:
            case GAME_ELEMENT_TYPE.TYPE_NHT:
                //非背景层元素激活时才不是背景层元素  
                if (!IsBK)
                    Map.GetInstance().AddNum(EX, EY, 1);
                break;
            case GAME_ELEMENT_TYPE.TYPE_BZ:
            case GAME_ELEMENT_TYPE.TYPE_XG:
            case GAME_ELEMENT_TYPE.TYPE_ST:
                // Each activation raises XG by one level. Levels 1 and 2 create the boom effect; a
                // third activation clamps the level at 2 and removes the element, flying it to a
                // goal icon if one matches or playing over if not.
                if (EIndex == GAME_ELEMENT_TYPE.TYPE_XG) {
                    //象国的级数在激活时会被相邻元素激活
                    //所以选则计数而不是赋值
                    StateLevel++;
                    //增加分数
                    GameControl.GetInstance().AddIntegral(EIndex, ElementNum);
                    //象国音效 Ce-Li
                    GameMusic.GetInstance().PlaySound("Ce-Li");
                    //象国动态展示过程为 x->1->2->消除
                    //超出部分处理为消除
                    if (StateLevel > 2) {
                        //以防 继续增大级数
                        //和消除时的动画不出问题
                        //这里强制执行级数为2
                        StateLevel = 2;
                        // EVerify returns -1 when no goal slot takes this type; otherwise it
                        // returns the slot whose icon position becomes the flight target.
                        if (GameControl.GetInstance().EVerify(EIndex, isND) != -1) {
                            int NeedIndex = GameControl.GetInstance().EVerify(EIndex, isND);
                            Vector3 NeedP = GameControl.GetInstance().GetNeedPos(NeedIndex);
                            //将数组设置为-1表示您们可以摆脱我了，用吧，象国
                            PlayLogic.GetInstance().ElementRemoveInfor(this.gameObject);
                            //设置真实的元素回收必须动作
                            BeginNeedRemove(NeedP, 0);
                        } else {
                            PlayAnim("over", 1);
                        }
                    }
                    //象国激活时先延迟一点时间播放动画
                    //此时播放的是爆炸动画
                    //爆炸后播放 消除
                    else {
                        Map.GetInstance().CreateEffect(EffectEnum.XG_Boom, EX, EY);
                    }
                }
                if (EIndex == GAME_ELEMENT_TYPE.TYPE_BZ) {
                    // isActivate lets BZ advance only once; its level climbs 0 to 1 to 2 to 3 and
                    // stays at 3, then the element queues for PlayLogic.
                    if (!isActivate) {
                        isActivate = true;
                        //级数+1
                        StateLevel++;
                        //0->1->2->3
                        if (StateLevel >= 3) {
                            StateLevel = 3;
                        }
                        //注意 无论是吧嗞还是球 动态级数都是先激活再在队列的行列激活
                        //而象国都是先但队列行列激活再自身被激活
                        PlayLogic.GetInstance().BZQue.Enqueue(this.gameObject);
                    }
                }
                if (EIndex == GAME_ELEMENT_TYPE.TYPE_ST) {
                    //针对党的子元素球而言
                    //被激活过就不激活了
                    if (!isActivate) {
                        // ST also advances only once, and its level wraps from 3 back to 0.
                        isActivate = true;
                        //级数+1
                        StateLevel++;
                        //当球到达级数3表示是可爱无敌 收集球->级数变为 0
                        if (StateLevel > 2) {
                            StateLevel = 0;
                        }
                        PlayLogic.GetInstance().STQue.Enqueue(this.gameObject);
                    }
                }
                //吧嗞有三种结果0表示自己永远消失另外两种表示
                //通过修改动画图片决定
                if (uis != null) {
                    // The sprite name shows the level, e.g. TYPE_BZ_2; XG levels get the same
                    // naming.
                    uis.spriteName = EIndex.ToString() + "_" + StateLevel;
                }
                break;

        }

    }
    //--------------------------------------
    //从自身角度进行的元素删除
    //-------------------------------------------
    public void RemoveSelf(bool isTen, int i) {
        // When a goal slot matches and the game is not in speed mode, the element flies to that
        // goal icon; otherwise it plays over in place. Background elements only lose their
        // background state on either path, and merge types survive except the just-formed JDTwo
        // and YDThree.
        if (GameControl.GetInstance().EVerify(EIndex, isND) != -1 && !GameControl.GetInstance().isSpeedType) {
            int NeedIndex = GameControl.GetInstance().EVerify(EIndex, isND);
            if (IsBK) {
                CloseGameStateBK();
            } else {
                //判断自身是不是合组元素(除了刚组成的元素)不消除
                if (!Map.GetInstance().IsCompoundElement(EIndex) || EIndex == GAME_ELEMENT_TYPE.TYPE_JDTwo || EIndex == GAME_ELEMENT_TYPE.TYPE_YDThree) {
                    //告诉PlayLogic 移除元素消除数组中的自身
                    PlayLogic.GetInstance().ElementRemoveInfor(this.gameObject);
                    //设置真实的元素回收必须动作
                    Vector3 NeedP = GameControl.GetInstance().GetNeedPos(NeedIndex);
                    //设置个视延迟 收集动画
                    if (isTen) {
                        BeginNeedRemove(NeedP, 0);
                    } else {
                        // Delays are staggered by position, e.g. RemoveSpaceTimeSingle 0.1 with i
                        // 3 starts the flight after 0.3 s; isTen starts it at once.
                        BeginNeedRemove(NeedP, PlayLogic.GetInstance().RemoveSpaceTimeSingle * i);
                    }
                    if (GameControl.GetInstance().isSpeedType && SpeedType.GetInstance().UseEleAdd) {
                        SpeedType.GetInstance().CurTimeUpAdd(ElementNum);

                    }
                    if (GameControl.GetInstance().isSpeedType && SpeedType.GetInstance().UsePlus && isPlus) {
                        SpeedType.GetInstance().CurTimeUpAdd();
                    }
                }
            }
        } else {
            if (IsBK) {
                CloseGameStateBK();
            } else {//判断自身是不是合组元素(除了刚组成的元素)不消除
                if (!Map.GetInstance().IsCompoundElement(EIndex) || EIndex == GAME_ELEMENT_TYPE.TYPE_JDTwo || EIndex == GAME_ELEMENT_TYPE.TYPE_YDThree) {
                    //告诉PlayLogic 移除元素消除数组中的自身
                    PlayLogic.GetInstance().ElementRemoveInfor(this.gameObject);
                    PlayAnim("over", 1);
                    // In speed mode, time is added for each unit of ElementNum, plus one extra
                    // bonus when the element carries the plus mark and UsePlus is on.
                    if (GameControl.GetInstance().isSpeedType) {
                        SpeedType.GetInstance().CurTimeUpAdd(ElementNum);
                    }
                    if (GameControl.GetInstance().isSpeedType && SpeedType.GetInstance().UsePlus && isPlus) {
                        SpeedType.GetInstance().CurTimeUpAdd();
                    }
                }
            }
        }
        
        // The group slots are reset on every path, including the one where the element stays on
        // the board.
        GroupIndex[0] = -1;
        GroupIndex[1] = -1;
    }
    //-------------------------
    //背景状态的元素状态表示
    //-------------------------------
    //当这个元素是背景状态，用来初始化
    //调用OpenGameStateBK
    public void OpenGameStateBK() {
        // Background elements cannot be moved, show the BK overlay, hold a count of 1 and have
        // their animation frozen.
        isMove = false;
        IsBK = true;
        if (BK != null)
            BK.gameObject.SetActive(true);
        SetElementNum(1);
        StopAnim();
    }

    //当这种背景元素被被激活，打开这个开关
    public void CloseGameStateBK() {
        // Reverses OpenGameStateBK, and also plays the Ice sound and a crush effect at the
        // element's grid cell.
        GameMusic.GetInstance().PlaySound("Ice");
        isMove = true;
        IsBK = false;
        if (BK != null)
            BK.gameObject.SetActive(false);
        Map.GetInstance().CreateEffect(EffectEnum.BKCrush, EX, EY);
        ContinueAnim();
    }

    //元素数量动画
    public void BeginNumAnim(float numS, float numM) {
        // Starts the pulse from the label's current scale. NumAnimUpdate uses ElementNumLabel
        // without a null check, so the pulse expects the label to exist.
        isNumAnim = true;
        isNumAnimForword = true;
        NumAnimSpeed = numS;
        NumAnimMultiple = numM;
    }

    private void NumAnimUpdate() {
        if (isNumAnim) {
            if (isNumAnimForword) {
                // Each frame covers speed*deltaTime of the remaining gap, e.g. 20*0.016 gives
                // about a third. The two-argument Vector3 targets a z of 0.
                ElementNumLabel.transform.localScale = Vector3.Lerp(ElementNumLabel.transform.localScale, new Vector3(NumAnimMultiple, NumAnimMultiple), NumAnimSpeed * Time.deltaTime);
                if (Vector3.Distance(ElementNumLabel.transform.localScale, new Vector3(NumAnimMultiple, NumAnimMultiple)) < 0.05f) {
                    isNumAnimForword = false;
                }
            } else {
                // After the peak is reached, the scale eases back to 2 and snaps to exactly 2 once
                // it is within 0.05.
                ElementNumLabel.transform.localScale = Vector3.Lerp(ElementNumLabel.transform.localScale, new Vector3(2, 2), NumAnimSpeed * Time.deltaTime);
                if (Vector3.Distance(ElementNumLabel.transform.localScale, new Vector3(2, 2)) < 0.05f) {
                    isNumAnimForword = true;
                    isNumAnim = false;
                    ElementNumLabel.transform.localScale = new Vector3(2, 2);
                }
            }
        }
    }
    //------------------------------------------
    //SD移动
    //------------------------------------------------
    public void BeginToTagPos(Vector3 tag) {

        // Sets up both tweens from the current position and scale: they move the element to tag
        // and grow it by half again.
        ETP.from = transform.localPosition;
        ETP.to = tag;

        ETS.from = transform.localScale;
        ETS.to = transform.localScale * 1.5f;
        //播放放大动画
        ETP.PlayForward();
        ETS.PlayForward();

    }

    public void SendSdMessage() {
        // EX and EY must already name the destination cell. Whatever object is there is destroyed
        // and replaced by this one, then scale and position are restored and the tweens are turned
        // off.
        Destroy(Map.GetInstance().MyElement[EX, EY].gameObject);
        Map.GetInstance().MyElement[EX, EY] = this.transform.gameObject;
        PlayLogic.GetInstance().SendSDMessage();
        transform.localScale = ETS.from;
        transform.localPosition = ETP.to;
        ETP.enabled = false;
        ETS.enabled = false;
    }

    public void SetND(bool have) {
        if (have) {
            isND = true;
        } else {
            isND = false;
        }
    }
    public void SetPlus(bool tf) {
        isPlus = tf;
        // Plus must be assigned, because it is used without a null check.
        Plus.gameObject.SetActive(tf);
    }
    public void SetShade(bool tf) {
        // Elements without a Shade sprite ignore the call.
        if (Shade == null) {
            return;
        }
        if (tf) {
            Shade.gameObject.SetActive(true);
        }
        else {
            Shade.gameObject.SetActive(false);
        }
    }
}
