using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The few engine rules that the game leans on.
public class EngineTests
{
	/// <summary>
	/// A plain serializable class: Instantiate must give the copy its own Holder, yet point the
	/// Transform inside it at the copy's child.
	/// </summary>
	[System.Serializable]
	public class Holder
	{
		public Transform Point;
	}

	public class Probe : MonoBehaviour
	{
		public Probe Other;
		public GameObject Outside;
		public Probe[] Many;
		public Holder Nested = new Holder();
		/// <summary>
		/// Private but serialized, so the 5 seen on the copy shows that Instantiate copies such
		/// fields.
		/// </summary>
		[SerializeField] int m_Count;
		public readonly List<string> Log = new List<string>();

		public int Count { get { return m_Count; } set { m_Count = value; } }

		void Awake() { Log.Add("Awake"); }
		void OnEnable() { Log.Add("OnEnable"); }
		void Start() { Log.Add("Start"); }
		void Update() { Log.Add("Update"); }
		void OnDisable() { Log.Add("OnDisable"); }
		void OnDestroy() { Log.Add("OnDestroy"); }
		void OnTriggerEnter2D(Collider2D other) { Log.Add("Enter " + other.name); }
		void Tick() { Log.Add("Tick"); }

		/// <summary>
		/// StartCoroutine runs both methods up to their first yield at once. At frame 1 the inner
		/// one resumes and the outer continues in that same frame; the one-second wait then ends at
		/// frame 3, after two half-second steps.
		/// </summary>
		public IEnumerator Outer()
		{
			Log.Add("outer");
			yield return Inner();
			Log.Add("outer again " + EngineHost.Frame);
			yield return new WaitForSeconds(1f);
			Log.Add("outer done " + EngineHost.Frame);
		}

		IEnumerator Inner()
		{
			Log.Add("inner");
			yield return null;
			Log.Add("inner again " + EngineHost.Frame);
		}
	}

	/// <summary>
	/// xUnit creates a new instance for each test, so this reset gives every test an empty world.
	/// </summary>
	public EngineTests() { EngineHost.Reset(); }

	[Fact]
	public void InstantiateCopiesAPrefabAndPointsItsReferencesAtTheCopy()
	{
		GameObject prefab = EngineHost.NewPrefab("Prefab");
		var child = new GameObject("Child");
		child.transform.SetParent(prefab.transform);
		var outside = new GameObject("Outside");
		Probe p = prefab.AddComponent<Probe>(), c = child.AddComponent<Probe>();
		p.Other = c;
		p.Outside = outside;
		p.Many = new[] { c, p };
		p.Nested.Point = child.transform;
		p.Count = 5;

		var copy = Object.Instantiate(prefab, new Vector3(10, 20), Quaternion.identity);
		Probe cp = copy.GetComponent<Probe>(), cc = copy.transform.GetChild(0).GetComponent<Probe>();
		Assert.Equal("Prefab(Clone)", copy.name);
		Assert.Equal(new Vector3(10, 20), copy.transform.position);
		Assert.Same(cc, cp.Other);
		Assert.Same(outside, cp.Outside);
		Assert.Equal(new Probe[] { cc, cp }, cp.Many);
		Assert.NotSame(p.Nested, cp.Nested);
		Assert.Same(cc.transform, cp.Nested.Point);
		Assert.Equal(5, cp.Count);
		// Only the copy is awakened and enabled; the prefab gets no messages, and GameObject.Find
		// does not see it.
		Assert.Equal(new[] { "Awake", "OnEnable" }, cp.Log);
		Assert.Empty(p.Log);
		Assert.Null(GameObject.Find("Prefab"));
	}

	[Fact]
	public void CoroutinesNestAndWaitAndInvokesCatchUp()
	{
		Probe p = new GameObject("P").AddComponent<Probe>();
		p.StartCoroutine(p.Outer());
		p.InvokeRepeating("Tick", 0.25f, 0.25f);
		Assert.Equal(new[] { "Awake", "OnEnable", "outer", "inner" }, p.Log);
		p.Log.Clear();

		EngineHost.Step(1f);
		// Start and Update run at the first step, and the 0.25 s repeat catches up within the
		// one-second step, firing four times.
		Assert.Equal(new[] { "Start", "Update", "inner again 1", "outer again 1", "Tick", "Tick", "Tick", "Tick" }, p.Log);
		p.Log.Clear();
		EngineHost.Step(0.5f);
		Assert.DoesNotContain("outer done 2", p.Log);
		EngineHost.Step(0.5f);
		Assert.Contains("outer done 3", p.Log);

		// Invokes go on while the object is inactive; they end with it.
		p.gameObject.SetActive(false);
		p.Log.Clear();
		EngineHost.Step(0.5f);
		// Half a second while inactive still fires two ticks.
		Assert.Equal(new[] { "Tick", "Tick" }, p.Log);
		Object.Destroy(p.gameObject);
		EngineHost.Step(0.5f);
		Assert.True(p == null);
		Assert.False(p.IsInvoking("Tick"));
	}

	[Fact]
	public void DestroyIsDeferredToTheEndOfTheFrameAndLeavesAFakeNull()
	{
		Probe p = new GameObject("P").AddComponent<Probe>();
		EngineHost.Step();
		Object.Destroy(p.gameObject);
		Assert.True(p);
		EngineHost.Step();
		Assert.False(p);
		Assert.True(p.gameObject == null);
		// Two steps give two Updates; OnDisable and then OnDestroy come at the end of the second
		// step.
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Update", "OnDisable", "OnDestroy" }, p.Log);
	}

	[Fact]
	public void BodiesMoveTriggersFireOnceAndBoxCastsFindOverlaps()
	{
		var mover = new GameObject("Mover");
		mover.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
		mover.AddComponent<Rigidbody2D>().velocity = new Vector2(40, 0);
		var target = new GameObject("Target");
		target.transform.position = new Vector3(30, 0);
		BoxCollider2D box = target.AddComponent<BoxCollider2D>();
		box.size = new Vector2(10, 10);
		box.isTrigger = true;
		Probe p = target.AddComponent<Probe>();

		for (int i = 0; i < 6; i++)
			EngineHost.Step(0.25f);
		// Six steps of 0.25 s at 40 units/s move the body 60 units. It passes through the trigger
		// at x = 30 but enters it only once.
		Assert.Equal(new Vector3(60, 0), mover.transform.position);
		Assert.Single(p.Log, "Enter Mover");

		// A zero-size cast at (28, 0) lies inside the target box, which spans 25 to 35, and not
		// inside the mover's box, now around 60; nothing lies at (100, 0).
		RaycastHit2D[] hits = Physics2D.BoxCastAll(new Vector2(28, 0), Vector2.zero, 0f, Vector2.zero);
		Assert.Same(box, Assert.Single(hits).collider);
		Assert.False(Physics2D.BoxCast(new Vector2(100, 0), Vector2.one, 0f, Vector2.zero));
	}

	[Fact]
	public void LoadingASceneKeepsOnlyDontDestroyOnLoadObjects()
	{
		var kept = new GameObject("Kept");
		Object.DontDestroyOnLoad(kept);
		var dropped = new GameObject("Dropped");
		SceneManager.RegisterScene("Main", () => new GameObject("Built"));
		SceneManager.LoadScene("Main");
		// The load waits for the next step, so the dropped object lives until then.
		Assert.True(dropped);
		EngineHost.Step();
		Assert.False(dropped);
		Assert.True(kept);
		Assert.NotNull(GameObject.Find("Built"));
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
	}
}
