// Stand-in for NGUI's widgets (UI plug-in): UIWidget, UISprite, UIAtlas, UITexture, UILabel. UI space is screen pixels:
// a widget's transform.position x/y is its centre on screen (origin bottom-left), width/height its size. Nothing is drawn;
// live widgets are listed so UICamera can hit-test touches against them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	// Live widgets in creation (Awake) order.
	internal static readonly List<UIWidget> list = new List<UIWidget>();

	public int depth;
	int _width = 100;
	int _height = 100;
	AspectRatioSource _keep;
	float _aspect = 1f;

	protected virtual void Awake()
	{
		list.Add(this);
	}

	protected virtual void OnDestroy()
	{
		list.Remove(this);
	}

	// When the aspect is kept, setting one side makes the other follow it.
	public AspectRatioSource keepAspectRatio
	{
		get { return _keep; }
		set
		{
			if (value != AspectRatioSource.Free && _height > 0)
			{
				_aspect = (float)_width / _height;
			}
			_keep = value;
		}
	}

	public int width
	{
		get { return _width; }
		set
		{
			_width = value;
			if (_keep == AspectRatioSource.BasedOnWidth)
			{
				_height = (int)Math.Round(value / _aspect);
			}
		}
	}

	public int height
	{
		get { return _height; }
		set
		{
			_height = value;
			if (_keep == AspectRatioSource.BasedOnHeight)
			{
				_width = (int)Math.Round(value * _aspect);
			}
		}
	}

	// Sets the size to the native size of what the widget shows; a plain widget shows nothing and keeps its size.
	public virtual void MakePixelPerfect()
	{
	}

	protected void setNativeSize(int w, int h)
	{
		var keep = _keep;
		_keep = AspectRatioSource.Free;
		width = w;
		height = h;
		keepAspectRatio = keep;
	}

	internal bool contains(Vector2 p)
	{
		Vector3 c = transform.position;
		return Math.Abs(p.x - c.x) <= _width * 0.5f && Math.Abs(p.y - c.y) <= _height * 0.5f;
	}
}

// No sprite sheets are loaded here: a sprite has no native size, so MakePixelPerfect keeps its size.
public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }

	public override void MakePixelPerfect()
	{
		if (mainTexture != null)
		{
			setNativeSize(mainTexture.width, mainTexture.height);
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}
