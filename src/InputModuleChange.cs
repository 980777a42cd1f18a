/*
 * Attachable component with an empty Awake hook and no other members.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputModuleChange: MonoBehaviour
{
 private void Awake()
        {
        }
}
