using UnityEngine;

using ttCore;

/// <summary>
/// weapon gamescene view.
/// Dont make logic. Just view behavior
/// </summary>
class WeaponRef : MonoBehaviour
{
}
