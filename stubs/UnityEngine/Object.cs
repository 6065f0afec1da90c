// Stand-in for Unity's Object (UnityEngine): identity with destroyed == null, deferred Destroy, Instantiate copying a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool _destroyed;
		[NonSerialized] internal int _id = ++_nextId;
		static int _nextId;
		string _name = "";

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static implicit operator bool(Object exists)
		{
			return !ReferenceEquals(exists, null) && !exists._destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = !x, yn = !y;
			if (xn || yn)
			{
				return xn && yn;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && !this;
		}

		public override int GetHashCode()
		{
			return _id;
		}

		/// <summary>Destroyed at the end of the current frame (Engine.runFrame), as Unity does.</summary>
		public static void Destroy(Object obj)
		{
			if (obj && !Engine._pendingDestroy.Contains(obj))
			{
				Engine._pendingDestroy.Add(obj);
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine._objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (go is T)
				{
					return go as T;
				}
				foreach (Component c in go._components)
				{
					if (c is T && c)
					{
						return c as T;
					}
				}
			}
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)_instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)_instantiate(original, parent);
		}

		// ---- copying ----

		static Object _instantiate(Object original, Transform parent)
		{
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component)
			{
				srcGo = ((Component)original).gameObject;
			}
			if (srcGo == null)
			{
				// Unity's Instantiate can copy any Object, such as a Material; this stub throws
				// for anything but a GameObject or a Component.
				throw new ArgumentException("Instantiate: only GameObjects and Components can be copied here");
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = _cloneTree(srcGo, map);
			copy.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
			{
				if (kv.Key is Component && !(kv.Key is Transform))
				{
					_copyFields(kv.Key, kv.Value, kv.Key.GetType(), map);
				}
			}
			if (parent != null)
			{
				copy.transform._setParent(parent, false, false);
			}
			else if (srcGo.transform._parent != null)
			{
				copy.transform._localPosition = srcGo.transform.position;
				copy.transform._localRotation = srcGo.transform.rotation;
			}
			copy._setActiveInternal(srcGo._activeSelf);
			return map[original];
		}

		static GameObject _cloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform, dt = go.transform;
			map[st] = dt;
			dt._localPosition = st._localPosition;
			dt._localRotation = st._localRotation;
			dt._localScale = st._localScale;
			foreach (Component c in src._components)
			{
				if (c is Transform || !c)
				{
					continue;
				}
				map[c] = go._attach(c.GetType());
			}
			foreach (Transform child in st._children)
			{
				if (!child)
				{
					continue;
				}
				GameObject cc = _cloneTree(child.gameObject, map);
				cc._activeSelf = child.gameObject._activeSelf;
				cc.transform._parent = dt;
				dt._children.Add(cc.transform);
			}
			return go;
		}

		static readonly Assembly _engineAssembly = typeof(Object).Assembly;

		// Unity's rules: public, not static/readonly/[NonSerialized], of a serializable type.
		// Stand-in engine classes copy all their fields except [NonSerialized] ones.
		internal static void _copyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == _engineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					object v = f.GetValue(src);
					if (engine)
					{
						f.SetValue(dst, _copyValue(v, map, 0, true));
					}
					else if (f.IsPublic && _serializable(f.FieldType, true))
					{
						f.SetValue(dst, _copyValue(v, map, 0, false));
					}
				}
			}
		}

		static bool _serializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return allowCollection && t.GetArrayRank() == 1 && _serializable(t.GetElementType(), false);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return allowCollection && _serializable(t.GetGenericArguments()[0], false);
			}
			if (t.IsValueType && t.Assembly == _engineAssembly)
			{
				return true;
			}
			return !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object _copyValue(object v, Dictionary<Object, Object> map, int depth, bool engine)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
			{
				return v;
			}
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					r.SetValue(_copyValue(a.GetValue(i), map, depth, engine), i);
				}
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					l.Add(_copyValue(e, map, depth, engine));
				}
				return l;
			}
			if (engine || (t.IsValueType && t.Assembly == _engineAssembly) || depth >= 10)
			{
				return v;
			}
			// a [Serializable] class or struct: a new value with its serialized fields copied
			object n;
			if (t.IsValueType)
			{
				n = RuntimeHelpers.GetUninitializedObject(t);
			}
			else
			{
				try
				{
					n = Activator.CreateInstance(t, true);
				}
				catch (MissingMethodException)
				{
					n = RuntimeHelpers.GetUninitializedObject(t);
				}
			}
			for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
			{
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && f.IsPublic && _serializable(f.FieldType, true))
					{
						f.SetValue(n, _copyValue(f.GetValue(v), map, depth + 1, false));
					}
				}
			}
			return n;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Unity's attribute has constructors for one, two or three types (m_Type0 to m_Type2);
		/// this stub keeps only the first, so AddComponent adds just that one requirement.
		/// </summary>
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public enum SendMessageOptions
	{
		/// <summary>
		/// Unity also defines RequireReceiver as 0; here DontRequireReceiver is the only member.
		/// </summary>
		DontRequireReceiver = 1
	}
}
