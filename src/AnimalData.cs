/*
 * Holds one animal's scene references, anchor transforms and positions for other scripts to read;
 * for example, swiped issue objects are copied under IssueParent.
 */
using UnityEngine;

public class AnimalData : MonoBehaviour
{
	#region Objects
    public Transform WoundParent;
    public Transform IssueParent;
    public int[] BannedCareTools;

	/// <summary>
	/// Serializable so each named group of spot transforms can be filled in the Inspector.
	/// </summary>
	[System.Serializable]
	public class NewSpots
	{
		public string Name;
		public Transform[] SpotsArray;
	}

	/// <summary>
	/// Wound and issue spots each use a list of these named groups.
	/// </summary>
	public NewSpots[] WoundsSpots;
	public NewSpots[] IssuesSpots;

	public Transform[] HairPosition;

	public GameObject PainFace;
	public GameObject OpenMouthFace;
	public GameObject Eyes;
	public UnityEngine.Vector3 HealingPosition;
	public UnityEngine.Vector3 CaringPosition;

	public GameObject HealingPostament;
	public GameObject CaringPostament;
	public UIAtlas Atlas;

	public UITexture Bones;

	#region Consultation

	public UISprite DryHair;
	public UnityEngine.Vector3 MouthWoundPosition;

	#endregion

	#region WarmingPanel

	public UnityEngine.Vector3 WarmerPosition;

	#endregion
	#endregion
}
