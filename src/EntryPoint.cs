/*
 * Startup component: Awake marks the game as started and enables multi-touch without mouse
 * emulation, then Start moves GameManager into the Init state.
 */
using UnityEngine;

class EntryPoint : MonoBehaviour
{
    void Awake()
    {
		Debug.Log("EntryPoint: isGameStarted=true");
		Debug.Log("Touch? = " + Input.touchSupported);
        GameManager.isGameStarted = true;
		Input.multiTouchEnabled = true;

		Input.simulateMouseWithTouches = false;
	}

    void Start()
    {
        GameManager.S.switchState(GameManager.State.Init);
    }
}
