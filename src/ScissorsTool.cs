/*
 * Loads a nails prefab for the current animal, records each of its children as a nail target, and
 * while the tool is dragged turns it toward the nearest uncut nail and cuts any nail its working
 * zone touches. Awake takes the paw sprite and nail controller from ToolsPositions, and GetSpots
 * fills the nail arrays 0.2 seconds later. FixedUpdate picks _closestNail for Update to aim at,
 * and counts cuts down in NailCount. At zero, DeleteNails clears the nails and paws. OnDeactivate
 * tweens the tool back to SpawnPosition and destroys it, holding HomeButtonBlocker until then.
 */
using UnityEngine;

public class ScissorsTool : BaseTool
{
    public NailsController MyNailController;
    public Transform[] NailsTransform;
    public BoxCollider2D WorkingZoneCollider;
    public Transform WorkingZoneTransform;

    public int NailCount;

    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D Collider;
    public UISprite Paw;
    

    public string[] NailsPrefabNames;
    private int _closestNail;
    private bool _isReturn;


    protected override void Awake()
    {
        base.Awake();
        Paw = ToolsPositions.Instance.PawSprite;
        MyNailController = ToolsPositions.Instance.NailsControllerObj;
        Invoke("GetSpots", .2f);
    }

    private void GetSpots()
    {
        var animalData = HealingProcess.Instance.GetCurrentAnimalData();
        Paw.atlas = animalData.Atlas;
        // The prefab path is "Nails/" plus the name at AnimalId, so NailsPrefabNames needs an
        // entry for every animal id in use.
        var nailsPrefab = Resources.Load("Nails/"+NailsPrefabNames[HealingProcess.Instance.AnimalId], typeof(GameObject)) as GameObject;
        var nails = NGUITools.AddChild(ToolsPositions.Instance.NailParent, nailsPrefab);
        // Child i goes into both the wound list for WoundHealIndex and NailsTransform at the same
        // index, so both arrays need at least childCount slots.
        for (int i = 0; i < nails.transform.childCount; i++)
        {
            HealingProcess.Instance.Wounds[WoundHealIndex].Wounds[i] = nails.transform.GetChild(i);
            NailsTransform[i] = nails.transform.GetChild(i);
        }
        // With 4 nail children, NailCount is 4 and the fourth cut triggers DeleteNails.
        NailCount = nails.transform.childCount;
    }

    public bool CheckNails()
    {
        return NailCount != 0;
    }

    public void FixedUpdate()
    {
        if (!mDragging) return;
    
        // Only nails nearer than 5 world units can become _closestNail; if none is, it keeps its
        // previous index.
        float dist = 5;
        for (int i = 0; i < NailsTransform.Length; i++)
        {
            if (NailsTransform[i] == null)
            {
                continue;
            }
            float curdist =Vector3.Distance(mTrans.position, NailsTransform[i].position);
            if (dist > curdist)
            {
                dist = curdist;
                _closestNail = i;
            }
        }

        RaycastHit2D raycast;
        
        if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out raycast))
        {
            // Each FixedUpdate that finds a tagged hit in the working zone counts one cut. At
            // NailCount 1 the count drops to 0, so DeleteNails runs before CutNail gets the hit
            // object.
            NailCount--;
            SoundManager.Instance.PlaySound("care_nails");
            
            if (!CheckNails())
            {
                DeleteNails();
            }
            MyNailController.CutNail(raycast.transform.gameObject,WoundHealIndex);
            // The cut nail is no longer tracked; later FixedUpdate and Update calls skip it as null.
            NailsTransform[System.Array.IndexOf(NailsTransform, raycast.transform)] = null;
        }
    
    }

    protected override void Update()
    {
        base.Update();
        if (!mDragging) return;
        // Once the aimed nail has been cut and nulled, rotation stops until FixedUpdate picks
        // another nail.
        if (NailsTransform[_closestNail] == null) return;
        var rot = Quaternion.LookRotation(mTrans.position - NailsTransform[_closestNail].position, Vector3.forward);
        // Zeroing x and y leaves only the z and w parts, so the tool turns only in the screen
        // plane.
        rot.x = 0;
        rot.y = 0;
        // A factor of deltaTime*10 eases toward the target each frame instead of snapping.
        mTrans.rotation = Quaternion.Slerp(mTrans.rotation,rot,Time.deltaTime*10);
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
        }
        else
        {
            // A press is ignored while the tool is returning or a grab tween is still running.
            if (_isReturn) return;
            if (LeanTween.isTweening(gameObject)) return;
            LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
            MyNailController.Activate(true);
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            OnDragDropStart();
            MyNailController.Widget.alpha = 1f;
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        if (_isReturn) Collider.enabled = false;
        // A TweenPosition is attached once OnDeactivate starts the return, and then the resting
        // rotation and the controller shutdown are skipped.
        if (GetComponent<TweenPosition>()) return;
        mTrans.rotation = new Quaternion(0,0,-0.7f,1);
        MyNailController.Activate(false);
    }

    public void DeleteNails()
    {
        // This matches every object tagged Nail or Paw in the scene, not only the ones spawned by
        // GetSpots.
        GameObject[] nails = GameObject.FindGameObjectsWithTag("Nail");
        foreach (var nail in nails)
        {
            Destroy(nail);
        }
        GameObject[] paws = GameObject.FindGameObjectsWithTag("Paw");
        foreach (var paw in paws)
        {
            Destroy(paw);
        }
        
        Paw.atlas = null;
    }
    
    protected void OnDeactivate()
    {
        var curPos = transform.position;
        // A tool still at its spawn point is only hidden, with no return tween.
        if (curPos == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }
        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        // Writes back the position read before StopDragging, so the tween starts where the tool
        // was.
        transform.position = curPos;
        Collider.enabled = false;
        mTrans.rotation = new Quaternion(0,0,-2f,1);
        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true)
            .AddOnFinished(OnMovingFinished);
        _isReturn = true;

    }

    private void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }
    

}
