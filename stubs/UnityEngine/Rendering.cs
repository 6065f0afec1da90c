// Stand-in for Unity's rendering parts (UnityEngine): Material property table, Renderer/MeshRenderer, Light, ParticleSystem that plays for a duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		/// <summary>Has "_Color" (white); SetColor adds further properties.</summary>
		public Material()
		{
			name = "Default-Material";
			_colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			_colors = new Dictionary<string, Color>(source._colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public bool HasProperty(string name)
		{
			return _colors.ContainsKey(name);
		}

		public void SetColor(string name, Color value)
		{
			_colors[name] = value;
		}

		public Color GetColor(string name)
		{
			Color c;
			return _colors.TryGetValue(name, out c) ? c : Color.black;
		}
	}

	public class Renderer : Component
	{
		Material[] _materials = { new Material() };
		[NonSerialized] bool _instanced;

		/// <summary>As Unity: reading gives this renderer's own copies of its materials.</summary>
		public Material[] materials
		{
			get
			{
				if (!_instanced)
				{
					_instanced = true;
					for (int i = 0; i < _materials.Length; i++)
					{
						if (_materials[i] != null)
						{
							Material m = new Material(_materials[i]);
							m.name = _materials[i].name + " (Instance)";
							_materials[i] = m;
						}
					}
				}
				return (Material[])_materials.Clone();
			}
			set
			{
				_materials = (Material[])value.Clone();
				_instanced = false;
			}
		}

		public Material material
		{
			get
			{
				Material[] m = materials;
				return m.Length > 0 ? m[0] : null;
			}
		}

		public bool enabled { get; set; } = true;

		public bool isVisible
		{
			// This stub checks only the enabled flag and whether the object is active; in Unity,
			// isVisible is true only while some camera renders the renderer.
			get { return enabled && _go.activeInHierarchy; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public sealed class ParticleSystem : Component
	{
		internal static readonly List<ParticleSystem> _playing = new List<ParticleSystem>();

		/// <summary>Seconds one play lasts unless loop.</summary>
		public float duration = 1f;
		public bool loop { get; set; }
		/// <summary>
		/// Only stored here, so turning emission off changes nothing else; in Unity it stops new
		/// particles from being emitted.
		/// </summary>
		bool _emit = true;
		[NonSerialized] float _elapsed;
		[NonSerialized] bool _isPlaying;

		public bool isPlaying
		{
			get { return _isPlaying; }
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public void Play()
		{
			_elapsed = 0f;
			if (!_isPlaying)
			{
				_isPlaying = true;
				_playing.Add(this);
			}
		}

		public void Stop()
		{
			_isPlaying = false;
			_playing.Remove(this);
		}

		internal static void _tick(float dt)
		{
			foreach (ParticleSystem p in _playing.ToArray())
			{
				if (!p._go.activeInHierarchy)
				{
					continue;
				}
				p._elapsed += dt;
				if (!p.loop && p._elapsed >= p.duration)
				{
					p.Stop();
				}
			}
		}

		public struct EmissionModule
		{
			readonly ParticleSystem _system;

			internal EmissionModule(ParticleSystem system)
			{
				_system = system;
			}

			public bool enabled
			{
				get { return _system._emit; }
				set { _system._emit = value; }
			}
		}
	}
}
