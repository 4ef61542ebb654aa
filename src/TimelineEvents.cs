/*
 * Runs one phase action, chosen by phase, when the component starts. Because Start runs once, each
 * instance fires its action only once.
 */
using UnityEngine;

public class TimelineEvents : MonoBehaviour
{
    public enum CinemachinePhase
    {
        intro,
        phaseTwo,
        end,
        phaseTwoBeginning
    }
    public CinemachinePhase phase;
    public PlayerControls pControl;

    // Start is called before the first frame update
    void Start()
    {

        switch (phase)
        {
            case CinemachinePhase.intro:
                pControl.EnablePlayerMovement();
                break;
            case CinemachinePhase.phaseTwo:
                // This opens the question UI, asks the first question and starts the phase two
                // music.
                GameManager.Singleton.LaunchPhaseTwoQuestions();
                break;
                case CinemachinePhase.phaseTwoBeginning:
                GameManager.Singleton.StopAlarm();
                break;
            // The end phase takes no action here.
            case CinemachinePhase.end:

                break;
            default:
                break;
        }
    }
}
