/*
 * Heals a bruise by swiping. Each swipe fades child 1 out and child 2, a coloured spot, in by
 * SwipeAmount, and briefly shows a pain face at fixed alpha steps. When child 1 reaches zero, it
 * spawns stars, detaches the spot so it outlives this object and reports the heal. Once the star
 * animation ends, the bruise deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class BruiseScript : MonoBehaviour {

    public float SwipeAmount;
    public UISprite Spot;
    private UIWidget _widget;
    private UIWidget _spotWidget;
    private bool _healed = false;
    public bool _firstTime = false;
    public CottonTool Tool;

    public void Awake()
    {
        // Awake relies on child order: index 1 is the bruise widget and index 2 is the spot widget
        // and sprite.
        _widget = transform.GetChild(1).GetComponent<UIWidget>();
        _spotWidget = transform.GetChild(2).GetComponent<UIWidget>();

        _firstTime = true;
    }

    public void Swipe(Transform bruise, int spotIndex)
    {
        // The spot sprite is chosen only on the first swipe after Awake, from the index that swipe
        // passes in.
        if (_firstTime)
            SetSpot(spotIndex);
  

        _widget.alpha -= SwipeAmount;
        _spotWidget.alpha += SwipeAmount;

        // This is true for alpha within 0.005 of 0.3, 0.6 or 0.9. For example, alpha 0.6 gives
        // 0.605 % 0.3 = 0.005, which is under 0.01. The alpha > 0.1 test rules out the band around
        // zero.
        if((_widget.alpha + 0.005f) % 0.3f < 0.01 && _widget.alpha > 0.1)
        {
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        }

        if(_widget.alpha <= 0 && !_healed)
        {

            GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigParent, HealingProcess.Instance.StarsAnimation);

            stars.transform.position = bruise.position;

            StartCoroutine(DestroyStars(stars));

            // Moving the spot out from under this object means the later deactivation does not
            // hide it. DestroyOnDisable makes it destroy itself the next time it is disabled.
            _spotWidget.transform.SetParent(ToolsPositions.Instance.ToolParent.transform);

            _spotWidget.GetComponent<Deactivate>().DestroyOnDisable();

            // The heal index is read from CottonTool.Instance, not from the Tool field.
            HealingProcess.Instance.HealWound(CottonTool.Instance.WoundHealIndex, bruise);

            // _healed stops further swipes from healing again until DestroyStars clears it.
            _healed = true;
        }
    }


    private void SetSpot(int index)
    {
        string spriteName = string.Empty;

        switch (index)
        {
            case 1:
            case 2:
                spriteName = "green"; break;
            case 3:
            case 4:
                spriteName = "iodium"; break;
        }

        transform.GetChild(2).GetComponent<UISprite>().spriteName = spriteName;

        _firstTime = false;

    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);

        Destroy(stars);

        NGUITools.SetActive(this.gameObject, false);

        // Clearing the flag lets the bruise heal again if the object is reactivated.
        _healed = false;
    }
}
