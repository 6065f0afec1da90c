using UnityEngine;

/// <summary>
/// Something that shows an hp bar: progress 0..1 and the world position of the bar.
/// </summary>
public interface IBarItem
{
	float getBarProgress();
	Vector3 getBarPosition();
}
