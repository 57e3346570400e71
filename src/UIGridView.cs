/*
 * Builds and drives an NGUI grid of item cells that serves either the shop or the bag, as chosen
 * by the name of TotalGame ("Prop_Items" or "Bag_Items"). Start lays the cells out from a template
 * in InitGrid and fills them from GameData.pList or from the bag read through ClassTools. InitItem
 * then stores each cell's index on its listener and wires the click handler. A shop click opens
 * the buy panel for that prop; a bag click highlights the cell, places and fills a notice beside
 * it, and enables the use button for some props. Bag_Use consumes one item, refreshes the bag and
 * restarts the power countdown.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;


public class UIGridView : MonoBehaviour {
	/// <summary>
	/// Template cloned for every cell.
	/// </summary>
	public GameObject Item_temp;
	/// <summary>
	/// Its name selects shop or bag behavior throughout, and InitItem walks its children.
	/// </summary>
	public GameObject TotalGame;
	/// <summary>
	/// The shop overwrites this with the prop count; the bag keeps the inspector value.
	/// </summary>
	public int ItemCount;
	public int Columns;
	/// <summary>
	/// Each column gets TotalWidth/Columns local units.
	/// </summary>
	public float TotalWidth;

	float cell; 
	/// <summary>
	/// Vertical spacing between rows.
	/// </summary>
	public int Distance;
	/// <summary>
	/// Purchase quantity, reset to 1 each time the buy panel opens.
	/// </summary>
	public static int _BuyNum;

	public static UIGridView mInstance;
	/// <summary>
	/// Catalog entries for the last clicked bag item; Bag_Use reads its first entry.
	/// </summary>
	List<Prop> pList;
	/// <summary>
	/// BagOnClick compares cell and marker heights in world space through this camera.
	/// </summary>
	public Camera camera;



	void Start()
	{
		// InitItem runs after InitGrid so that the cells it wires already exist.
		mInstance=this;
		InitGrid ();
		InitItem ();

	}
	public void Init(){


	}
	public void InitGrid()
    {
        float _panelscale = GameObject.Find("Panel_Clipping").transform.localScale.x;

		if(TotalGame.name=="Prop_Items")
       {
            ClassTools.InitUIGrid(GameObject.Find("Prop_Items"));
            ItemCount = GameData.pList.Count;
        }

        if (TotalGame.name=="Bag_Items")  //每次打开都会重置商店  但是背包会保持之前的状态
        {
		    ClassTools.InitUIGrid(GameObject.Find ("Bag_Items"));
		}

        cell = (TotalWidth - 
            float.Parse((Item_temp.transform.FindChild("Item_bg").GetComponent<UISprite>().width * 3).ToString())) / 8*_panelscale;
        // Column x is -TotalWidth/2 plus half a column plus 244 plus column*TotalWidth/Columns
        // plus 2. With TotalWidth 600 and Columns 3, the columns sit at 46, 246 and 446. Columns
        // must be nonzero, because integer division by zero throws.
        for (int i=0;i< ItemCount/Columns;i++)
		{
			for(int y=0;y<Columns;y++){
				GameObject obj=NGUITools.AddChild(this.gameObject,Item_temp);
				Transform t=obj.transform;
				t.localScale=Vector3.one;
				t.localPosition=new Vector3(-(TotalWidth/2)+TotalWidth/Columns/2+ 244f+ (TotalWidth/Columns)*y+2, -Distance*i, 0);
			}
		}
		// The remainder forms one extra row: 7 items in 3 columns give two full rows, then one
		// cell at -2*Distance.
		if (ItemCount % Columns > 0) {
			for (int z = 0; z < ItemCount % Columns; z++) {
				GameObject obj=NGUITools.AddChild(this.gameObject,Item_temp);
				Transform t=obj.transform;
				t.localScale=Vector3.one;
				t.localPosition=new Vector3(-(TotalWidth/2)+TotalWidth/Columns/2+(TotalWidth/Columns)*z + 2+244f, -Distance * (ItemCount / Columns), 0);

			}
		}
        // Filling comes after layout because both fillers address the cells by child index.
        if (TotalGame.name == "Prop_Items")
        {
            UpdateProp();
        }
        else if (TotalGame.name == "Bag_Items")
        {
            ParseBag();
        }


    }

	//更新物品属性
	public static void UpdateProp(){
        // Child x shows prop x, so the child order must match pList and there must be at least
        // pList.Count children.
        GameObject go=GameObject.Find("Prop_Items");
		for(int x=0;x<GameData.pList.Count;x++){
			go.transform.GetChild(x).FindChild("Label").GetComponent<UILabel> ().text=GameData.pList[x].Price.ToString();
			go.transform.GetChild(x).FindChild("Sprite").GetComponent<UISprite>().spriteName=GameData.pList[x].PropId.ToString();
			go.transform.GetChild(x).FindChild("Prop_name").GetComponent<UILabel>().text=GameData.pList[x].PropName.ToString();
		}
	}
    //更新背包
    public static void ParseBag()
    {
        // Clearing before rereading keeps slots past the new item count blank; the container must
        // hold at least 24 children.
        GameObject go=GameObject.Find("Bag_Items");
        InitBagState(go);
        GameData.bList=ClassTools.GetBagDetail();
        for (int i = 0; i < 24; i++)
        {
            go.transform.GetChild(i).FindChild("Item_bg").FindChild("Item_Number_bg").gameObject.SetActive(false);

        }
        for (int i = 0; i < GameData.bList.Count; i++)
        {
            // Child 1 of a cell is its item sprite, named by PropId, and child 2 is its count
            // label; bag entry i fills cell i.
            go.transform.GetChild(i).GetChild(1).GetComponent<UISprite>().enabled=true;
            go.transform.GetChild(i).GetChild(1).GetComponent<UISprite>().spriteName = GameData.bList[i].PropId.ToString();
            go.transform.GetChild(i).GetChild(2).GetComponent<UILabel>().enabled = true;
            go.transform.GetChild(i).GetChild(2).GetComponent<UILabel>().text = GameData.bList[i].PropNum.ToString();
        }
      
    }
    //初始化背包，隐藏精灵和label
    public  static void InitBagState(GameObject go)
    {
        for (int i = 0; i < 24; i++)
        {
            go.transform.GetChild(i).GetChild(1).GetComponent<UISprite>().enabled = false;
            go.transform.GetChild(i).GetChild(2).GetComponent<UILabel>().enabled = false;
        }
    }

	//子物体填充监听事件
	public void InitItem(){

        

        for(int i=0;i<TotalGame.transform.childCount;i++){
			// The index goes on both the cell and its child 1, because the shop listens on the
			// cell and the bag listens on child 1; the handlers read it back as the item index.
			UIEventListener.Get (TotalGame.transform.GetChild (i).gameObject).parameter = i;

			UIEventListener.Get (TotalGame.transform.GetChild (i).GetChild (1).gameObject).parameter = i;

			


			if(TotalGame.name=="Prop_Items")
            {
				UIEventListener.Get (TotalGame.transform.GetChild (i).gameObject).onClick=PropOnClick;


		}
			
			
			else if(TotalGame.name=="Bag_Items")
            {
				UIEventListener.Get (TotalGame.transform.GetChild (i).GetChild (1).gameObject).onClick =BagOnClick;
			}



		}
	}
	public void PropOnClick(GameObject go)
	{
		GameMusic.GetInstance ().PlaySound ("Button");
		// This is the second UISprite in the cell's hierarchy, which counts the cell's own sprite
		// if it has one.
		go.GetComponentsInChildren<UISprite>()[1].GetComponent<UISprite>().enabled = true;

		ParseBuyPanel(GameData.pList,(int)UIEventListener.Get (go).parameter);


	}
	//购物面板解析



	public static void ParseBuyPanel(List<Prop> mList,int num)
 {
		// Both panels share one layout: child 2 is the sprite, child 5 holds the price and name
		// labels, and child 3/2/0 is the quantity label. Only the panel object differs by scene,
		// and GameData._DefaultProp records the chosen prop.
		if(GameData.SenceName=="MainUI"){
			MainUIManage.mInstance._MainPanel [1].SetActive (true);
			MainUIManage.mInstance._MainPanel [1].transform.GetChild (2).GetComponent<UISprite> ().spriteName = mList [num].PropId.ToString ();
			 
			_BuyNum = 1;
			MainUIManage.mInstance._MainPanel[1].transform.GetChild(5).GetChild(0).GetComponent<UILabel>().text = mList[num].Price.ToString();

			MainUIManage.mInstance._MainPanel[1].transform.GetChild(5).GetChild(1).GetComponent<UILabel>().text = mList[num].PropName;

			MainUIManage.mInstance._MainPanel[1].transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UILabel>().text = _BuyNum.ToString();
			GameData._DefaultProp = mList[num];
		}else{

			GameProp.GetInstance().ShopPanel.SetActive (true);
			GameProp.GetInstance().ShopPanel.transform.GetChild (2).GetComponent<UISprite> ().spriteName = mList [num].PropId.ToString ();
			 
			_BuyNum = 1;
			GameProp.GetInstance().ShopPanel.transform.GetChild(5).GetChild(0).GetComponent<UILabel>().text = mList[num].Price.ToString();

			GameProp.GetInstance().ShopPanel.transform.GetChild(5).GetChild(1).GetComponent<UILabel>().text = mList[num].PropName;

			GameProp.GetInstance().ShopPanel.transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UILabel>().text = _BuyNum.ToString();
			GameData._DefaultProp = mList[num];
		}

	}
	public void BuyProp(GameObject go)
    {
     

	}

    //商店点击方法
    public void BagState(GameObject go)
    {
      
        GameObject _item=null;
        // Every bag cell is first reset to the unselected sprites and outline color, so after the
        // clicked cell gets the selected ones it is the only cell shown as selected.
        int count = GameObject.Find("Bag_Items").transform.childCount;
        for (int i = 0; i < count; i++)
        {
            _item = GameObject.Find("Bag_Items").transform.GetChild(i).gameObject;
            _item.transform.FindChild("Item_bg").GetComponent<UISprite>().spriteName = "BGPropOrTag1";
            _item.transform.FindChild("Item_bg").FindChild("Item_Number_bg").GetComponent<UISprite>().spriteName = "BGPropOrTag11";
            _item.transform.FindChild("Item_Num").GetComponent<UILabel>().effectColor=new Color(234/255f, 127/255f, 24/255f);
        



        }
        // The clicked object is a cell's child 1, whose parameter is the cell index.
        _item=GameObject.Find("Bag_Items").transform.GetChild((int)UIEventListener.Get(go).parameter).gameObject;
        _item.transform.FindChild("Item_bg").GetComponent<UISprite>().spriteName = "BGPropOrTag2";
        _item.transform.FindChild("Item_bg").FindChild("Item_Number_bg").GetComponent<UISprite>().spriteName = "BGPropOrTag22";
        _item.transform.FindChild("Item_Num").GetComponent<UILabel>().effectColor=new Color(118/255f, 172/255f, 238/255f);
    }

	//商店点击事件
	public void BagOnClick(GameObject go)
    {
        // A cell past the bag's items is empty: there is nothing to show or use.
        if ((int)UIEventListener.Get(go).parameter >= GameData.bList.Count)
            return;
        BagState(go);
		GameMusic.GetInstance ().PlaySound ("Button");
		GameObject Notice=GameObject.Find ("Bag_Notice");

		GameObject Scro=GameObject.Find ("Bag_ScrollView");
		// The notice frame, its inner sprite and that sprite's two labels are shown here; the
		// labels are filled at the end.
		Notice.GetComponentsInChildren<UISprite>() [0].enabled = true;
		Notice.GetComponentsInChildren<UISprite>() [1].enabled = true;

        Notice.GetComponentsInChildren<UISprite>()[1].transform.GetChild(0).GetComponent<UILabel>().enabled=true;
        Notice.GetComponentsInChildren<UISprite>()[1].transform.GetChild(1).GetComponent<UILabel>().enabled = true;
        GameObject Judge = GameObject.Find("JugdeTheNotice");

        // If the cell, raised by 186, is higher than the JugdeTheNotice marker, the notice sits
        // 138 below the cell unrotated; otherwise it is lifted by 277 and turned 180 degrees.
        if (camera.ScreenToWorldPoint(go.transform.parent.transform.position).y + 186 > camera.ScreenToWorldPoint(Judge.transform.localPosition).y)
     {
            Debug.Log("1111111111111111111111111111111");
            Debug.Log(camera.ScreenToWorldPoint(go.transform.parent.transform.position).y);
            Debug.Log(camera.ScreenToWorldPoint(Judge.transform.localPosition).y);
            // Local x sorts the cell into left (below 157), middle or right (above 291), and the
            // inner sprite shifts 50, 0 or -50 to follow. Subtracting 244 undoes InitGrid's
            // offset, and subtracting clipOffset.y tracks the scroll. An x of exactly 157 or 291
            // matches no branch and leaves the notice where it was.
            if(go.transform.parent.localPosition.x<157)
            {
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localPosition = new Vector3(50,0,0);

                Notice.transform.localPosition = new Vector3(go.transform.parent.localPosition.x-244, go.transform.parent.localPosition.y-  Scro.GetComponent<UIPanel>().clipOffset.y - 115 - 23, 0);
            }
            else if(go.transform.parent.localPosition.x > 157 && go.transform.parent.localPosition.x < 291)
            {
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localPosition = new Vector3(0, 0, 0);
                Notice.transform.localPosition = new Vector3(go.transform.parent.localPosition.x-244, go.transform.parent.localPosition.y-  Scro.GetComponent<UIPanel>().clipOffset.y - 115 - 23, 0);
            }
            else if(go.transform.parent.localPosition.x > 291)
            {
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localPosition = new Vector3(-50, 0, 0);
                Notice.transform.localPosition = new Vector3(go.transform.parent.localPosition.x - 244, go.transform.parent.localPosition.y - Scro.GetComponent<UIPanel>().clipOffset.y - 115 - 23, 0);
            }
            
        }
        else
      {
            Debug.Log("2222222222222222222222222222222");
            Debug.Log(camera.ScreenToWorldPoint(go.transform.parent.transform.position).y);
            Debug.Log(camera.ScreenToWorldPoint(Judge.transform.localPosition).y);
            float _height = 277;
            if (go.transform.parent.localPosition.x < 157)
            {
                // Under the 180-degree turn the inner sprite's offsets are mirrored: -50 for the
                // left column and 50 for the right.
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localPosition = new Vector3(-50, 0, 0);

                Notice.transform.localPosition = new Vector3(go.transform.parent.localPosition.x - 244, _height + go.transform.parent.localPosition.y -  Scro.GetComponent<UIPanel>().clipOffset.y - 115 - 23, 0);
                Notice.transform.localEulerAngles = new Vector3(0, 0, 180);
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            else if (go.transform.parent.localPosition.x > 157 && go.transform.parent.localPosition.x < 291)
            {
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localPosition = new Vector3(0, 0, 0);
                Notice.transform.localPosition = new Vector3(go.transform.parent.localPosition.x-244, _height + go.transform.parent.localPosition.y -  Scro.GetComponent<UIPanel>().clipOffset.y - 115 - 23, 0);
                Notice.transform.localEulerAngles = new Vector3(0, 0, 180);
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            else if (go.transform.parent.localPosition.x > 291)
            {
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localPosition = new Vector3(50, 0, 0);
                Notice.transform.localPosition = new Vector3(go.transform.parent.localPosition.x - 244, _height + go.transform.parent.localPosition.y -  Scro.GetComponent<UIPanel>().clipOffset.y - 115 - 23, 0);
                Notice.transform.localEulerAngles = new Vector3(0, 0, 180);
                Notice.GetComponentsInChildren<UISprite>()[1].transform.localEulerAngles = new Vector3(0, 0, 180);
            }
        }

       
        // Each entry resets the use button, so the last entry decides: a PropId below 13 enables
        // the button with Bag_Use, and any other id hides it and removes the handler.
        pList = ClassTools.GetPropItem(GameData.bList[(int)UIEventListener.Get(go).parameter].PropId.ToString());
        for (int i=0;i<pList.Count;i++)
        {
            if (pList[i].PropId < 13)
            {
                GameObject.Find("Bag_Use").transform.FindChild("Background").GetComponent<UISprite>().enabled = true;
                UIEventListener.Get(GameObject.Find("Bag_Use")).onClick = Bag_Use;
            }
            else
            {
                GameObject.Find("Bag_Use").transform.FindChild("Background").GetComponent<UISprite>().enabled = false;
                UIEventListener.Get(GameObject.Find("Bag_Use")).onClick = null;
            }
        }
        // The labels read pList[0], so the lookup must return at least one entry.
        Notice.GetComponentsInChildren<UISprite>()[1].transform.GetChild(0).GetComponent<UILabel>().text = pList[0].PropInfo;
        Notice.GetComponentsInChildren<UISprite>()[1].transform.GetChild(1).GetComponent<UILabel>().text = pList[0].PropName;   

	}
    //背包使用方法

    public void Bag_Use(GameObject go)
    {
        // One of the item is removed in storage, and then the bag is redrawn from it.
        ClassTools.UpdateBagProp(pList[0].PropId.ToString(), "-1");
        ParseBag();
        // Ids 10, 11 and 12 pass 1, 3 and 5 to ChangePersonState for Power; other ids change
        // nothing here.
        if(pList[0].PropId.ToString()=="10")
            ClassTools.ChangePersonState("Power","1");
        else if(pList[0].PropId.ToString() == "11")
            ClassTools.ChangePersonState("Power", "3");
        else if(pList[0].PropId.ToString()=="12")
            ClassTools.ChangePersonState("Power", "5");
            // Without braces only the last else-if guards the line above, so these two lines run
            // after every use: InitTime rebuilds the countdown from GameData._Power, and InitUI
            // redraws.
            MainUIManage.mInstance.GetComponent<TimeManage>().InitTime();
            MainUIManage.mInstance.InitUI();

    }
}
