// Stand-in for NGUI's UICamera (UI plug-in's input router): a touch goes to the top-most active enabled widget whose
// screen rectangle holds it (highest depth, then latest created), else to fallThrough, as OnPress(true) on down,
// OnDrag(delta) on move, OnPress(false), OnDragEnd() (if it moved) and OnClick() (if lifted over the pressed object)
// on up. Stand-in-only: touchDown/touchMove/touchUp, which the host and tests call in place of the phone's touch screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject pressed;
		public GameObject dragged;
		public bool dragStarted;
	}

	public static GameObject fallThrough;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject { get; set; }

	static readonly Dictionary<int, MouseOrTouch> _touches = new Dictionary<int, MouseOrTouch>();

	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch t;
		if (!_touches.TryGetValue(id, out t))
		{
			t = new MouseOrTouch();
			_touches[id] = t;
		}
		return t;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	// The top-most live active enabled widget holding the point, else fallThrough.
	static GameObject hit(Vector2 pos)
	{
		UIWidget best = null;
		var list = UIWidget.list;
		for (int i = 0; i < list.Count; i++)
		{
			var w = list[i];
			if (w != null && w.enabled && w.gameObject.activeInHierarchy && w.contains(pos) && (best == null || w.depth >= best.depth))
			{
				best = w;
			}
		}
		return best != null ? best.gameObject : fallThrough;
	}

	static MouseOrTouch begin(int id, Vector2 pos)
	{
		var t = GetTouch(id);
		t.delta = new Vector2(pos.x - t.pos.x, pos.y - t.pos.y);
		t.pos = pos;
		currentTouch = t;
		currentTouchID = id;
		hoveredObject = hit(pos);
		return t;
	}

	public static void touchDown(int id, Vector2 pos)
	{
		var t = begin(id, pos);
		t.delta = new Vector2(0f, 0f);
		t.dragStarted = false;
		t.pressed = hoveredObject;
		t.dragged = hoveredObject;
		Notify(t.pressed, "OnPress", true);
	}

	public static void touchMove(int id, Vector2 pos)
	{
		var t = begin(id, pos);
		if (t.delta.x == 0f && t.delta.y == 0f)
		{
			return;
		}
		if (t.dragged != null)
		{
			t.dragStarted = true;
			Notify(t.dragged, "OnDrag", t.delta);
		}
	}

	public static void touchUp(int id, Vector2 pos)
	{
		touchMove(id, pos);
		var t = begin(id, pos);
		var pressed = t.pressed;
		Notify(pressed, "OnPress", false);
		if (t.dragStarted)
		{
			Notify(t.dragged, "OnDragEnd", null);
		}
		if (pressed != null && pressed == hoveredObject)
		{
			Notify(pressed, "OnClick", null);
		}
		_touches.Remove(id);
	}
}
