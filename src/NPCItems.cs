using UnityEngine;

/// <summary>
/// Marks the items an NPC carries. The scripts only look it up.
/// </summary>
public class NPCItems : MonoBehaviour
{
}
