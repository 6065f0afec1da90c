// Stand-in for Swift Shadows (blob-shadow plug-in): nothing is drawn here, so a shadow has nothing to take out of the
// drawing when it is unregistered.
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
	public class SwiftShadow : MonoBehaviour
	{
		public void UnregisterShadow()
		{
		}
	}
}
