using System;
using UnityEngine;

/// <summary>
/// Small helpers on engine objects, used both as extensions and through the class name.
/// </summary>
static class ttExtensions
{
	/// <summary>
	/// Instantiates the prefab at a Resources path; null (with a warning) when there is none.
	/// </summary>
	public static GameObject createInstance(string resourcePath)
	{
		var prefab = Resources.Load(resourcePath) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("createInstance: no prefab at '" + resourcePath + "'");
			return null;
		}
		return UnityEngine.Object.Instantiate(prefab);
	}

	public static float randomFloat(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary>
	/// Makes child a child of parent with local position, rotation and scale reset.
	/// </summary>
	public static void addChildResetPRS(this GameObject parent, GameObject child)
	{
		var t = child.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	public static void addChildResetPRS(this Transform parent, GameObject child)
	{
		addChildResetPRS(parent.gameObject, child);
	}

	/// <summary>
	/// The component of type T on the object, added when it has none.
	/// </summary>
	public static T GetExistingComponent<T>(this GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		if (c == null)
		{
			c = go.AddComponent<T>();
		}
		return c;
	}

	public static T GetExistingComponent<T>(this Component c) where T : Component
	{
		return c.gameObject.GetExistingComponent<T>();
	}

	/// <summary>
	/// Puts a pooled object back into its pool; false for an object from no pool.
	/// </summary>
	public static bool freePoolObject(this GameObject go)
	{
		var tag = go.GetComponent<ttCore.PoolTag>();
		if (tag == null || tag.pool == null)
		{
			return false;
		}
		tag.pool.unlock(go, tag);
		return true;
	}

	public static bool freePoolObject(this Component c)
	{
		return c.gameObject.freePoolObject();
	}

	/// <summary>
	/// Shows or hides the object's renderers; the object stays active and keeps updating.
	/// </summary>
	public static void setVisible(this GameObject go, bool visible)
	{
		var renderers = go.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = visible;
		}
	}

	public static void setVisible(this Component c, bool visible)
	{
		c.gameObject.setVisible(visible);
	}

	/// <summary>
	/// Turns the object as t is turned (world rotation).
	/// </summary>
	public static void alignAs(this GameObject go, Transform t)
	{
		go.transform.rotation = t.rotation;
	}

	public static void setX(this Transform t, float x)
	{
		var p = t.position;
		p.x = x;
		t.position = p;
	}

	public static void setY(this Transform t, float y)
	{
		var p = t.position;
		p.y = y;
		t.position = p;
	}

	public static void setZ(this Transform t, float z)
	{
		var p = t.position;
		p.z = z;
		t.position = p;
	}

	public static Color setA(this Color c, float a)
	{
		c.a = a;
		return c;
	}

	public static Vector3 toX0Z(this Vector3 v, float y = 0)
	{
		return new Vector3(v.x, y, v.z);
	}

	/// <summary>
	/// The angle about +Y that turns +X into dir, as Quaternion.AngleAxis(angle, Vector3.up) does
	/// (+90 turns +X to -Z).
	/// </summary>
	public static float dirToAngleDegX0Z(this Vector3 dir)
	{
		return (float)(Math.Atan2(-dir.z, dir.x) * 180.0 / Math.PI);
	}
}
