/*
 * Component whose only data is an inspector-editable size, 800 by 400 by default.
 */
using UnityEngine;

using Core;

class CheatControl : MonoBehaviour {
	public Vector2 debugSize = new Vector2(800, 400);
}
