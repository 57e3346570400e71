/*
 * Scratch behaviour for trying element animations. Start adds a click handler that logs to btn,
 * and OnGUI draws a text field with two buttons. The first button plays the typed animation name
 * on e and the second stops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Test : MonoBehaviour
{
    public UIButton btn;
    public Element e;
    public string animname;
    private Dictionary<string,object> mDic=new Dictionary<string,object>();
    private static EventDelegate.Callback bf;
	// Use this for initialization
	void Start ()
    {
        // EventDelegate.Add appends to btn.onClick, so each click logs once.
        EventDelegate.Add(btn.onClick, delegate()
        {
            Debug.Log("1");
        });
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
    void OnGUI() {
        animname = GUI.TextField(new Rect(0, 0, 100, 50), animname);
        if (GUI.Button(new Rect(0, 50, 100, 50), "播放"))
        {
            e.PlayAnim(animname, 1);
        }
        if (GUI.Button(new Rect(0, 100, 100, 50), "暂停"))
        {
            e.StopAnim();
        }
    }
}
