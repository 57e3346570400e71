public class TeachItem
{
    /// <summary>
    /// Each row holds one fixed finger position used in place of the player's touch.
    /// </summary>
    public int[,] FixMove; //代替U的固定手指位置
    public TEACH_DIR Dir; //方向
    public DIS_UI DisUI; //无
    public int[,] DisPos; //无
    public string TeachWaring; //教学提示
    public TWARN_POS_TYPE TWarnPos; //教学提示位置
    public NEXT_TYPE NextT; //无
    
}
