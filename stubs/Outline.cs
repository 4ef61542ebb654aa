// A plain stand-in for the Outline effect script: it only holds the width of the outline drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public float OutlineWidth;
}
