/*
 * Each physics step in which the object has moved, turns it about the z axis so its
 * transform.right points along that 2D movement.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    Vector3 currentPosi;
    public void Start()
    {
        currentPosi = transform.position;
    }


    private void FixedUpdate()
    {
        if(currentPosi != transform.position)
        {
            transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.Cross(Vector3.forward, transform.position - currentPosi));

            currentPosi = transform.position;
        }
    }
}
