using System;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The in-game HUD on the field (UICamera.fallThrough): each touch held on the field is in
	/// GameWorld.touches until it is lifted.
	/// </summary>
	class GameHUD : MonoBehaviour, IGameHUD
	{
		void OnPress(bool pressed)
		{
			var touches = GameWorld.S.touches;
			int id = UICamera.currentTouchID;
			if (!pressed)
			{
				touches.Remove(id);
			}
			else if (!touches.Contains(id))
			{
				touches.Add(id);
			}
		}
	}
}
