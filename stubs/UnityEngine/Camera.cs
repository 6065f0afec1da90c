// Stand-in for Unity's Camera (UnityEngine): a top-down orthographic camera looking down -Y (screen x = world +x, screen y = world +z).
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		/// <summary>Half the screen height in world units.</summary>
		public float orthographicSize { get; set; } = 5f;

		/// <summary>The first active enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine._objects)
				{
					if (go.activeInHierarchy && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
						{
							return c;
						}
					}
				}
				return null;
			}
		}

		/// <summary>From the camera's height straight down through the screen point (pixels, origin bottom-left).</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 p = transform.position;
			float halfH = orthographicSize, halfW = halfH * Screen.width / Screen.height;
			float x = p.x + (pos.x / Screen.width * 2f - 1f) * halfW;
			float z = p.z + (pos.y / Screen.height * 2f - 1f) * halfH;
			return new Ray(new Vector3(x, p.y, z), Vector3.down);
		}
	}
}
