/*
 * Holds a reference to an ObjectPool.
 */
using UnityEngine;

public class PoolIdentify : MonoBehaviour
{
    public ObjectPool pool;
}
