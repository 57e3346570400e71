/*
 * Loads one asset, either from Resources or from an AssetBundle fetched through SpBundle, and
 * passes the result, or null, to a callback given by the caller. path_type, which is set from
 * outside, chooses the branch. Two test methods start fixed loads: one instantiates a loaded
 * object and logs how long the load took, the other puts three textures onto three scene cubes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Object=UnityEngine.Object;
public class SpBundleMgr : MonoBehaviour
{
	[HideInInspector]
	public string[] downBundleTable;//资源bundle的names
	[HideInInspector]
	public string[] downFileTable;//resource.assets的names

	/// <summary>
	/// In SpBundleMgrTest, index i of transTable, downBundleTable and downFileTable describes one
	/// load: the cube, the bundle file and the asset name in that bundle.
	/// </summary>
	public Transform[] transTable;

	public SP_PATH_TYPE path_type;

	public string currentUrl;

	/// <summary>
	/// The stopwatch is stopped and read only inside the callback, so the logged time runs from
	/// this call until the object has been instantiated.
	/// </summary>
	public void SpBudleMgrEquipTest()
	{
		Stopwatch sw=new Stopwatch();
		sw.Start();
		Action<Object> EquipAction=(Object asset)=>{
			Object.Instantiate(asset);
			sw.Stop();
			UnityEngine.Debug.Log(sw.ElapsedMilliseconds.ToString());
		};
		StartCoroutine (downCacheing ("http://192.168.0.137:1016/MyGame/EquipAsset.assets",1, false,"Equip", typeof(GameObject),false, EquipAction));
	}

	public void SpBundleMgrTest ()
	{
		transTable = new Transform[3];
		transTable[0]=GameObject.Find("/Cube1").transform;
		transTable[1]=GameObject.Find("/Cube2").transform;
		transTable[2]=GameObject.Find("/Cube3").transform;

		downBundleTable=new string[3];
		downBundleTable[0]="Asset001.assets";
		downBundleTable[1]="Asset002.assets";
		downBundleTable[2]="Asset003.assets";

		downFileTable=new string[3];
		downFileTable[0]="001Backdrop";
		downFileTable[1]="002sand";
		downFileTable[2]="003brick";

		// The three loads run as separate coroutines and can finish in any order, so each callback
		// writes only to its own cube.
		Action<Object> action1 = (Object asset) =>
		{
			transTable [0].renderer.material.mainTexture=(Texture2D)asset;
		};//回调函数
		StartCoroutine (downCacheing ("file://e:/UnityBundleCache/"+downBundleTable [0],1, false,downFileTable [0], typeof(Texture2D),false, action1));

		Action<Object> action2 = (Object asset) =>
		{
			transTable [1].renderer.material.mainTexture=(Texture2D)asset;
		};
		StartCoroutine (downCacheing ("file://e:/UnityBundleCache/"+downBundleTable [1],1, false,downFileTable [1], typeof(Texture2D),false, action2));

		Action<Object> action3 = (Object asset) =>
		{
			transTable [2].renderer.material.mainTexture=(Texture2D)asset;
		};
		StartCoroutine (downCacheing ("file://e:/UnityBundleCache/"+downBundleTable [2],1, false,downFileTable [2], typeof(Texture2D),false, action3));
	}

	/// <summary>
	/// Yields until the load ends and then calls action with the asset, or with null. In the LOCAL
	/// branch, url is used as the Resources path, and version, IsAsync, resName, type and isUnload
	/// are ignored. The SERVER branch downloads the bundle for url and version. It then loads
	/// resName with LoadAsync when IsAsync is true, or with Load when it is false.
	/// </summary>
	public IEnumerator downCacheing(string url,int version,bool IsAsync,string resName,Type type,bool isUnload,Action<Object> action)
	{
		switch(path_type)
		{
		case SP_PATH_TYPE.LOCAL:
			Object resComponent=Resources.Load(url);
			// Resources.Load has already returned at this point, so yielding a plain object only
			// delays the callback by one frame.
			yield return resComponent;
			if(resComponent==null)
			{
				action(null);
			}
			else
			{
				action(resComponent);
			}
			break;
		case SP_PATH_TYPE.SERVER:
			yield return StartCoroutine(SpBundle.downloadAssetBundle (url, version));
			if(IsAsync)
			{
				// getAssetBundle is checked for null before LoadAsync is called on it. When no
				// bundle exists for this url and version, request stays null and the callback gets
				// null.
				AssetBundleRequest request =SpBundle.getAssetBundle (url, version)==null?null:SpBundle.getAssetBundle (url, version).LoadAsync(resName, type);
				yield return request;
				if(request==null||request.asset==null)
				{
					action(null);
				}
				else
				{
					action(request.asset);
				}
			}
			else
			{
				AssetBundle assetBundle=SpBundle.getAssetBundle (url, version);
				if(assetBundle==null)
				{
					action(null);
				}
				else
				{
					// The synchronous load looks up by name only; the type argument is not used on
					// this path.
					action(assetBundle.Load(resName));
				}
			}
			// Runs after the callback in both SERVER paths, so the callback has already had the
			// asset before isUnload is handed to SpBundle.
			SpBundle.UnLoad(url,version,isUnload);
			break;
		}
	}
}
