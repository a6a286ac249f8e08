/*
 * Carries the placement fields of MapConfigTemplate on a component, with a float speed and lane
 * flags that start as true.
 */
using UnityEngine;

public class SceneObject : MonoBehaviour
{
    public AoIType type;
    public bool canRunOnTop;
    public float speed;
    public SlotType slot;
    public float height;
    public int length;
    public NpcType itemType;
    public bool IsSpecial;
    public bool slotLeft = true;
    public bool slotMid = true;
    public bool slotRight = true;
}
