// A plain stand-in for Unity's UnityEngine.Playables namespace: a timeline that, played, activates the
// objects bound to it.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public List<GameObject> bindings = new List<GameObject>();

        public void Play()
        {
            foreach (GameObject bound in bindings)
            {
                bound.SetActive(true);
            }
        }
    }
}
