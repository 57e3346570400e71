/*
 * Tracks open views by id and shows them. The first time, it loads the view prefab through the
 * bundle manager; after that, it reactivates the view it already has. Close either only releases a
 * view or, with IsRelease, also drops its sprites, unloads unused assets and forgets the id, so
 * the next ShowView for that id loads it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class SpViewMgr : MonoBehaviour 
{
	private Dictionary<int, SpIVIew> m_Views;

	private void Awake()
	{
		m_Views = new Dictionary<int, SpIVIew>();
	}
	
	private void OnGUI()
	{
	}

	/// <summary>
	/// 注册View
	/// </summary>
	/// <param name="iView"></param>
	public void Register(SpIVIew iView)
	{
		if( iView == null )
		{
			return;
		}
		// Dictionary.Add throws when the id is already present. A view must be closed with
		// IsRelease before another view with the same id can be registered.
		m_Views.Add(iView.ViewId, iView);
	}
	
	/// <summary>
	/// 关闭显示View
	/// </summary>
	/// <param name="id"></param>
	/// <param name="IsRelease"></param>
	public void Close(int id, bool IsRelease)
	{
		SpIVIew view = GetView(id);
		if(view == null)
		{
			return;
		}

		// The cast throws unless the registered view derives from SpViewBase.
		SpViewBase viewBase=(SpViewBase)view;
		if(IsRelease)
		{
			viewBase.ReleaseSprite();
			// UnloadUnusedAssets and GC.Collect run only on a full release, after the view has
			// dropped its sprites.
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
		viewBase.Release (IsRelease);

		// Without IsRelease the view stays registered, so a later ShowView with this id goes
		// through Show instead of loading again.
		if(m_Views.ContainsKey(id) && IsRelease)
		{
			m_Views.Remove (id);
		}
	}

	/// <summary>
	/// 加载View显示
	/// </summary>
	/// <param name="url"></param>
	/// <param name="name"></param>
	/// <param name="id"></param>
	/// <param name="obj"></param>
	/// <returns></returns>
	public IEnumerator ShowView<T>(string url,string name,int id,object obj)where T : Component
	{
		SpIVIew iView = GetView(id);
		if(iView==null)
		{
			// The loaded asset is cast to GameObject, and T must be on its root. The view receives
			// obj before it is registered.
			Action<UnityEngine.Object> handler=(asset)=>
			{
				GameObject go=(GameObject)Instantiate(asset);
				SpIVIew view=(SpIVIew)go.GetComponent<T>();
				view.Show(obj);
				Register(view);
			};
			// Calls downCacheing with version 1, IsAsync true and isUnload false; the callback
			// then instantiates the asset and registers the view.
			yield return StartCoroutine (SpGlobal.m_Inst.m_bundleMgr.downCacheing(url,1,true,name,typeof(GameObject),false,handler));
		}
		else
		{
			yield return StartCoroutine (Show(id,obj));
		}
	}

	private IEnumerator Show<T>(string url,string name,int id,object obj)where T : Component
	{
		yield return StartCoroutine (ShowView<T> (url, name, id, obj));
	}

	private IEnumerator Show(int id, object data)
	{
		SpIVIew view = GetView(id);
		SpViewBase viewBase=view as SpViewBase;
		GameObject viewObj = viewBase.gameObject;
		bool state = viewObj.activeSelf;
		if( !state )
		{
			viewObj.SetActive(true);
			// Yielding the bool waits one frame after reactivation before the view receives the
			// new data.
			yield return state;
		}		
		view.Update(data);
	}

	private SpIVIew GetView(int ViewId)
	{
		if( m_Views.ContainsKey(ViewId) )
		{
			return m_Views[ViewId];
		}
		return null;
	}
}
