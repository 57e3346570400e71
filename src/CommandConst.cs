/// <summary>
/// Reply codes of the game server's HTTP commands handled by MainUIManage.
/// </summary>
public static class CommandConst
{
	/// <summary>
	/// Codes run in one consecutive block, 2001 through 2015, and no value repeats. A new code
	/// needs a value of its own, so that a reply can still be told apart from every other by its
	/// number alone.
	/// </summary>
	public const int SignIn = 2001;
	public const int GetSignIn = 2002;
	public const int GotSign = 2003;
	public const int GetStarRewards = 2004;
	public const int GetStarRewardsSuccess = 2005;
	public const int GetStarRewardsFailued = 2006;
	public const int GetNotice = 2007;
	public const int GetNoticeSuccess = 2008;
	public const int GetNoticeFail = 2009;
	public const int GetNoticeJinHua = 2010;
	public const int FarmIdNoExistsOrExpired = 2011;
	public const int SearchFriend = 2012;
	public const int FriendExists = 2013;
	public const int FriendFindFail = 2014;
	public const int Msg_Reconnect = 2015;
}
