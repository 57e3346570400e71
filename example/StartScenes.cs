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

		GameMusic music = Manager();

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

		start._Music_Toggle = music.MusicToggle = Toggle("Music_Toggle", anchor, Call(music, "MusicClick"), Call(start, "SetMusic"));
		start._Sound_Toggle = music.SoundToggle = Toggle("Sound_Toggle", anchor, Call(music, "SoundClick"), Call(start, "SetSound"));
	}

	/// <summary>
	/// The object carrying ClassTools and GameMusic with its music source, as every scene has it.
	/// </summary>
	public static GameMusic Manager()
	{
		GameObject manager = Obj("GameManager", null);
		manager.AddComponent<ClassTools>();
		GameMusic music = manager.AddComponent<GameMusic>();
		music.MBGPlay = manager.AddComponent<AudioSource>();
		return music;
	}

	public static UILabel Label(string name, GameObject parent)
	{
		return Obj(name, parent).AddComponent<UILabel>();
	}

	public static UIButton Button(string name, GameObject parent, params EventDelegate[] calls)
	{
		UIButton b = Obj(name, parent).AddComponent<UIButton>();
		b.onClick.AddRange(calls);
		return b;
	}

	public static EventDelegate Call(MonoBehaviour target, string method)
	{
		return new EventDelegate(target, method);
	}

	/// <summary>
	/// A toggle that starts on, running its calls whenever its value changes.
	/// </summary>
	public static UIToggle Toggle(string name, GameObject parent, params EventDelegate[] onChange)
	{
		UIToggle toggle = Obj(name, parent).AddComponent<UIToggle>();
		toggle.value = true;
		toggle.onChange.AddRange(onChange);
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
