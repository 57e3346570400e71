using UnityEngine;

public class Node {
    public int xPos;
    public int yPos;
    /// <summary>
    /// Nothing here keeps indexPos consistent with xPos and yPos.
    /// </summary>
    public int indexPos;
    /// <summary>
    /// All three layer types stay TYPE_NONE until assigned.
    /// </summary>
    public BG_LAYER_TYPE bgLayerType = BG_LAYER_TYPE.TYPE_NONE;
    public GAME_ELEMENT_TYPE elementLayerType = GAME_ELEMENT_TYPE.TYPE_NONE;
    public GAME_LAYER_TYPE gameLayerType = GAME_LAYER_TYPE.TYPE_NONE;
}
