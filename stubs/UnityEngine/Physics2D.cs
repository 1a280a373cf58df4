// Stands in for the Unity engine: 2D physics reduced to axis-aligned boxes, overlap casts, plain bodies and
// OnTriggerEnter2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Collider2D : Behaviour
	{
		[SerializeField] bool m_IsTrigger;
		[SerializeField] Vector2 m_Offset;

		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

		/// <summary>The world box (min, max); none for a bare Collider2D.</summary>
		internal virtual bool GetBox(out Vector2 min, out Vector2 max)
		{
			min = max = default(Vector2);
			return false;
		}
	}

	public partial class BoxCollider2D : Collider2D
	{
		[SerializeField] Vector2 m_Size = Vector2.one;

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		/// <summary>Centred on the transformed offset, size times |lossyScale|; rotation ignored.</summary>
		internal override bool GetBox(out Vector2 min, out Vector2 max)
		{
			Vector2 centre = transform.TransformPoint(offset);
			Vector3 scale = transform.lossyScale;
			var half = new Vector2(Math.Abs(m_Size.x * scale.x), Math.Abs(m_Size.y * scale.y)) * 0.5f;
			min = centre - half;
			max = centre + half;
			return true;
		}
	}

	/// <summary>No gravity: the velocity moves the object each frame; AddForce adds force / mass * deltaTime.</summary>
	public partial class Rigidbody2D : Component
	{
		[SerializeField] Vector2 m_Velocity;
		[SerializeField] float m_Mass = 1f;

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public float mass { get { return m_Mass; } set { m_Mass = value; } }

		public void AddForce(Vector2 force) { m_Velocity += force / m_Mass * Time.deltaTime; }
	}

	public partial struct RaycastHit2D
	{
		Collider2D m_Collider;
		Vector2 m_Point;

		internal RaycastHit2D(Collider2D collider, Vector2 point)
		{
			m_Collider = collider;
			m_Point = point;
		}

		public Collider2D collider { get { return m_Collider; } }

		public Transform transform { get { return m_Collider ? m_Collider.transform : null; } }

		public Vector2 point { get { return m_Point; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider; }
	}

	public partial class Physics2D
	{
		static HashSet<long> s_Touching = new HashSet<long>();

		/// <summary>The first hit of BoxCastAll, or no hit.</summary>
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity)
		{
			RaycastHit2D[] hits = BoxCastAll(origin, size, angle, direction, distance);
			return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
		}

		/// <summary>Plain: an overlap test of the box (angle ignored) where it stands, against the enabled
		/// colliders of active scene objects, in creation order; it sweeps nothing along the direction.</summary>
		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 half = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f, min = origin - half, max = origin + half;
			foreach (Collider2D c in Colliders())
				if (c.GetBox(out Vector2 cmin, out Vector2 cmax) && Overlap(min, max, cmin, cmax))
					hits.Add(new RaycastHit2D(c, new Vector2(Mathf.Clamp(origin.x, cmin.x, cmax.x), Mathf.Clamp(origin.y, cmin.y, cmax.y))));
			return hits.ToArray();
		}

		static bool Overlap(Vector2 amin, Vector2 amax, Vector2 bmin, Vector2 bmax)
		{
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y;
		}

		static List<Collider2D> Colliders()
		{
			var list = new List<Collider2D>();
			foreach (Component c in EngineHost.s_Components)
				if (c is Collider2D col && col.enabled && !c.m_Destroyed && col.m_GameObject.m_Live)
					list.Add(col);
			return list;
		}

		internal static void Reset() { s_Touching.Clear(); }

		/// <summary>Moves the bodies, then sends OnTriggerEnter2D to both sides of each pair that starts to
		/// overlap, where one is a trigger and one side has a Rigidbody2D.</summary>
		internal static void Simulate(float deltaTime)
		{
			bool bodies = false;
			foreach (Component c in EngineHost.s_Components.ToArray())
				if (c is Rigidbody2D body && !c.m_Destroyed && c.m_GameObject.m_Live)
				{
					bodies = true;
					body.transform.position += (Vector3)(body.velocity * deltaTime);
				}
			if (!bodies)
			{
				s_Touching.Clear();
				return;
			}
			List<Collider2D> colliders = Colliders();
			var touching = new HashSet<long>();
			var entered = new List<(Collider2D, Collider2D)>();
			int n = colliders.Count;
			bool[] hasBody = new bool[n], hasBox = new bool[n];
			Vector2[] min = new Vector2[n], max = new Vector2[n];
			for (int i = 0; i < n; i++)
			{
				hasBody[i] = colliders[i].GetComponentInParent<Rigidbody2D>() != null;
				hasBox[i] = colliders[i].GetBox(out min[i], out max[i]);
			}
			for (int i = 0; i < n; i++)
				if (hasBody[i] && hasBox[i])
					for (int j = 0; j < n; j++)
					{
						if (j == i || hasBody[j] && j < i || !hasBox[j] || !(colliders[i].isTrigger || colliders[j].isTrigger)
							|| !Overlap(min[i], max[i], min[j], max[j]))
							continue;
						Collider2D a = colliders[Math.Min(i, j)], b = colliders[Math.Max(i, j)];
						long key = (long)a.m_Id << 32 | (uint)b.m_Id;
						touching.Add(key);
						if (!s_Touching.Contains(key))
							entered.Add((a, b));
					}
			s_Touching = touching;
			foreach ((Collider2D a, Collider2D b) in entered)
			{
				if (a)
					a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
				if (b)
					b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
