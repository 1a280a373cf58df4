/*
 * Drives the salve-applying stage: while dragged it touches spots tagged TargetTag and shows each
 * spot's sprite with GameAtlas. After two contacts it re-enables both spot colliders. It then sets
 * up the hand tool at its own original position with the same wound index and activates it.
 * Finally it deactivates itself with a return tween that ends in its destruction. The first press
 * also aligns the EyeSalveTaker objects with the animal's spot data.
 */
using UnityEngine;

public class EyeSalveTool : BaseTool {

	public float PositionThreshold;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	public float SwipeAmount;
	public GameObject SalvePrefab;
	public Transform HandTool;
	public UIAtlas GameAtlas;

	private bool _isReturn;
	private Vector3 _origPos;
	private GameObject _hit;
	private int _times;
	private bool _firstTime = true;
	private BoxCollider2D[] spots = new BoxCollider2D[2];

	protected override void OnEnable() {
		base.OnEnable ();
		_origPos = transform.position;
	}

	public void FixedUpdate() {

		if (!mDragging) return;
		
		RaycastHit2D hit;
		if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit)) return;

		_hit = hit.transform.gameObject;

		// Each contact disables that spot's collider so the same spot is not counted on the next
		// step; only the first two are stored.
		if (_times < 2) {
			spots [_times] = _hit.GetComponent<BoxCollider2D> ();
			_hit.GetComponent<BoxCollider2D> ().enabled = false;
		}

		UISprite hitSprite = _hit.GetComponent<EyeSalveSwipingWound> ().Sprite;
		hitSprite.enabled = true;
		hitSprite.atlas = GameAtlas;

		// On the second contact both stored colliders are turned back on so the hand tool can
		// swipe them.
		if (++_times == 2) {
			foreach (BoxCollider2D spot in spots) {
				spot.enabled = true;
			}

			HandTool.SetParent (ToolsPositions.Instance.ToolParent.transform, false);
			HandTool.position = _origPos;
			// Keeps the hand's x and y angles and sets z to 30 degrees.
			HandTool.rotation = Quaternion.Euler(new Vector3(HandTool.eulerAngles.x, HandTool.eulerAngles.y, 30));
			HandTool.GetComponent<EyeSalveHandTool>().WoundHealIndex = WoundHealIndex;
			HandTool.gameObject.SetActive (true);
			Deactivate ();
			// Near-zero alpha hides the tool while it still exists.
			Sprite.alpha = 0.01f;

			PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		}
	}

	protected override void OnPress(bool isPressed) {
		base.OnPress(isPressed);


		//getting EyeSalve takers scale and rotation from the picture
		if (_firstTime) {
			// Needs at least two tagged objects and two entries in spot set 29; pairing follows
			// the order FindGameObjectsWithTag returns.
			GameObject[] eyeSalveTakers = GameObject.FindGameObjectsWithTag ("EyeSalveTaker");

			for (int i = 0; i < 2; i++) {
				eyeSalveTakers[i].transform.rotation = HealingProcess.Instance.GetCurrentAnimalData ().WoundsSpots [29].SpotsArray [i].rotation;
				eyeSalveTakers[i].transform.localScale = HealingProcess.Instance.GetCurrentAnimalData ().WoundsSpots [29].SpotsArray [i].localScale;
			}
			_firstTime = false;
		}


		if (!isPressed) {
			
			OnDragDropRelease(gameObject);
			return;
		}
		
		//animation не закончилась
		if (LeanTween.isTweening(gameObject)) return;
		
		//не был возвращен в начальное положение
		if (_isReturn) return;
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);

		OnDragDropStart ();
	}

	protected override void OnDragDropRelease(GameObject surface) {
		base.OnDragDropRelease(surface);
		
		LeanTween.cancel(gameObject);
	}
	
	protected void OnDeactivate() {
		
		HealingProcess.Instance.HomeButtonBlocker = true;

		// Ends the drag and cancels LeanTween moves before the return tween starts.
		OnDragDropRelease (gameObject);

		Collider.enabled = false;
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
		_isReturn = true;
	}
	
	private void OnMovingFinished() {
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}
}
