/*
 * Keeps four login strings in PlayerPrefs, each under its own key. Each getter rereads the stored
 * value, gets an empty string when none exists, and overwrites the static field. Each setter
 * writes to PlayerPrefs at once, so the next read returns the new value.
 */
using UnityEngine;

public class MSDKDate  {
	private static string open_id;
	private static string pf;
	private static string pf_key;
	private static string accesstoken;

	public static string Open_Id {
		get{
			open_id=PlayerPrefs.GetString ("open_id",string.Empty);
			return open_id;
		}
		set{
			open_id=value;
			PlayerPrefs.SetString ("open_id",open_id);
		}
	}
	public static string Pf {
		get{
			pf=PlayerPrefs.GetString ("pf",string.Empty);
			return pf;
		}
		set{
			pf=value;
			PlayerPrefs.SetString ("pf",pf);
		}
	}
	public static string Pf_key {
		get{
			pf_key=PlayerPrefs.GetString ("pf_key",string.Empty);
			return pf_key;
		}
		set{
			pf_key=value;
			PlayerPrefs.SetString ("pf_key",pf_key);
		}
	}
	public static string Accesstoken {
		get{
			accesstoken=PlayerPrefs.GetString ("accesstoken",string.Empty);
			return accesstoken;
		}
		set{
			accesstoken=value;
			PlayerPrefs.SetString ("accesstoken",accesstoken);
		}
	}
}
