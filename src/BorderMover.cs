/*
 * Scrolls a border down at ObjectsController's shared Speed and wraps it to TopPoint once it
 * passes BottomPoint's y.
 */
using UnityEngine;

public class BorderMover : MonoBehaviour
{
	public Vector3 TopPoint;
	public Vector3 BottomPoint;
	public Transform Border;

	public void Update()
	{
		Border.Translate(Vector3.down * Time.deltaTime * ObjectsController.Instance.Speed);
		if (Border.localPosition.y < BottomPoint.y)
		{
			Border.localPosition = TopPoint;
		}
	}
}
