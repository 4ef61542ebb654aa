// A plain stand-in for Unity's standard first-person controller: while it is enabled the player may
// look and move (the example's `look` command does the walking).
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
    }
}
