/*
 * Runs the effect of one special piece at EX, EY on the Map grid, chosen by index. FIVE and FOUR
 * roll a percentage for each cell and send drag-tail effects from the special to matching pieces,
 * adding the launched count to PlayLogic.SpecialStateNum. TEN clears the row and column through
 * EX, EY, and ONE clears cells along the first index EX. FIVE and TEN queue specials on the cells
 * they hit into PlayLogic's priority queue instead of firing them at once. FIVE and FOUR call
 * DelayedSpecial(0.3f) only when SpecialStateNum is zero; TEN and ONE always call it.
 */
using System;
using UnityEngine;

public class SpecialState : MonoBehaviour
{
    /// <summary>
    /// EX and EY index MyElement's first and second dimensions; the cell at EX, EY is the special's
    /// own cell.
    /// </summary>
    public int EX; //活动特殊素材的坐标
    public int EY;
    public SPECIAL_TYPE index; //特殊素材类型
    public GAME_ELEMENT_TYPE CurElementIndex; //当前接触特殊素材的素材类型index
    /// <summary>
    /// Percentage. FIVE picks a cell when a roll of 1 to 100 is at most this value, so 30 gives 30
    /// in 100. FOUR needs the roll to be below it, so 30 gives 29 in 100.
    /// </summary>
    public int Probability; //概率
    /// <summary>
    /// Read as [min, max) by the int overload of Random.Range, so {2, 5} adds 2, 3 or 4. FOUR needs
    /// at least two entries.
    /// </summary>
    public int[] FourInterval; //四连特殊

    public void ActivateState()
    {
		int changeNum = 0;
        /////Five/////
        switch (index)
        {
            case SPECIAL_TYPE.FIVE:
                // A compound type is swapped for random entries of NormalRandomElementType until a
                // non-compound one comes up, so the match below compares against a plain type.
                while (Map.GetInstance().IsCompoundElement(CurElementIndex))
                    CurElementIndex = Map.GetInstance().NormalRandomElementType[UnityEngine.Random.Range(0, Map.GetInstance().NormalRandomElementType.Length)];
                for (int i = 0; i < Map.GetInstance().MyElement.GetLength(0); i++) //遍历每个元素
                    for (int j = 0; j < Map.GetInstance().MyElement.GetLength(1); j++)
                    {
                        if (Map.GetInstance().MyElement[i, j] != null)
                        {
                            // The roll is made for every occupied cell, the special's own cell
                            // included, so each occupied cell uses one random draw whether or not
                            // it matches.
                            bool isPicked = UnityEngine.Random.Range(1, 101) <= Probability;
                            if (!(i == EX && j == EY))//排除自身
                            {
                                if (Map.GetInstance().MyElement[i, j].GetComponent<Element>().EIndex == CurElementIndex && isPicked && !Map.GetInstance().MyElement[i, j].GetComponent<Element>().IsBK && !Map.GetInstance().MyElement[i, j].GetComponent<Element>().isND)
                                {
                                    // The effect starts at the special's cell and flies to the
                                    // target. changeNum counts how many effects were launched.
                                    GameObject ef = Map.GetInstance().CreateEffect(EffectEnum.FourAndFive, EX, EY);
                                    ef.GetComponent<DragTail>().BeginEffect(Map.GetInstance().MyElement[i, j].transform.localPosition, 6, 0, 0, i, j);
									changeNum++;
                                    //加入特殊列队
                                    // The special of a cell this clears is queued, not fired here,
                                    // so it runs after this one.
                                    if (Map.GetInstance().MySpecialState[i, j] != null)
                                    {
                                        PlayLogic.GetInstance().PrioritySpecialStateArray.Enqueue(Map.GetInstance().MySpecialState[i, j]);
                                    }
                                }
                            }
                            // The special's own cell is removed at once rather than by an effect,
                            // and it is not counted in changeNum. It still needs the same type
                            // match, roll and flags.
                            if (i == EX && j == EY)//是自身则自己消除
                            {
                                if (Map.GetInstance().MyElement[i, j].GetComponent<Element>().EIndex == CurElementIndex && isPicked && !Map.GetInstance().MyElement[i, j].GetComponent<Element>().IsBK && !Map.GetInstance().MyElement[i, j].GetComponent<Element>().isND)
                                    Map.GetInstance().MyElement[i, j].GetComponent<Element>().RemoveSelf(true, 0);
                            }
                        }
                    }

                GameMusic.GetInstance().PlaySound("Rainbow");
				// Launched effects are added to SpecialStateNum. When the total is still zero,
				// nothing was launched and nothing is pending, so the next special is scheduled
				// here straight away.
				PlayLogic.GetInstance().SpecialStateNum += changeNum;
				if(PlayLogic.GetInstance().SpecialStateNum == 0) {
                    Debug.Log("五连特殊" + CurElementIndex);
					PlayLogic.GetInstance().DelayedSpecial(0.3f);
                }
                break;
                /////Four/////
            case SPECIAL_TYPE.FOUR:
                // isDVerify holds when CurElementIndex itself passes EVerify with the isND flag
                // false and is not compound. It then targets only pieces of that same type;
                // otherwise it targets any piece whose own type and isND pass EVerify.
                bool isDVerify = false; //是否是D验证特殊素材
                if (GameControl.GetInstance().EVerify(CurElementIndex, false) != -1)
                    isDVerify = true;
                if (Map.GetInstance().IsCompoundElement(CurElementIndex))
                    isDVerify = false;
                for (int i = 0; i < Map.GetInstance().MyElement.GetLength(0); i++) //遍历每个元素
                    for (int j = 0; j < Map.GetInstance().MyElement.GetLength(1); j++)
                    {
                        if (!(i == EX && j == EY))//排除自身
                        {
                            if (Map.GetInstance().MyElement[i, j] != null)
                            {
                                // Both the roll and addCount are drawn for each occupied cell
                                // other than the special's, even when that cell is then rejected.
                                bool isPicked = UnityEngine.Random.Range(1, 101) < Probability;
                                int addCount = UnityEngine.Random.Range(FourInterval[0], FourInterval[1]);
                                // Unlike FIVE, the same-type branch here does not check isND,
                                // accepts only normal types and skips IsBK pieces. FOUR queues no
                                // specials.
                                if (isDVerify)
                                {
                                    if (Map.GetInstance().MyElement[i, j].GetComponent<Element>().EIndex == CurElementIndex && isPicked && Map.GetInstance().IsNormalElement(Map.GetInstance().MyElement[i, j].GetComponent<Element>().EIndex) && !Map.GetInstance().MyElement[i, j].GetComponent<Element>().IsBK)
                                    {
                                        GameObject ef = Map.GetInstance().CreateEffect(EffectEnum.FourAndFive, EX, EY);
                                        ef.GetComponent<DragTail>().BeginEffect(Map.GetInstance().MyElement[i, j].transform.localPosition, 6, 1, addCount, i, j);
										changeNum++;
                                    }
                                }
                                else
                                {
                                    if (GameControl.GetInstance().EVerify(Map.GetInstance().MyElement[i, j].GetComponent<Element>().EIndex, Map.GetInstance().MyElement[i, j].GetComponent<Element>().isND) != -1 && isPicked && !Map.GetInstance().MyElement[i, j].GetComponent<Element>().IsBK && Map.GetInstance().IsNormalElement(Map.GetInstance().MyElement[i, j].GetComponent<Element>().EIndex))
                                    {
                                        GameObject ef = Map.GetInstance().CreateEffect(EffectEnum.FourAndFive, EX, EY);
                                        ef.GetComponent<DragTail>().BeginEffect(Map.GetInstance().MyElement[i, j].transform.localPosition, 6, 1, addCount, i, j);
										changeNum++;
                                    }
                                }
                            }
                        }
                    }
                GameMusic.GetInstance().PlaySound("Treatment");
				// As in FIVE, DelayedSpecial runs here only when no effect is pending.
				PlayLogic.GetInstance().SpecialStateNum += changeNum;
                if (PlayLogic.GetInstance().SpecialStateNum == 0)
                {
                    PlayLogic.GetInstance().DelayedSpecial(0.3f);
                }
                break;
                /////Ten/////
            case SPECIAL_TYPE.TEN:
                for (int i = 0; i < Map.GetInstance().MyElement.GetLength(0); i++) //遍历每个元素
                {
                    for (int j = 0; j < Map.GetInstance().MyElement.GetLength(1); j++)
                    {
                        ///////////////Create 十 Effect///////////////
                        if (i == EX && j == EY)
                            Map.GetInstance().CreateEffect(EffectEnum.TenFirst, i, j);
                        // A cell is in the cross when it shares the first index or the second with
                        // the special. The centre matches both, so it gets TenFirst and, when its
                        // background drops, both TenLine and TenRank.
                        if (i == EX || j == EY)
                        {
                            if (i == EX && Map.GetInstance().GetBGisDrop(i, j))
                                Map.GetInstance().CreateEffect(EffectEnum.TenLine, i, j);
                            if (j == EY && Map.GetInstance().GetBGisDrop(i, j))
                                Map.GetInstance().CreateEffect(EffectEnum.TenRank, i, j);
                            if (Map.GetInstance().MyElement[i, j] != null)
                            {
                                Element tempEle = Map.GetInstance().MyElement[i, j].GetComponent<Element>();
                                // In speed mode every piece takes the else branch. Otherwise a
                                // normal, non-BK piece whose type passes EVerify flies to
                                // GetNeedPos for that result over 0.25 s and is reported through
                                // ElementRemoveInfor.
                                if (GameControl.GetInstance().EVerify(tempEle.EIndex, tempEle.isND) != -1 && Map.GetInstance().IsNormalElement(tempEle.EIndex) && !Map.GetInstance().MyElement[i, j].GetComponent<Element>().IsBK
                                                                        && !GameControl.GetInstance().isSpeedType)
                                {
                                    Vector3 overTarget = GameControl.GetInstance().GetNeedPos(GameControl.GetInstance().EVerify(tempEle.EIndex, tempEle.isND));
                                    tempEle.BeginNeedRemove(overTarget, 0.25f);
                                    PlayLogic.GetInstance().ElementRemoveInfor(tempEle.gameObject);
                                }
                                else
                                {
                                    // The else chain first removes a normal non-BK piece in place,
                                    // then closes the BK state of a BK piece, and otherwise calls
                                    // ActivateAround on a non-normal piece. A normal BK piece
                                    // therefore only has its BK state closed.
                                    if (Map.GetInstance().IsNormalElement(tempEle.EIndex) && !Map.GetInstance().MyElement[i, j].GetComponent<Element>().IsBK)
                                        tempEle.RemoveSelf(false, 0);
                                    else if (Map.GetInstance().MyElement[i, j].GetComponent<Element>().IsBK)
                                        Map.GetInstance().MyElement[i, j].GetComponent<Element>().CloseGameStateBK();
                                    else if (!Map.GetInstance().IsNormalElement(tempEle.EIndex))
                                        tempEle.ActivateAround();
                                }
                                //加入特殊列队 
                                if (!(i == EX && j == EY))
                                {
                                    // Specials on other cells in the cross are queued. The
                                    // special's own cell is skipped, so it is not queued again.
                                    if (Map.GetInstance().MySpecialState[i, j] != null)
                                    {
                                        PlayLogic.GetInstance().PrioritySpecialStateArray.Enqueue(Map.GetInstance().MySpecialState[i, j]);
                                    }
                                }
                            }
                        }

                    }
                }
                GameMusic.GetInstance().PlaySound("Cross");
                // TEN and ONE schedule the next special unconditionally, because they launch no
                // counted effects.
                PlayLogic.GetInstance().DelayedSpecial(0.3f);
                break;
            case SPECIAL_TYPE.ONE:
                // ONE walks only the second index, with the first fixed at EX. On a 9 by 9 grid
                // with EX 3, it touches cells [3,0] to [3,8].
                for (int j = 0; j < Map.GetInstance().MyElement.GetLength(1); j++)
                {
                    // Here the TenLine effect depends on a piece being present, not on GetBGisDrop
                    // as in TEN.
                    if (Map.GetInstance().MyElement[EX, j] != null)
                        Map.GetInstance().CreateEffect(EffectEnum.TenLine, EX, j);
                    if (Map.GetInstance().MyElement[EX, j] != null)
                    {
                        Element tempEle = Map.GetInstance().MyElement[EX, j].GetComponent<Element>();
                        if (GameControl.GetInstance().EVerify(tempEle.EIndex, tempEle.isND) != -1 && Map.GetInstance().IsNormalElement(tempEle.EIndex) && !Map.GetInstance().MyElement[EX, j].GetComponent<Element>().IsBK
                                                                && !GameControl.GetInstance().isSpeedType)
                        {
                            Vector3 overTarget = GameControl.GetInstance().GetNeedPos(GameControl.GetInstance().EVerify(tempEle.EIndex, tempEle.isND));
                            tempEle.BeginNeedRemove(overTarget, 0.25f);
                            PlayLogic.GetInstance().ElementRemoveInfor(tempEle.gameObject);
                        }
                        else
                        {
                            // Compared with TEN, a plain normal piece is removed after a 0.25 s
                            // wait rather than at once. This branch queues no specials and plays
                            // no sound.
                            if (Map.GetInstance().IsNormalElement(tempEle.EIndex) && !Map.GetInstance().MyElement[EX, j].GetComponent<Element>().IsBK)
                                tempEle.BeginWaitTimeRemove(0.25f, false);
                            else if (tempEle.IsBK)
                                tempEle.CloseGameStateBK();
                            else if (!Map.GetInstance().IsNormalElement(tempEle.EIndex))
                                tempEle.ActivateAround();
                        }
                    }
                }
                PlayLogic.GetInstance().DelayedSpecial(0.3f);
                break;
        }
    }
}
