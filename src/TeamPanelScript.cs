/*
 * A panel that only destroys its own object when its close button is pressed.
 */
using UnityEngine;

public class TeamPanelScript : MonoBehaviour
{
    public void OnCloseButton()
    {
        Destroy(gameObject);
    }
}
