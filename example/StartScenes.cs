// The host's builders of the logo, Start and Loading scenes: the objects the scripts find, with
// the components and inspector values they read, and the callbacks the scenes wire.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The scene the player opens first.
	/// </summary>
	public const string First = "Logo";

	public static void Register()
	{
		Player.RegisterScene(First, BuildLogo);
		Player.RegisterScene("Start", BuildStart);
		Player.RegisterScene("Loading", BuildLoading);
		MainUIScene.Register();
		GameScene.Register();
		Program.Shows["board"] = GameScene.ShowBoard;
	}

	public static GameObject Obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static void BuildLogo()
	{
		Obj("Logo", null).AddComponent<LogoAnimScene>();
	}

	static void BuildStart()
	{
		new GameObject("SpGlobal").AddComponent<SpGlobal>();

		GameObject root = Obj("UI Root", null);
		GameObject anchor = Obj("Anchor", root);

		GameObject manager = Obj("GameManager", null);
		manager.AddComponent<ClassTools>();
		GameMusic music = manager.AddComponent<GameMusic>();
		music.MBGPlay = manager.AddComponent<AudioSource>();

		GameObject title = Obj("Title", anchor);
		title.AddComponent<Animator>();
		title.AddComponent<Start_Title>();

		StartUIManage start = Obj("StartUI", anchor).AddComponent<StartUIManage>();
		start.Btns = new GameObject[9];
		start.Btns[0] = Obj("StartGame_btn", anchor);
		Obj("ui_01", Obj("ui_01_start", start.Btns[0])).AddComponent<UISprite>().enabled = false;
		for (int i = 1; i < 8; i++) start.Btns[i] = Obj("Btn_" + i, anchor);
		start.Btns[8] = Obj("CDKey_btn", anchor);
		start._CDkey = Obj("CDKey_Input", anchor).AddComponent<UIInput>();
		start._Farm_Id = Obj("Farm_Id", anchor).AddComponent<UILabel>();
		Obj("Loading_label", anchor).AddComponent<UILabel>();

		start._Music_Toggle = music.MusicToggle = Toggle("Music_Toggle", anchor, music, "MusicClick", start, "SetMusic");
		start._Sound_Toggle = music.SoundToggle = Toggle("Sound_Toggle", anchor, music, "SoundClick", start, "SetSound");
	}

	static UIToggle Toggle(string name, GameObject parent, MonoBehaviour music, string musicMethod, MonoBehaviour page, string pageMethod)
	{
		UIToggle toggle = Obj(name, parent).AddComponent<UIToggle>();
		toggle.value = true;
		toggle.onChange.Add(new EventDelegate(music, musicMethod));
		toggle.onChange.Add(new EventDelegate(page, pageMethod));
		return toggle;
	}

	static void BuildLoading()
	{
		Obj("Loading", null).AddComponent<Loading_Sence>();
		GameObject center = Obj("Center", null);
		GameObject icon = Obj("Loading_Icon", null);
		icon.transform.localPosition = new Vector3(0, 40, 0);
		icon.AddComponent<Loading>();
		GameObject cloud = Obj("Cloud", null);
		cloud.transform.localPosition = new Vector3(120, 0, 0);
		cloud.AddComponent<Cloud>();
	}
}
