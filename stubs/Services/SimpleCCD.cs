// Stand-in for the IK solver component: enemies only switch it on and off.
using UnityEngine;

public class SimpleCCD : MonoBehaviour
{
}
