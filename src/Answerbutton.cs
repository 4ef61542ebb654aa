using UnityEngine;

/// <summary>
/// Holds the answer index tied to this button; it stays -1 until SetAnswerIdx is called.
/// </summary>
public class Answerbutton : MonoBehaviour
{
    private int answerIdx = -1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetAnswerIdx(int aIdx)
    {
        answerIdx = aIdx;
    }

    public int GetAnswerIdx()
    {
        return answerIdx;
    }
}
