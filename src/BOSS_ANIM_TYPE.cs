/// <summary>
/// Boss animations; the name forms the Animator state "boss_&lt;n&gt;_&lt;name&gt;".
/// </summary>
public enum BOSS_ANIM_TYPE
{
	stay,
	proud,
	dead,
	behit,
}
