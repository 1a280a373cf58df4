/*
 * Moves the player vehicle between three lanes and checks its collisions on every physics step.
 * FixedUpdate tests the player collider against obstacles and coins. An obstacle hit costs a life
 * through GameController and blinks the sprite; a coin is queued for removal in ObjectsController
 * and adds 10 coins. A probe collider for the current lane points the Tip arrow toward a free lane
 * while that lane holds an obstacle, unless TipBlocker is set. ObjectsController sets TipBlocker
 * at the seventh obstacle and clears it when generation stops.
 */
using UnityEngine;
    
public class AmbulanceController : MonoBehaviour
{
	public GameController GameControl;
	public Transform Player;                        
	public UISprite PlayerSprite;                   
	public BoxCollider2D PlayerCollider;            
	public Transform[] FakeTransforms;              
	public BoxCollider2D[] FakeCollider2Ds;         
	public Transform[] PlayerPositions;             
	public string TargetTag;                        
	public string CoinTag;                        
	public float TweenTime;
	public SimpleCoinsContoller CoinsContoller;
	public Transform Tip;
	public bool TipBlocker;
	/// <summary>
	/// Lane index from 0 to 2, starting in the middle lane 1. It indexes FakeTransforms,
	/// FakeCollider2Ds and PlayerPositions, so each needs at least three entries.
	/// </summary>
	private int _currentPosition = 1;
	private bool _moveBlocker;

	public void FixedUpdate()
	{
		// The tip is hidden at the start of every step and shown again below only while the
		// current lane's probe still hits, so it vanishes as soon as the lane is clear.
		Tip.gameObject.SetActive(false);
		RaycastHit2D hit;
		if (Physics2DExt.NGUICollisionByTag(Player, PlayerCollider, TargetTag, out hit))
		{
			// Disabling the struck collider keeps the same obstacle from costing another life on
			// later steps.
			hit.collider.enabled = false;

			GameControl.LifeChange();
			StartCoroutine(Blinking()); 
			SoundManager.Instance.PlaySound("ambulance_hitobstacle", false, false);
		}

		if (Physics2DExt.NGUICollisionByTag(Player, PlayerCollider, CoinTag, out hit))
		{
			hit.collider.enabled = false;

			ObjectsController.Instance.AddToRemovalList(hit.transform);
			GameControl.CoinsEarnedCounter += 10;
			CoinsContoller.AddCoins(10);
			CoinsContoller.GiftingCoinsAnimation();
		}
		if (Physics2DExt.NGUICollisionByTag(FakeTransforms[_currentPosition], FakeCollider2Ds[_currentPosition],
		                                    TargetTag, out hit))
		{
			// Picks the first other lane whose probe is clear. For example, in lane 1 with lane 0
			// blocked and lane 2 free, i=0 fails and i=2 matches; since 1<2 the tip is mirrored
			// with x scale -1. If no lane is free, the tip keeps its previous scale.
			for (int i = 0; i < 3; i++)
			{
				if (i != _currentPosition
				    && !Physics2DExt.NGUICollisionByTag(FakeTransforms[i], FakeCollider2Ds[i], TargetTag, out hit))
				{
					if (_currentPosition < i)
					{
						Tip.localScale = new Vector2(-1f, 1f);
					}
					else
					{
						Tip.localScale = new Vector2(1f, 1f);
						// Only a free lane to the left plays this sound.
						SoundManager.Instance.PlaySound("ambulance_turnleft", false);
					}
					break;
				}
			}

			// The blocker only stops the tip from showing; the scale and sound above still apply.
			if (TipBlocker)
			{
				return;
			}
			Tip.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Three off/on alpha cycles of about 0.1 s each, roughly 0.6 s in all, ending fully visible.
	/// </summary>
	private System.Collections.IEnumerator Blinking()
	{
		PlayerSprite.alpha = 0f;
		yield return new WaitForSeconds(0.1f);
		PlayerSprite.alpha = 1f;
		yield return new WaitForSeconds(0.11f);
		PlayerSprite.alpha = 0f;
		yield return new WaitForSeconds(0.1f);
		PlayerSprite.alpha = 1f;
		yield return new WaitForSeconds(0.1f);
		PlayerSprite.alpha = 0f;
		yield return new WaitForSeconds(0.1f);
		PlayerSprite.alpha = 1f;
	}

	public void MoveLeft()
	{
		// Set by AnimateFinish, after which no lane change happens.
		if (_moveBlocker)
			return;

		if (_currentPosition > 0 )
			_currentPosition--;
		else
			return;

		LeanTween.moveLocal(Player.gameObject, PlayerPositions[_currentPosition].localPosition, TweenTime);

		// Tilts 6 degrees toward the move and resets after TweenTime; the Invoke string must match
		// the method name ResetRotation.
		Player.localRotation = Quaternion.Euler(0f, 0f, 6f);
		Invoke("ResetRotation", TweenTime);

		PlaySoundOnTurn();
	}

	public void MoveRight()
	{
		if (_moveBlocker)
			return;

		if (_currentPosition < 2 )
			_currentPosition++;
		else
			return;

		LeanTween.moveLocal(Player.gameObject, PlayerPositions[_currentPosition].localPosition, TweenTime);

		Player.localRotation = Quaternion.Euler(0f, 0f, -6f);
		Invoke("ResetRotation", TweenTime);

		PlaySoundOnTurn();
	}

	private void ResetRotation()
	{
		Player.localRotation = Quaternion.Euler(0f, 0f, 0f);
	}

	/// <summary>
	/// Drives the vehicle up to y 1500 over 2 s, keeping its x, and locks out further lane changes.
	/// </summary>
	public void AnimateFinish()
	{
		LeanTween.moveLocal(Player.gameObject, new Vector3(Player.localPosition.x, 1500f), 2f);
		_moveBlocker = true;
	}

	/// <summary>
	/// Runs after the lane index has changed, so it probes the lane just entered and warns if it
	/// already holds an obstacle.
	/// </summary>
	private void PlaySoundOnTurn()
	{
		RaycastHit2D hit;
		if (Physics2DExt.NGUICollisionByTag(FakeTransforms[_currentPosition], FakeCollider2Ds[_currentPosition],
		                                    TargetTag, out hit))
		{
			SoundManager.Instance.PlaySound("ambulance_turnonobstacle", false, false);
		}
	}
}
