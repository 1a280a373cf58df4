/*
 * Moves one bacterium at a set velocity and lets the player fling it with a swipe. Wall hits
 * bounce it back; a hit with a same-type bacterium hands the merge to BacteriaController and
 * destroys this one.
 */
using System;
using UnityEngine;

public class BacteriaScript : MonoBehaviour
{

	public BacteriaType Type;
	public Transform Transform;
	public Rigidbody2D Rigidbody2D;
	public BoxCollider2D Collider;
	public UISprite Sprite;
	public string BigSpriteName;
	public float Speed;
	public float SwipeTreshold;
	public GameObject Tail;
	public Transform TailTransform;

	private bool _isSwiping = false;
	private Vector2 _tapDown;
	private Vector2 _lastTap;
	private Vector3 _direction = new Vector3(10, 10, 0);

	// Use this for initialization
	public void Awake()
	{
		Invoke("EnableCollider", 1);
	}
	
	// Update is called once per frame
	public void Update () {
		// A press records its start point; on release, a move beyond SwipeTreshold on either axis
		// becomes the new direction. Pressing at (100, 100), releasing at (160, 110) with
		// threshold 50 sets direction (60, 10).
		if (UICamera.IsPressed(this.gameObject))
		{
			if (!_isSwiping)
			{
				_tapDown = UICamera.lastEventPosition;
				_isSwiping = true;
			}
		}
		else if (_isSwiping)
		{
			_lastTap = UICamera.lastEventPosition;
			
			if (Mathf.Abs(_tapDown.x - _lastTap.x) > SwipeTreshold ||
			    Mathf.Abs(_tapDown.y - _lastTap.y) > SwipeTreshold)
			{
				this.Rigidbody2D.AddForce(_lastTap);
				_direction = (_lastTap - _tapDown);
				EnableTail();
				Invoke("DisableTail", 1);
			}

			_isSwiping = false;
		}
	}

	public void FixedUpdate()
	{
		// Velocity is reset every physics step, so only _direction and Speed decide the speed.
		this.Rigidbody2D.velocity = _direction * Speed;

		// A bacterium past 800 on either axis is put back at the centre.
		if (Mathf.Abs(this.Transform.localPosition.x) > 800 ||
		    Mathf.Abs(this.Transform.localPosition.y) > 800)
		{
			this.Transform.localPosition = new Vector2(0, 0);
		}
	}

	public void OnTriggerEnter2D(Collider2D col)
	{
		// Any collider without a BacteriaScript counts as a wall.
		if (!col.transform.GetComponent<BacteriaScript>())
		{
			HitWall();
			return;
		}
		if (col.transform.GetComponent<BacteriaScript>().Type == this.Type)
		{
			SoundManager.Instance.PlaySound("healing_bacteria_sticktogether", false, false, false, 1f);
			BacteriaController.Instance.RemoveBactFromList(this.GetComponent<BacteriaScript>());
			BacteriaController.Instance.SpawnBigBact(this.BigSpriteName, this.Transform.localPosition, this.Type, this.GetComponent<BacteriaScript>().Sprite.spriteName);
			Destroy(this.gameObject);
		}
	}

	void HitWall()
	{
		if (!this.Collider.enabled)
			return;

		// Range(0, 2) with ints yields 0 or 1, so each axis flips and may shift by one.
		_direction.x = -_direction.x+UnityEngine.Random.Range(0, 2);
		_direction.y = -_direction.y+ UnityEngine.Random.Range(0, 2);
		// Turned off for 0.5 s so one wall contact gives only one bounce.
		this.Collider.enabled = false;
		Invoke("EnableCollider", 0.5f);
		EnableTail();
		Invoke("DisableTail", 1);
	}

	void DisableTail()
	{
		this.Tail.SetActive(false);
	}

	void EnableTail()
	{
		this.Tail.SetActive(true);

		var angle = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg;

		// Now we apply it to the Euler Z of the transform
		this.TailTransform.localRotation = Quaternion.Euler (0f,0f,angle+180);
	}

	void EnableCollider()
	{
		this.Collider.enabled = true;
	}

	public void SetDirection(Vector2 newDir)
	{
		_direction = newDir;
	}
	
	public enum BacteriaType
	{
		Red,
		Green,
		Blue,
		Pink,
		Yellow,
		Border
	}
}
