// Stand-in for Unity's Transform (UnityEngine): parent/children and local/world position, rotation and scale (TRS).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// Scales multiply axis by axis up the parent chain and ignore the parents' rotations
			// in this stub, unlike Unity, whose lossyScale takes rotation into account.
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, position);
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = _parent == null ? position : _parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(_div(p.x, _localScale.x), _div(p.y, _localScale.y), _div(p.z, _localScale.z));
		}

		static float _div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			_setParent(p, worldPositionStays, true);
		}

		internal void _setParent(Transform p, bool worldPositionStays, bool messages)
		{
			if (p == _parent)
			{
				return;
			}
			bool before = _go.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (_parent != null)
			{
				_parent._children.Remove(this);
			}
			_parent = p;
			if (p != null)
			{
				p._children.Add(this);
				_setScene(this, p._go._scene, p._go._asset);
			}
			if (worldPositionStays)
			{
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(_div(scale.x, ps.x), _div(scale.y, ps.y), _div(scale.z, ps.z));
				rotation = rot;
				position = pos;
			}
			if (messages && before != _go.activeInHierarchy)
			{
				Engine._activeChanged(_go, !before);
			}
		}

		internal static void _setScene(Transform t, string scene, bool asset)
		{
			t._go._scene = scene;
			t._go._asset = asset;
			foreach (Transform c in t._children)
			{
				_setScene(c, scene, asset);
			}
		}
	}
}
