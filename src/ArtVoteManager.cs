using Firebase.RemoteConfig;
using UnityEngine;

/// <summary>
/// Shows the mini-games promo that the remote config describes: hidden unless minigames_isenabled_bool
/// is "true", with minigames_header_string as its header and minigames_link_string opened on a click.
/// </summary>
public class ArtVoteManager : MonoBehaviour
{
	public static ArtVoteManager Instance;
	public GameObject Promo;
	public UILabel Header;

	private string _link;
	private volatile bool _isUpdated;

	public void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// May be called off the main thread, so it only raises a flag that Update reads.
	/// </summary>
	public void OnRemoteConfigUpdate()
	{
		_isUpdated = true;
	}

	public void Update()
	{
		if (!_isUpdated) return;
		_isUpdated = false;
		Promo.SetActive(FirebaseRemoteConfig.GetValue("minigames_isenabled_bool").BooleanValue);
		Header.text = FirebaseRemoteConfig.GetValue("minigames_header_string").StringValue;
		_link = FirebaseRemoteConfig.GetValue("minigames_link_string").StringValue;
	}

	public void OnPromoClick()
	{
		Application.OpenURL(_link);
	}
}
