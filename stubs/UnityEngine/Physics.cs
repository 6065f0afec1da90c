// Stand-in for Unity's physics (UnityEngine): sphere colliders, OverlapSphere; Engine sends OnTriggerEnter when two start to overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger { get; set; }

		internal virtual bool _overlaps(Vector3 point, float radius)
		{
			return false;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		/// <summary>radius scaled by the largest axis of lossyScale.</summary>
		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override bool _overlaps(Vector3 point, float r)
		{
			float d = worldRadius + r;
			return (transform.position - point).sqrMagnitude <= d * d;
		}
	}

	public static class Physics
	{
		/// <summary>Every collider on an active object that touches the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine._objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go._components)
				{
					Collider col = c as Collider;
					if (col != null && col && col._overlaps(position, radius))
					{
						list.Add(col);
					}
				}
			}
			return list.ToArray();
		}
	}
}
