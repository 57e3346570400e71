/*
 * Fills a caller-supplied Node grid from a JSON array of map cells. Each object's xPos, yPos,
 * indexPos and three layer values are read as text, parsed to int and cast to the layer enums, and
 * the node is stored at its own xPos, yPos.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReadMap
{
    //读取Map Json数据到Node数组（没有素材，底图，特殊素材）
    public void ReadIndexMap(int Width, int Height, string jsonData, Node[,] nodes)
    {
        // A null or empty array leaves nodes unchanged.
        List<object> Src = (List<object>)SpJson.Deserialize(jsonData);
        if(Src != null && Src.Count > 0)
        {
            for (int i = 0; i < Src.Count; i++)
            {
                Dictionary<string, object> item = (Dictionary<string, object>)Src[i];
                Node node = new Node();
                node.xPos = int.Parse(item["xPos"].ToString());
                node.yPos = int.Parse(item["yPos"].ToString());
                node.indexPos = int.Parse(item["indexPos"].ToString());
                node.bgLayerType = (BG_LAYER_TYPE)int.Parse(item["bgLayerType"].ToString());
                node.elementLayerType = (GAME_ELEMENT_TYPE)int.Parse(item["elementLayerType"].ToString());
                node.gameLayerType = (GAME_LAYER_TYPE)int.Parse(item["gameLayerType"].ToString());
                // A later item with the same coordinates replaces an earlier one.
                nodes[node.xPos, node.yPos] = node;
            }
        }
    }
}
