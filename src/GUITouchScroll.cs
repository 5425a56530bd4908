using UnityEngine;

/// <summary>
/// Touch drag for the scroll views: currentDiff is this frame's drag, 0 without a touch.
/// </summary>
public class GUITouchScroll : MonoBehaviour
{
	public static GUITouchScroll SP;

	public float currentDiff = 0;

	void Awake()
	{
		SP = this;
	}

	void Update()
	{
		currentDiff = Input.touchCount > 0 ? Input.GetTouch(0).deltaPosition.y : 0;
	}
}
