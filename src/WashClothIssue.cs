/*
 * Turns scrubbing on a wash spot into foam. Awake takes child 1 as the foam layer and child 2 as
 * the dirt. Each Swipe raises foam alpha and lowers dirt alpha by SwipeAmount, and near each
 * multiple of 0.3 adds three shower foams. At full foam it hides child 0, counts the spot on
 * WashClothTool, shows the shower at the fifth spot and plays stars once.
 */
using System.Collections;
using UnityEngine;

public class WashClothIssue : MonoBehaviour
{
    public float SwipeAmount;
    /// <summary>
    /// Each foam burst grows the array by three and writes three more at _index, so the shower
    /// fades every foam of the spot.
    /// </summary>
    public FoamScript[] Foam = new FoamScript[3];

    private UIWidget _foamLayer;
    private bool _swiped;
    private int _index;
    private UIWidget _dirt;

    public void Awake()
    {
        _foamLayer = transform.GetChild(1).GetComponent<UIWidget>();
        _dirt = transform.GetChild(2).GetComponent<UIWidget>();
    }
    public void Swipe(Transform issue, int healIndex)
    {
        _foamLayer.alpha += SwipeAmount;
        _dirt.alpha -= SwipeAmount;
      
        // The burst fires while alpha is between about 0.295 and 0.305, and again near 0.6 and
        // 0.9. The alpha > 0.1 test rules out the window near 0.
        if ((_foamLayer.alpha + 0.005f) % 0.3f < 0.01 && _foamLayer.alpha > 0.1f && !_swiped)
        {
            System.Array.Resize(ref Foam, _index + 3);
            for (int i = 0; i < 3; i++)
            {
                Foam[_index] = FoamController.Instance.CreateFoamForShower(issue.position ,issue.gameObject);
                _index++;
            }
           
        }

        if (_foamLayer.alpha >= 1f && !_swiped)
        {
            
            transform.GetChild(0).GetComponent<UISprite>().enabled = false;
            WashClothTool.Instance.CompletedClothCounter ++;
            if (WashClothTool.Instance.CompletedClothCounter == 5)
            {
                WashClothTool.Instance.ShowShower();

            }
            var starsObj = NGUITools.AddChild(HealingProcess.Instance.OrigCareParent ,HealingProcess.Instance.StarsAnimation);
            starsObj.transform.position = issue.position;
            StartCoroutine(DestroyStars(starsObj));
            _swiped = true;
            
        }
    }
    
    private IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
    }
    
}
