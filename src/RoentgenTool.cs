/*
 * Runs a tool that, while grabbed, reparents the current animal's Bones under ToolParent, shows
 * them and pins them in world space, while RoentgetTexture and the collider widen. GetSpots loads
 * broken-bone prefabs from Resources onto the bones at each object tagged SpotsTag, and HealBroke
 * maps one of them back to its spot to heal it. Dropping the tool with ClipCollider over a
 * TargetTag object leaves it in place. OnDeactivate resets the tool, tweens it to SpawnPosition
 * and destroys it.
 */
using UnityEngine;

public class RoentgenTool : BaseTool
{
	public static RoentgenTool Instance;
	
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	
	public Vector2 NormalColliderSize;
	public Vector2 BigColliderSize;
	
	public Transform ToolParent;	
	public UITexture RoentgetTexture;
	public int WorkWidth;
	public int PanelWidth;
	
	public UIPanel ClippingPanel;
	public BoxCollider2D ClipCollider;
	
	public bool IsRoentgenActive;
	public bool TrickBlocker;
	
	public string SpotsTag;
	public GameObject[] _spots = new GameObject[3];
	
	public GameObject SignPrefab;
	public GameObject[] _brokes = new GameObject[3];
	
	private bool _isReturn;
	private Transform _bonesTransform;
	private Vector3 _bonesTransformPosition;
	private AnimalData _currentData;
	private bool _isOnWound;
	
	public string[] PrefabsFolderName;

	protected override void Awake ()
	{
		base.Awake();
		
		Instance = this;
		_currentData = HealingProcess.Instance.GetCurrentAnimalData();
		// _spots and _brokes stay unset until GetSpots runs two seconds after Awake.
		Invoke("GetSpots", 2.0f);
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Retries the lookup whenever the array is empty, for example after a GetSpots call that
		// found no tagged objects.
		if (_spots.Length == 0) {
			Invoke("GetSpots", 0.1f);
		}
	}

	protected override void OnPress(bool isPressed)
	{		
		base.OnPress(isPressed);
		
		// Once a drop has landed on a wound, every later press and release is ignored.
		if (_isOnWound) {
			return;
		}
		
		if (!isPressed) {
			OnDragDropRelease(gameObject);			
			return;
		}
		
		if (_isReturn) {
			return;
		}		
			
		if (LeanTween.isTweening(gameObject)) {
			return;
		}
		
		if (!_isOnWound) {
			LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		}
		
		DoATrick();		
		OnDragDropStart();
		
		RoentgetTexture.width = WorkWidth;
		
		Collider.size = BigColliderSize;
		IsRoentgenActive = true;
		
		_currentData.Bones.gameObject.SetActive(true);
		StartCoroutine(SoundManager.Instance.PlayLoop("healing_roentgen"));		
	}
	
	/// <summary>
	/// Moves the bones under the tool and records their world position, which LateUpdate then holds
	/// fixed.
	/// </summary>
	void DoATrick ()
	{
		_currentData.Bones.transform.SetParent(ToolParent);
		_currentData.Bones.ParentHasChanged();
		
		_bonesTransform = _currentData.Bones.transform;
		_bonesTransformPosition = _bonesTransform.position;
		
		_currentData.Bones.gameObject.SetActive(true);
		HealingProcess.Instance.Highlight(TargetTag, true);
	}
	
	public void LateUpdate()
	{
		if (!_bonesTransform) {
			return;
		}
		
		// Resets the bones every frame, so the tool, now their parent, slides over them instead of
		// carrying them along.
		_bonesTransform.position = _bonesTransformPosition;
	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{		
		// Over a wound the base release is skipped, so the tool stays where it was dropped, with
		// its collider on and its active state kept.
		if (CheckForWoundFounded() && !_isReturn) {
			Collider.enabled = true;
			return;
		}
		
		base.OnDragDropRelease(surface);

		if (GetComponent<TweenPosition>()) {
			return;
		}

		Collider.size = NormalColliderSize;		
		_currentData.Bones.gameObject.SetActive(false);
		
		RoentgetTexture.width = PanelWidth;		
		IsRoentgenActive = false;
		
		SoundManager.Instance.StopLoop();
	}
	
	protected void OnDeactivate()
	{
		HealingProcess.Instance.HomeButtonBlocker = true;
		
		Collider.size = NormalColliderSize;
		_currentData.Bones.gameObject.SetActive(false);
		
		RoentgetTexture.width = PanelWidth;
		IsRoentgenActive = false;

		var pos = transform.position;
		_isReturn = true;

		transform.position = pos;
		Collider.enabled = false;

		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration,
			SpawnPosition, true).AddOnFinished(OnMovingFinished);
	}
	
	void OnMovingFinished()
	{
		// The unload coroutine is started on HealingProcess because coroutines on this object stop
		// when it is destroyed.
		HealingProcess.Instance.StartCoroutine(Unload());
		Destroy(gameObject);
		HealingProcess.Instance.HomeButtonBlocker = false;
	}
	
	System.Collections.IEnumerator Unload()
	{
		yield return new WaitForEndOfFrame();
		Resources.UnloadUnusedAssets();
	}
	
	private bool CheckForWoundFounded ()
	{
		var res = false;
		
		RaycastHit2D hit;
		
		if (Physics2DExt.NGUICollisionByTag(mTrans, ClipCollider, TargetTag, out hit)) {
			res = true;
		}
		
		_isOnWound = res;		
		return res;
	}

	/// <summary>
	/// Undoes DoATrick: it hides the bones, moves them back under the current animal data and
	/// deactivates the tool.
	/// </summary>
	public void BackwardTrick ()
	{
		_currentData = HealingProcess.Instance.GetCurrentAnimalData();

		_currentData.Bones.gameObject.SetActive(false);
		_currentData.Bones.transform.SetParent(_currentData.GetComponent<Transform>());
		_currentData.Bones.ParentHasChanged();

		gameObject.SetActive(false);
	}
	
	private void GetSpots()
	{
		_currentData = HealingProcess.Instance.GetCurrentAnimalData();
		_spots = GameObject.FindGameObjectsWithTag(SpotsTag);
		
		for (int i = 0; i < _spots.Length; i++) {
			var spot = _spots[i];

			// Spot i uses prefab i; with folder name F for the current AnimalId, spot 1 loads
			// BrokeBonePrefabs/F/BrokeBone 1. _brokes needs at least as many slots as there are
			// spots.
			var resourcesPath = "BrokeBonePrefabs/" + PrefabsFolderName[HealingProcess.Instance.AnimalId] + "/BrokeBone " + i;

			var prefab = Resources.Load(resourcesPath, typeof(GameObject)) as GameObject;
			var broke = NGUITools.AddChild(_currentData.Bones.gameObject, prefab);
			broke.transform.localPosition = spot.transform.localPosition;
			
			_brokes[i] = broke;			
		}
	}
	
	public void HealBroke (GameObject broke)
	{
		// Relies on _brokes and _spots sharing indices; broke must be an object stored by
		// GetSpots, otherwise IndexOf gives -1 and the indexing throws.
		var spotNumber = System.Array.IndexOf(_brokes, broke);
		
		HealingProcess.Instance.HealWound(WoundHealIndex, _spots[spotNumber].transform);
		CreateSign(_spots[spotNumber].transform.localPosition);
	}
	
	private void CreateSign (Vector3 pos)
	{
		var sign = NGUITools.AddChild(_currentData.Bones.gameObject, SignPrefab);
		sign.transform.localPosition = pos;
	}
}
