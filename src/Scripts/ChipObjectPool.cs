/*
 * Keeps one shared stack of chip objects made from one prefab: returned chips are deactivated and
 * pushed, borrowObject pops the latest before instantiating anew, and a different prefab drops the
 * stack.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChipObjectPool
{
	static ChipObjectPool instance = null;

	GameObject pref = null;

	Stack<GameObject> pool = new Stack<GameObject>();

	public static ChipObjectPool GetInstance()
	{
		if (instance == null)
		{
			instance = new ChipObjectPool();
		}
		return instance;
	}

	public void SetPref(GameObject pref)
	{
		if (this.pref != pref)
		{
			pool.Clear();
		}
		this.pref = pref;
	}

	// Reuses a chip given back, else instantiates the prefab.
	public GameObject borrowObject()
	{
		if (pool.Count > 0)
		{
			// A reused chip comes back still inactive.
			return pool.Pop();
		}
		return Object.Instantiate<GameObject>(pref);
	}

	public void returnObject(GameObject chipObject)
	{
		chipObject.SetActive(false);
		pool.Push(chipObject);
	}
}
