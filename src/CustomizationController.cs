/*
 * Shares twenty sprite-choice indexes, read by CustomizableObject through ToolId.
 */
using UnityEngine;

public class CustomizationController : MonoBehaviour
{
    public static CustomizationController Instance;
    public int[] SpriteIndexes = new int[20];

    public void Awake()
    {
        Instance = this;
    }
}
