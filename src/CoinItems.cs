/*
 * Coin pickup that drifts toward the player every frame. When it touches the player, it spawns a
 * hit effect, adds its coin value through GameManager and returns itself to the pool.
 */
using UnityEngine;

public class CoinItems : MonoBehaviour
{
    public GameObject fxHitCoin;
    public int numberCoin = 10;
    public float smoothTime = 0.3f;
    private Transform targetTranform;
    private Rigidbody2D rigid;
    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Runs on each pool reuse, so the target is resolved again; it falls back to a tag search when
    /// GameManager has no player transform.
    /// </summary>
    private void OnEnable()
    {
        if (GameManager.Instance.playerTranform == null)
        {   
            GameObject goTarget = GameObject.FindGameObjectWithTag(TagManagers.PlayerTag);
            targetTranform = goTarget.transform;
        }
        else
        {
            targetTranform = GameManager.Instance.playerTranform;
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == TagManagers.PlayerTag)
        {
            SmartPool.Spawn(fxHitCoin, this.transform.position, Quaternion.identity);
            GameManager.Instance.AddCoin(numberCoin);
            SmartPool.Despawn(this.gameObject);
        }
    }

    /// <summary>
    /// Covers a fraction Time.deltaTime * smoothTime of the remaining gap each frame: at 0.016 s
    /// and 0.3 that is about 0.5%, giving a slow ease toward the player.
    /// </summary>
    private void LateUpdate()
    {
        rigid.position = new Vector3(Mathf.Lerp(rigid.position.x, targetTranform.position.x, Time.deltaTime * smoothTime),
                                                    Mathf.Lerp(rigid.position.y, targetTranform.position.y, Time.deltaTime * smoothTime));
    }
}
