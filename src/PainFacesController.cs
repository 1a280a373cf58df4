using UnityEngine;

/// <summary>
/// Fades pain and open-mouth faces in and out; _currentFace is the pain face that ChangeFaceBack fades.
/// </summary>
public class PainFacesController : MonoBehaviour {

    public static PainFacesController Instance;

    public float TweenTime;
    public float FreezeTime;

    private int _currentAnimalId;

    private UISprite _currentFace;


    public void Start()
    {
        // Instance is set in Start, so callers before that see null.
        Instance = this;
    }

    /// <summary>
    /// Fades the face in, holds it for FreezeTime, then fades it out.
    /// </summary>
    public void ChangeFace(GameObject painFace)
    {
       // The tween keeps the face it began with, so a later call does not turn it onto another face.
       var face = _currentFace = painFace.GetComponent<UISprite>();
       
        LeanTween.value(face.gameObject, (float val) => 
        {
            face.alpha = val;

        }, 0, 1, TweenTime).onComplete+= () =>
         {
                // ChangeFaceBack fades whatever _currentFace holds then, which a later call may
                // have replaced.
                Invoke("ChangeFaceBack", FreezeTime);
         };
    }
   
    /// <summary>
    /// true fades the open-mouth face in; false fades it out from full alpha.
    /// </summary>
    public void OpenMouth(bool on)
    {
            GameObject face = HealingProcess.Instance.GetCurrentOpenMouthFace();

            var sprite = face.GetComponent<UISprite>();

            if(on)
            LeanTween.value(sprite.gameObject,(float val) => 
            {
                sprite.alpha = val;

            }, 0, 1, TweenTime);

            else

                LeanTween.value(sprite.gameObject, (float val) =>
                {
                    sprite.alpha = val;

                }, 1, 0, TweenTime);
          
    }

    private void ChangeFaceBack()
    {
       
        LeanTween.value(_currentFace.gameObject, (float val) => 
        {
            _currentFace.alpha = val;

        }, 1, 0, TweenTime);
    }
}
