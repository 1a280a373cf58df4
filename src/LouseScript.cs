/*
 * Moves a louse in a straight line each frame while Interactable is true. It bounces off colliders
 * tagged "LoupeEdge" and is put back at (0,-700) if it drifts more than 2500 units from the origin
 * on either axis.
 */
using UnityEngine;

public class LouseScript : MonoBehaviour {
	
	public int Lifes;
	public Transform Louse;
	public Transform LouseSpriteTransform;
    public BoxCollider2D Collider;
	private Vector3 _direction = new Vector3(1,1,0);
	public float Speed;
	public GameObject Explosion;
	public Animation BarrelRoll;
	
	public bool Interactable = true;
	
	public void Awake()
	{
		// The int overload of Random.Range returns -2 to 1, so each component starts between about
		// -2.3 and 1.3.
		_direction.x = Random.Range(-2,2) + Random.Range(-0.3f,0.3f);
		_direction.y = Random.Range(-2,2) + Random.Range(-0.3f,0.3f);
	}
	
	public void Update()
	{   
		if(!Interactable)
		{
			return;
		}
		
		// Translate moves the louse in its own space, scaled by Speed and frame time.
		Louse.Translate(_direction * Time.deltaTime * Speed);
		
		if(Mathf.Abs(Louse.localPosition.x) > 2500 || Mathf.Abs(Louse.localPosition.y) > 2500)
		{
		    Louse.localPosition = new Vector3(0,-700);
		}

        RaycastHit2D hit;
		if(Physics2DExt.NGUICollisionByTag(Louse, Collider, "LoupeEdge", out hit))
		{
			if(Collider.enabled)
			{
				// Turning the collider off for 0.1 seconds stops the same edge from flipping the
				// direction back on the next few frames.
				Collider.enabled = false;
				
				Invoke("ResetCollider", 0.1f);

				_direction.x = -_direction.x + Random.Range(-0.3f,0.3f);
				_direction.y = -_direction.y + Random.Range(-0.3f,0.3f);
			}
		}
	}
	
	private void ResetCollider()
	{
		Collider.enabled = true;
		
		// The sprite is faced by the sign of x: a positive x mirrors it with scale -1, and a
		// negative x uses 1. If either component is exactly zero, the scale is left unchanged.
		if(_direction.x > 0 && _direction.y > 0)
		{
			LouseSpriteTransform.localScale = new Vector2(-1,1);
		}
		
		if(_direction.x < 0 && _direction.y > 0)
		{
			LouseSpriteTransform.localScale = new Vector2(1,1);
		}
		
		if(_direction.x < 0 && _direction.y < 0)
		{
			LouseSpriteTransform.localScale = new Vector2(1,1);
		}
		
		if(_direction.x > 0 && _direction.y < 0)
		{
			LouseSpriteTransform.localScale = new Vector2(-1,1);
		}
	}
}
