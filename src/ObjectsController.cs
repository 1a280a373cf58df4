/*
 * Runs the scrolling road: it spawns obstacles, roadside props and coins on repeating timers,
 * moves them down at the shared Speed each frame, and destroys them through a removal list.
 * OnEnable reads the mode from AnimalRotation and starts generation once the fade ends. Transition
 * mode has no coins: the progress bar fills with distance, a finish line appears after
 * FinishSpawnTime, and a full bar loads "Main". StopGeneration cancels every timer and queues
 * obstacles and props for destruction on the next Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ObjectsController : MonoBehaviour
{
	public const string TRANSITION_MODE = "transition_mode";
	public static ObjectsController Instance;
	public GameObject[] PropPrefabs;
	public GameObject[] ObstaclePrefabs;
	public GameObject CoinPrefab;
	public float Speed;
	public float DistanceIncreaseRate;
	public float ObstacleCreationInterval;
	public float PropsCreationInterval;
	public float CoinGenerationInterval;
	/// <summary>
	/// Local y below which obstacles and props are queued for removal.
	/// </summary>
	public float BottomTreshold;
	public GameObject ObstacleParent;
	public UILabel Distance;
	public UISprite ProgressBar;
	public Transform ProgressCar;
	public int CurrentDistance;
	public bool IsTransitionMode;
	public GameObject TransitionModeUI;
	public GameObject MiniGameUI;
	public SceneTransitionEffect Effect;
	public GameObject FinishPrefab;
	public float FinishSpawnTime;
	public AmbulanceController Ambulance;

	private List<Transform> _obstacleList = new List<Transform>();
	private List<Transform> _propsList = new List<Transform>();
	/// <summary>
	/// Items to destroy on the next Update. Update fills it, and so do AddToRemovalList and
	/// StopGeneration.
	/// </summary>
	private List<Transform> _removalList = new List<Transform>();
	private List<Transform> _coinList = new List<Transform>();

	/// <summary>
	/// Counts every obstacle created. The seventh disables the lane tip, and each multiple of 11
	/// plays a sound.
	/// </summary>
	private int _obstaclesCounter;
	 


	public void Awake()
	{
		Instance = this;
	}

	public void OnEnable()
	{
		StartCoroutine(StartGame());
	}

	private IEnumerator StartGame()
	{
		IsTransitionMode = AnimalRotation.IsTransitionMode;
		TransitionModeUI.SetActive(false);
		MiniGameUI.SetActive(false);
		(IsTransitionMode ? TransitionModeUI : MiniGameUI).SetActive(true);
		yield return new WaitForSeconds(Effect.Alpha.duration);
		StartGeneration();
		if (IsTransitionMode)
		{
            Invoke("SpawnFinish", FinishSpawnTime);
			// Obstacle creation stops two seconds before the finish spawns.
			Invoke("CancelObstaclesCreation", FinishSpawnTime - 2f);

		}


		yield return new WaitForSeconds(0.1f);
		SoundManager.Instance.PlaySound("ambulance_onenable", true, false);
		yield return new WaitForSeconds(2f);
		SoundManager.Instance.PlaySound("ambulance_move_sfx", false, false);
	}

	public void StartGeneration()
	{
		if (IsTransitionMode)
		{
			// Each call in transition mode compounds: the interval doubles again (1.5, then 3,
			// then 6) and Speed drops by another 0.2.
			ObstacleCreationInterval *= 2;
			Speed -= 0.2f;
		}
		InvokeRepeating("CreateObstacle", 0f, ObstacleCreationInterval);
		InvokeRepeating("CreateProps", 0f, PropsCreationInterval);
        
		InvokeRepeating("EveryMinuteSound", 60f, 60f);
		if (!IsTransitionMode)
		{
			InvokeRepeating("CreateCoin", 0f, CoinGenerationInterval);
			AppmetricaLogEvent.Log2StepsEvent("Games", "Play_ambulance", string.Empty);
		}

		InvokeRepeating("DistanceIncrease", 0f, DistanceIncreaseRate);
		CurrentDistance = 0;
	}

	private void EveryMinuteSound()
	{
		SoundManager.Instance.PlaySound("ambulance_everyminute", false, false);
	}

	private void CreateObstacle()
	{
		// The integer Random.Range excludes its upper bound, so any prefab can be picked.
		GameObject prefab = ObstaclePrefabs[Random.Range(0, ObstaclePrefabs.Length)];
		GameObject instance = NGUITools.AddChild(ObstacleParent, prefab);
		// Spawns at the prefab's own local position, so the prefab sets the lane and the start
		// height.
		instance.transform.localPosition = prefab.transform.localPosition;
		_obstacleList.Add(instance.transform);
		_obstaclesCounter++;
		if (_obstaclesCounter == 7)
		{
			Ambulance.TipBlocker = true;
		}

		if (_obstaclesCounter % 11 == 0)
		{
			SoundManager.Instance.PlaySound("ambulance_10obstacelspassed", false, false);
		}
	}

	private void CreateProps()
	{
		GameObject prefab = PropPrefabs[Random.Range(0, PropPrefabs.Length)];
		GameObject instance = NGUITools.AddChild(ObstacleParent, prefab);
		// Jitters x by up to 100 either side of the prefab's x; for example, a prefab at -400
		// lands between -500 and -300.
		instance.transform.localPosition = new Vector2(Random.Range(prefab.transform.localPosition.x - 100f, prefab.transform.localPosition.x + 100f), prefab.transform.localPosition.y);
		_propsList.Add(instance.transform);
	}

	private void CreateCoin()
	{
		GameObject instance = NGUITools.AddChild(ObstacleParent, CoinPrefab);
		instance.transform.localPosition = new Vector2(Random.Range(-350f, 350f), CoinPrefab.transform.localPosition.y);
		_coinList.Add(instance.transform);
		// Each coin raises Speed by 0.01 until it reaches 1, so from the 0.7 set by StopGeneration
		// it takes about 30 coins.
		if (Speed < 1f)
		{
		    Speed += 0.01f;
		}

	}

	private void DistanceIncrease()
	{
		CurrentDistance++;
		Distance.text = CurrentDistance + " m.";
		if (IsTransitionMode)
		{
			// The bar gains DistanceIncreaseRate/10 per tick. With a rate of 0.1 that is 0.01 per
			// tick, about 100 ticks (roughly 10 s) to pass 0.99; the progress car moves 3.5 units
			// per tick.
			ProgressBar.fillAmount += DistanceIncreaseRate / 10f;
		    ProgressCar.localPosition = new Vector2(ProgressCar.localPosition.x + 3.5f, ProgressCar.localPosition.y);
		}

		// BackToGame clears IsTransitionMode, so the ticks left during the fade start it only once.
		if (IsTransitionMode && ProgressBar.fillAmount > 0.99f)
		{
			StartCoroutine(BackToGame());
		}
	}

	public IEnumerator BackToGame()
	{
		// Also sets the static AnimalRotation.IsFromMiniGame flag before Main is loaded.
		IsTransitionMode = false;
		AnimalRotation.IsFromMiniGame = true;

		Effect.FadeIn();

		yield return new WaitForSeconds(Effect.Alpha.duration);

		SceneManager.LoadScene("Main");
	}

	public void Update()
	{
		foreach (Transform obstacle in _obstacleList)
		{
			obstacle.Translate(Vector3.down * Time.deltaTime * Speed);
			if (obstacle.localPosition.y < BottomTreshold)
			{
				_removalList.Add(obstacle);
			}
		}

		foreach (Transform props in _propsList)
		{
			props.Translate(Vector3.down * Time.deltaTime * Speed);
			if (props.localPosition.y < BottomTreshold)
			{
				_removalList.Add(props);
			}
		}

		// Coins are not checked against BottomTreshold; they leave _coinList only through
		// AddToRemovalList.
		foreach (Transform coin in _coinList)
		{
			coin.Translate(Vector2.down * Speed * Time.deltaTime);
		}

		if (_removalList.Capacity > 0)
		{
			// Removal runs after the three loops above so no list is changed while it is being
			// enumerated. Each item is taken out of whichever list holds it, then destroyed.
			foreach (Transform item in _removalList)
			{
				if (_obstacleList.Contains(item))
				{
					_obstacleList.Remove(item);
				}
				if (_propsList.Contains(item))
				{
					_propsList.Remove(item);
				}
				if (_coinList.Contains(item))
				{
					_coinList.Remove(item);
				}
                Destroy(item.gameObject);
			}
			_removalList.Clear();

		}
	}

	/// <summary>
	/// The queued transform is destroyed on the next Update.
	/// </summary>
	public void AddToRemovalList(Transform obstacle)
	{
		_removalList.Add(obstacle);
	}

	public void StopGeneration()
	{
		// Without arguments this cancels every Invoke on this component, including the distance
		// ticks, SpawnFinish and the minute sound.
		CancelInvoke();

		foreach (Transform obstacle in _obstacleList)
		{
			_removalList.Add(obstacle);
		}

		foreach (Transform props in _propsList)
		{
			_removalList.Add(props);
		}

		_obstacleList.Clear();
		_propsList.Clear();

		Speed = 0.7f;

		Ambulance.TipBlocker = false;
	}

	private void SpawnFinish()
	{
		GameObject prefab = FinishPrefab;
		// The finish is parented to this object rather than ObstacleParent, but joins
		// _obstacleList so it still scrolls and gets removed.
		GameObject instance = NGUITools.AddChild(gameObject, prefab);
		instance.transform.localPosition = prefab.transform.localPosition;
		_obstacleList.Add(instance.transform);
		StartCoroutine(AmbulanceLeave());
	}

	private IEnumerator AmbulanceLeave()
	{
		// One second after the finish spawns, the road stops and the vehicle drives off the top.
		yield return new WaitForSeconds(1f);
		Speed = 0f;
		Ambulance.AnimateFinish();
	}

	private void CancelObstaclesCreation()
	{
		CancelInvoke("CreateObstacle");
	}
}
