// Stands in for NGUI's UIDragDropItem, the base of the game's tools. UICamera sends it OnPress, OnDragStart
// and OnDrag; a drag (started by the pointer's drag or by the game's own OnDragDropStart call) moves the item
// with the pointer, and ends with OnDragDropRelease: called by the game itself, by StopDragging, or here in the
// first Update after the press ended, with the object under the pointer as the surface; the release turns the
// item's collider back on.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	/// <summary>False: the item cannot be dragged.</summary>
	public bool interactable = true;

	protected Transform mTrans;
	protected Collider2D mCollider2D;
	protected bool mDragging;
	bool mPressed;

	protected virtual void Awake()
	{
		mTrans = transform;
		mCollider2D = GetComponent<Collider2D>();
	}

	protected virtual void OnEnable() { }

	protected virtual void OnDisable()
	{
		mPressed = false;
		mDragging = false;
	}

	/// <summary>Releases a drag that is still on after the press ended.</summary>
	protected virtual void Update()
	{
		if (mDragging && !mPressed) StopDragging(UICamera.ObjectUnderPointer(gameObject));
	}

	/// <summary>Records the press; the game starts the drag itself (OnDragDropStart) or the pointer's drag does.</summary>
	protected virtual void OnPress(bool isPressed)
	{
		mPressed = isPressed;
	}

	/// <summary>Starts dragging a pressed item (sent by UICamera when the pointer starts to drag it).</summary>
	protected virtual void OnDragStart()
	{
		if (mPressed && !mDragging) OnDragDropStart();
	}

	protected virtual void OnDragDropStart()
	{
		if (interactable) mDragging = true;
	}

	/// <summary>Pointer movement while pressed (sent by UICamera).</summary>
	protected virtual void OnDrag(Vector2 delta)
	{
		if (mDragging) OnDragDropMove(delta);
	}

	/// <summary>Moves the item by the pointer's movement: world units are screen pixels.</summary>
	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.position = mTrans.position + new Vector3(delta.x, delta.y, 0f);
	}

	/// <summary>Ends the drag, if any, dropping the item on go.</summary>
	public void StopDragging(GameObject go = null)
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(go);
	}

	/// <summary>The item was dropped on surface (whatever the caller names); its collider is on again, so it can be
	/// picked up again (the game's tools turn it off after this when they are done).</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		if (mCollider2D != null) mCollider2D.enabled = true;
	}
}
