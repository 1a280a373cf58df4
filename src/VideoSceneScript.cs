/*
 * Startup scene: it picks the localization language and title texture from the system language,
 * plays a full-screen movie, then fades in a loader label with animated dots and loads the Main
 * scene about two seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VideoSceneScript : MonoBehaviour
{
    public string       Path;
    public GameObject   Splash;
    public TweenAlpha   Tweener;
    public UILabel      LoaderLabel;
    public UITexture    LabelTexture;
    public Texture      EngTexture;
    public Texture      RuTexture;
    private string      _loaderText;

    public System.Collections.IEnumerator Start()
    {
        SetLabel();
        Handheld.PlayFullScreenMovie(Path, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);
        yield return new WaitForSeconds(0.05f);
        Tweener.enabled = true;
        // The base text is captured here so the dots are always added to it.
        _loaderText = LoaderLabel.text;
        InvokeRepeating("DotsAnimation", 0, 0.5f);
        yield return new WaitForSeconds(2f);
        // LoadScene by name needs a scene called Main in the build settings.
        SceneManager.LoadScene("Main");
    }

    private void SetLabel()
    {
        // English texture by default; only Russian replaces it.
        LabelTexture.mainTexture = EngTexture;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                Localization.language = "Russian";
                LabelTexture.mainTexture = RuTexture;
                break;
            case SystemLanguage.English:
                Localization.language = "English";
                break;
            case SystemLanguage.Spanish:
                Localization.language = "Spanish";
                break;
            case SystemLanguage.German:
                Localization.language = "German";
                break;
            case SystemLanguage.Indonesian:
                Localization.language = "Indonesian";
                break;
            case SystemLanguage.Italian:
                Localization.language = "Italian";
                break;
            case SystemLanguage.French:
                Localization.language = "French";
                break;
            case SystemLanguage.Arabic:
                Localization.language = "Arabic";
                break;
            case SystemLanguage.ChineseSimplified:
                // All three Chinese variants map to the same "Chinese" language entry.
                Localization.language = "Chinese";
                break;
            case SystemLanguage.ChineseTraditional:
                Localization.language = "Chinese";
                break;
            case SystemLanguage.Chinese:
                Localization.language = "Chinese";
                break;
            case SystemLanguage.Portuguese:
                Localization.language = "Portuguese";
                break;
           
            // Any language not listed falls back to English.
            default:
                Localization.language = "English";
                break;
        }
    }

    public void DotsAnimation()
    {
        // Adds a dot every half second until five have been added, then returns to the base text.
        // With a 7-character base, the text resets when it reaches 12 characters.
        if (LoaderLabel.text.Length == _loaderText.Length + 5)
        {
            LoaderLabel.text = _loaderText;
            return;
        }
        LoaderLabel.text += ".";
    }
}
