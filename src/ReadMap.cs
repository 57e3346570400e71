using System.Collections.Generic;
using UnityEngine;

public class ReadMap
{
    //读取Map Json数据到Node数组（没有素材，底图，特殊素材）
    public void ReadIndexMap(int Width, int Height, string jsonData, Node[,] nod)
    {
        List<object> Src = (List<object>)SpJson.Deserialize(jsonData);
        // A null, non-list or empty result leaves the array untouched.
        if(Src != null && Src.Count > 0)
        {
            Node[,] MyNode = nod;
            for (int i = 0; i < Src.Count; i++)
            {
                Dictionary<string, object> itm = (Dictionary<string, object>)Src[i];
                Node myN = new Node();
                // Each entry must carry all six keys with integer text, or the lookup or int.Parse
                // throws and later entries are skipped.
                int tempX = int.Parse(itm["xPos"].ToString());
                int tempY = int.Parse(itm["yPos"].ToString());
                int tempIndex = int.Parse(itm["indexPos"].ToString());
                int tempBGtype = int.Parse(itm["bgLayerType"].ToString());
                int tempEletype = int.Parse(itm["elementLayerType"].ToString());
                int tempGamType = int.Parse(itm["gameLayerType"].ToString());
                myN.xPos = tempX;
                myN.yPos = tempY;
                myN.indexPos = tempIndex;
                myN.bgLayerType = (BG_LAYER_TYPE)tempBGtype;
                myN.elementLayerType = (GAME_ELEMENT_TYPE)tempEletype;
                myN.gameLayerType = (GAME_LAYER_TYPE)tempGamType;
                // A repeated coordinate overwrites the earlier node, so the last entry wins.
                MyNode[myN.xPos, myN.yPos] = myN;
            }
        }
    }
}
