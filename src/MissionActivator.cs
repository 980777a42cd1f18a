/*
 * Runs a mission. Awake loads the map data, builds a stack of enemy spawn entries and a stack of
 * StageEnemy objects ordered by x, and subscribes to restart, stage and game-end events. Each
 * frame, as the main camera moves right, it spawns the next enemy once that enemy comes within
 * rangeSpawn, and when the camera reaches the next stage it stops the camera and activates that
 * stage. STAGE_END events count finished stages until every stage is done. Restart and game end
 * refill both stacks from the saved lists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionActivator : MonoBehaviour, IListener
{
	public Map currentMap;
	private Transform mainCameraTrans;
	public Transform MainCameraTransform {
		get {
			if(mainCameraTrans == null) {
				mainCameraTrans = Camera.main.transform;
			}
			return mainCameraTrans;
		}
	}

	Stack<StageEnemy> stackStageSpawnEnemys;
	List<StageEnemy> listStageSpawnEnemys;
	Stack<JsonObjectStruct> stackEnemysSpawn;
	List<JsonObjectStruct> listEnemysSpawn;
	MapManager mapManager;
	UIManager uiManager;
	ResouresManager resourceManager;
	JsonObjectStruct enemyWillSpawn;
	int numberStage;
	int currentStageFinished;
	bool isActive;
	float rangeSpawn;
	void Awake()
	{
		mapManager = FindObjectOfType<MapManager>();
		resourceManager = FindObjectOfType<ResouresManager>();
		uiManager = FindObjectOfType<UIManager>();

		// A MapCreator in the scene selects the test mission; otherwise the mission chosen in
		// GameManager loads. LoadData must run before InitialControl, which reads the enemy list
		// from mapManager.
		if (FindObjectOfType<MapCreator>())
		{
			mapManager.LoadData(mapManager.currentMissionTest);
		}
		else
		{
			mapManager.LoadData(GameManager.Instance.CurrentMission);
		}
		InitialControl();
		EventGame.Instance.AddListener(EVENT_TYPE.GAME_RESTART,this);
		EventGame.Instance.AddListener(EVENT_TYPE.STAGE_ACTIVE,this);
		EventGame.Instance.AddListener(EVENT_TYPE.STAGE_END,this);
		EventGame.Instance.AddListener(EVENT_TYPE.GAME_END, this);
		if (currentMap != Map.None)
		{
			FindObjectOfType<ResouresManager>().InitialResource(currentMap);
		}
	}

	void Start()
	{
		// Example: a RangeCamera of 10 gives 12.5, so an enemy at x 50 spawns once the camera
		// passes x 37.5.
		rangeSpawn = GameManager.Instance.RangeCamera + 2.5f;
		StateManager.Instance.SetStateGame(GAME_STATE.GAMESTART);
		mapManager.ActiveMissionMap();
		isActive = true;
		//ClearMemory
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	void Update ()
	{
		if (isActive)
		{
			// Only the top entry is tested, and at most one enemy pops per frame, so enemies spawn
			// in list order.
			if (stackEnemysSpawn.Count > 0 && MainCameraTransform.position.x> stackEnemysSpawn.Peek().postion.x - rangeSpawn)
			{
				enemyWillSpawn = stackEnemysSpawn.Pop();
				SmartPool.Spawn(resourceManager.GetEnemy(enemyWillSpawn.name), enemyWillSpawn.postion, Quaternion.identity);
			}
			if (stackStageSpawnEnemys.Count > 0 && MainCameraTransform.position.x >= stackStageSpawnEnemys.Peek().transform.position.x)
			{
				MainCameraTransform.GetComponent<CameraMove>().StopCamera();
				ActiveStageFromStack();
			}
		}
	}
	void InitialControl()
	{
		stackEnemysSpawn = new Stack<JsonObjectStruct>();
		listEnemysSpawn = new List<JsonObjectStruct>();
		if (mapManager.GetListObject(TagManagers.EnemyTag) != null)
		{
			listEnemysSpawn = mapManager.GetListObject(TagManagers.EnemyTag);
			// Pushing in reverse leaves the list's first entry on top.
			for (int i = listEnemysSpawn.Count-1; i >=0; i--)
			{
				stackEnemysSpawn.Push(listEnemysSpawn[i]);
			}
		}
		else
		{
			Debug.LogWarning("<color=orangle> Data not contain any enemys !! </color>");
		}
		//Sort stages by position: the stack pops the stage with the smallest x first.
		stackStageSpawnEnemys = new Stack<StageEnemy>();
		listStageSpawnEnemys = FindObjectsOfType<StageEnemy>().ToList();
		// Each pass takes the remaining stage with the largest x, and on ties the earlier one is
		// kept. Example: stages at x 10, 30 and 20 are pushed as 30, 20, 10.
		while (listStageSpawnEnemys.Count > 0)
		{
			StageEnemy saveStageMax = listStageSpawnEnemys[0];
			foreach (var item in listStageSpawnEnemys)
			{
				if (item.transform.position.x > saveStageMax.transform.position.x)
				{
					saveStageMax = item;
				}
			}
			listStageSpawnEnemys.Remove(saveStageMax);
			saveStageMax.gameObject.SetActive(false);//DeactiveFisrt
			stackStageSpawnEnemys.Push(saveStageMax);
		}
		// ToList reads from the top, so the saved list runs in ascending x, and ResetMission
		// relies on that order.
		listStageSpawnEnemys = stackStageSpawnEnemys.ToList();
		numberStage = listStageSpawnEnemys.Count;
		currentStageFinished = 0;
	}

	void ActiveStageFromStack()
	{
		if (stackStageSpawnEnemys.Count > 0)
		{
			StageEnemy stageWillActive = stackStageSpawnEnemys.Pop();
			AudioManager.Instance.SoundStageBackground();
			stageWillActive.gameObject.SetActive(true);
			stageWillActive.ActiveStage();
		}
		else
		{
			Debug.LogError(gameObject+ " Can not active stack empty");
		}
	}

	void ResetMission()
	{
		DeactiveStages();
		stackStageSpawnEnemys.Clear();
		stackEnemysSpawn.Clear();
		// Both stacks are refilled in reverse, which restores the original pop order, including
		// stages that were already popped.
		for (int i = listEnemysSpawn.Count - 1; i >= 0; i--)
		{
			stackEnemysSpawn.Push(listEnemysSpawn[i]);
		}
		for (int i = listStageSpawnEnemys.Count-1; i >=0 ; i--)
		{
			stackStageSpawnEnemys.Push(listStageSpawnEnemys[i]);
		}
		currentStageFinished = 0;
	}
	void DeactiveStages()
	{
		for (int i = 0; i < listStageSpawnEnemys.Count; i++)
		{
			listStageSpawnEnemys[i].gameObject.SetActive(false);
		}
	}

	public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
	{
		if(Event_Type==EVENT_TYPE.GAME_RESTART)
		{
			ResetMission();
			StateManager.Instance.SetStateGame(GAME_STATE.GAMESTART);
			mapManager.ActiveMissionMap();
		}
		if(Event_Type==EVENT_TYPE.STAGE_ACTIVE)
		{
			ActiveStageFromStack();
			return;
		}
		if(Event_Type==EVENT_TYPE.STAGE_END)
		{
			currentStageFinished++;
			AudioManager.Instance.SoundBackground();
			// When the last stage ends, the end-stage UI shows its final form and the victory wall
			// is raised instead of the camera resuming.
			if(currentStageFinished==numberStage)
			{
				uiManager.ActiveEndStage(true);
				MainCameraTransform.GetComponent<CameraMove>().ActiveWallVictory();
				return;
			}
			MainCameraTransform.GetComponent<CameraMove>().ResumeStopCamera();
			uiManager.ActiveEndStage(false);
		}
		if(Event_Type==EVENT_TYPE.GAME_END)
		{
			ResetMission();
		}
	}

	void OnDisable()
	{
	}
}
