/*
 * Enemy wave stage. After ActiveStage, Update starts a new turn each time the queue of the
 * previous turn is empty, until numberTurn turns have run. Each turn spawns a weighted-random mix
 * of enemy prefabs at spawn points pushed just off-screen. The queue doubles as the count of
 * enemies still alive: SpawnNextTurn fills it and each ENEMY_BASE_DEAD event removes one entry.
 * When the last turn is cleared, the stage posts STAGE_END and disables itself; restart, game end
 * and the StateManager stage-end callback stop it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;
using System.Linq;

public class StageEnemy : MonoBehaviour, IListener
{
    public List<EnemyProperty> listEnemyPropertys;
    public Transform posSpawnContainer;
    public int numberTurn = 3;
    public int numberEnemyIntial = 5;
    public float timeWaitSpawnEachTurn = 0.5f;
    public int numberEnemyIncrease = 2;
    private Transform[] positionSpawns;
    const float offsetSpawn = 1f;
    bool isActive = false;
    List<GameObject> listRandomObj;
    Queue<GameObject> queueObjWillSpawns;
    List<GameObject> listEnemySpawnling;
    List<GameObject> listEnemyActive;
    int currentNumberTurn;
    int currentEnemyEachTurn;
    IEnumerator spawnCorountine;

    private void Awake()
    {
        listEnemySpawnling = new List<GameObject>();
        queueObjWillSpawns = new Queue<GameObject>();
        listRandomObj = new List<GameObject>();
        listEnemyActive = new List<GameObject>();
        // random enemy base on priority
        for (int i = 0; i < listEnemyPropertys.Count; i++)
        {
            for (int j = 0; j < listEnemyPropertys[i].priority; j++)
            {
                listRandomObj.Add(listEnemyPropertys[i].prefabEnemy);
            }
        }

        // listen
        EventGame.Instance.AddListener(EVENT_TYPE.ENEMY_BASE_DEAD, this);
        EventGame.Instance.AddListener(EVENT_TYPE.GAME_RESTART, this);
        EventGame.Instance.AddListener(EVENT_TYPE.GAME_END, this);
        spawnCorountine = SpawnNextTurn();
    }

    private void Start()
    {
        positionSpawns = new Transform[posSpawnContainer.childCount];
        for (int i = 0; i < positionSpawns.Length; i++)
        {
            positionSpawns[i] = posSpawnContainer.GetChild(i);
        }
        // Moves each spawn point sideways to just outside the camera range on its side. With the
        // stage at x 10, RangeCamera 8 and offset 1, left points go to x 1 and right points to x
        // 19. A point exactly at the camera's x stays put, and y is kept.
        for (int i = 0; i < positionSpawns.Length; i++)
        {
            Vector3 positionCurrent = positionSpawns[i].position;
            if (positionCurrent.x < Camera.main.transform.position.x)
            {
                positionCurrent = new Vector3(this.transform.position.x - GameManager.Instance.RangeCamera -  offsetSpawn, positionCurrent.y);
            }
            else if (positionCurrent.x > Camera.main.transform.position.x)
            {
                positionCurrent = new Vector3(this.transform.position.x + GameManager.Instance.RangeCamera + offsetSpawn, positionCurrent.y);            
            }
            positionSpawns[i].position = positionCurrent;
        }
    }

    private void Update()
    {
        if (isActive)
        {
            // StartCoroutine runs SpawnNextTurn up to its first yield at once, so the queue is
            // refilled before the next Update and each turn starts only once. The increase is
            // applied after the queue is filled, so 5 initial enemies, an increase of 2 and 3
            // turns give turns of 5, 7 and 9 enemies.
            if (queueObjWillSpawns.Count == 0 && currentNumberTurn > 0)
            {
                currentNumberTurn--;
                spawnCorountine = SpawnNextTurn();
                StartCoroutine(spawnCorountine);
                currentEnemyEachTurn += numberEnemyIncrease;
            }
        }
    }

    public void ActiveStage()
    {
        InitialStage();
        isActive = true;
    }

    IEnumerator SpawnNextTurn()
    {
        InitalQueueEnemy(currentEnemyEachTurn);
        listEnemySpawnling.Clear();
        // A snapshot of the queue is spawned, which leaves the queue itself as the count of
        // enemies not yet reported dead.
        listEnemySpawnling = queueObjWillSpawns.ToList();

        yield return new WaitForSeconds(timeWaitSpawnEachTurn);
        for (int i = 0; i < listEnemySpawnling.Count; i++)
        {
            // Enemies appear 0.8 s apart, each at a random spawn point.
            yield return new WaitForSeconds(0.8f);
            GameObject enemySpawn = SmartPool.Spawn(listEnemySpawnling[i], positionSpawns[UnityEngine.Random.Range(0, positionSpawns.Length)].position, Quaternion.identity);
            listEnemyActive.Add(enemySpawn);
        }
    }
    void InitalQueueEnemy(int numberEnemy)
    {
        for (int i = 0; i < numberEnemy; i++)
        {
            queueObjWillSpawns.Enqueue(listRandomObj[UnityEngine.Random.Range(0, listRandomObj.Count)]);
        }
    }

    /// <summary>
    /// ActiveStage calls this before setting isActive, so Update begins with the full turn count
    /// and the initial enemy count.
    /// </summary>
    public void InitialStage()
    {
        currentEnemyEachTurn = numberEnemyIntial;
        currentNumberTurn = numberTurn;
    }

    public void ResetStage()
    {
        queueObjWillSpawns.Clear();
        listEnemySpawnling.Clear();
        listEnemyActive.Clear();
    }

    public void StopStage()
    {
        isActive = false;
        if (spawnCorountine != null)
            StopCoroutine(spawnCorountine);

        // Only clears the tracking list; the spawned enemies themselves are not despawned here.
        while (listEnemyActive.Count > 0)
        {
            listEnemyActive.Remove(listEnemyActive[0]);
        }
    }

    void CheckStageEnd()
    {
        // Reached only after an enemy death, so the stage ends when the last enemy of the final
        // turn dies.
        if (currentNumberTurn == 0 && queueObjWillSpawns.Count == 0)
        {
            isActive = false;
            EventGame.Instance.PostNotification(EVENT_TYPE.STAGE_END, this);
            this.gameObject.SetActive(false);
        }
    }
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        if (Event_Type == EVENT_TYPE.ENEMY_BASE_DEAD && isActive)
        {
            // Removes one entry whichever enemy died; the queue is used only for its count.
            queueObjWillSpawns.Dequeue();
            listEnemyActive.Remove(Sender.gameObject);
            CheckStageEnd();
        }
        else if (Event_Type == EVENT_TYPE.GAME_RESTART)
        {
            StopStage();
            this.gameObject.SetActive(false);
        }
        else if (Event_Type == EVENT_TYPE.GAME_END)
        {
            StopStage();
        }
    }

    private void OnEnable()
    {
        StateManager.Instance.OnStageGameEnd += StopStage;
    }

    /// <summary>
    /// Clearing the queue and lists here means a stage that is enabled again starts empty.
    /// </summary>
    private void OnDisable()
    {
        StateManager.Instance.OnStageGameEnd -= StopStage;
        ResetStage();
    }
}
