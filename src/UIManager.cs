/*
 * Drives the quiz screen: the crosshair, an inspection panel, a question panel with four answer
 * slots and joker buttons, the reply to an answer, and the endings. SetupAQuestion puts the right
 * answer in a random slot and fills the other slots with distinct wrong options. PlayerAnswered or
 * UseJoker then shows a reply and records the outcome in lastQuestionAnswerState, which sets the
 * prefix of the next question's text. Both start a five-second coroutine that asks GameManager for
 * the next question. While isTalking is set, a left click cuts that wait short through SkipAnswer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    #region Singleton
    public static UIManager Singleton
    {
        get;
        private set;
    }

    private void Awake()
    {
        // The first instance becomes the singleton. A later one destroys its whole GameObject,
        // including any other components on it.
        if (Singleton == null)
        {
            Singleton = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    #endregion

    public GameObject crosshair;

    AudioSource myAudioSource;
    public AudioClip rightAnswerClip;
    public AudioClip wrongAnswerClip;
    public AudioClip goodEndingClip;
    public AudioClip badEndingClip;
    public AudioClip phaseTwoClip;

    void Start()
    {
        myAudioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        // isTalking is only true while a reply is on screen, so a click skips only that wait.
        if (Input.GetKeyDown(KeyCode.Mouse0) && isTalking == true)
        {
            SkipAnswer();
        }
    }

    public void SkipAnswer()
    {
        // Cancels the pending WaitForNextQuestion so that GameManager does not get a second
        // ShootNewQuestion call when the delay runs out.
        StopAllCoroutines();
        GameManager.Singleton.ShootNewQuestion();
    }

    [Header("InspectionUI")]
    public GameObject inspectUI;
    public TextMeshProUGUI descriptionText;

    public void HideCrossHair()
    {
        crosshair.SetActive(false);
    }

    public void ShowCrossHair()
    {
        crosshair.SetActive(true);
    }

    public void ShowInspectUI(string descriptionToShow)
    {
        HideCrossHair();
        descriptionText.text = descriptionToShow;
        inspectUI.SetActive(true);
    }

    public void HideInspectUI()
    {
        ShowCrossHair();
        inspectUI.SetActive(false);
    }

    [Header("QuestionPhase")]
    public GameObject questionUI;
    public GameObject answersAndJoker;

    public void ShowQuestionUI(int jokerNumber)
    {
        HideCrossHair();
        questionUI.SetActive(true);
        // Creates one button per joker, each wired to UseJoker. New buttons are added to
        // jokerButtons without clearing it first.
        for (int i = 0; i < jokerNumber; i++)
        {
            GameObject jokerButton = Instantiate(jokerUIPrefab, answersAndJoker.transform);
            jokerButton.GetComponent<Button>().onClick.AddListener(UseJoker);
            jokerButtons.Add(jokerButton);
        }
    }

    public void HideQuestionUI()
    {
        questionUI.SetActive(false);
        ShowCrossHair();
    }

    public void HideAnswerAndJoker()
    {
        answersAndJoker.SetActive(false);
    }

    public void ShowAnswerAndJoker()
    {
        answersAndJoker.SetActive(true);
    }

    public TextMeshProUGUI questionText;
    public Text playerAnswerText;
    public List<TextMeshProUGUI> answersTexts;
    ExaminableObject currentExObj;

    int rightAnswerIdxPos;

    public string goodAnswerResponse;
    public string badAnswerResponse;

    public string jokerResponse;

    /// <summary>
    /// Holds the listOfPossibilities indices already placed in the current question's four slots,
    /// so that no option appears twice.
    /// </summary>
    List<int> answersIdxAlreadyProposed = new List<int>();

    enum LastQuestionAnswer
    {
        correct,
        noQuestion,
        incorrect,
        joker
    }

    /// <summary>
    /// Starts at noQuestion, so the first question is shown without a reply prefix.
    /// </summary>
    LastQuestionAnswer lastQuestionAnswerState = LastQuestionAnswer.noQuestion;

    bool isTalking = false;

    public void SetupAQuestion(ExaminableObject exObj)
    {
        // Clears isTalking so that clicks made while the question is up do not skip it.
        isTalking = false;
        playerAnswerText.gameObject.SetActive(false);
        questionText.gameObject.SetActive(true);

        ShowAnswerAndJoker();

        answersIdxAlreadyProposed.Clear();

        currentExObj = exObj;
        // The integer Random.Range excludes its upper bound, so this gives 0 to 3, one for each of
        // the four answersTexts slots.
        rightAnswerIdxPos = Random.Range(0, 4);

        //Change resonse depending of result of the last anwser
        if (lastQuestionAnswerState == LastQuestionAnswer.noQuestion)
        {
            questionText.text = currentExObj.GetSpawnedObject().objectQuestion;
        }
        else if (lastQuestionAnswerState == LastQuestionAnswer.incorrect)
        {
            questionText.text = badAnswerResponse + "\n" + currentExObj.GetSpawnedObject().objectQuestion;
        }
        else if (lastQuestionAnswerState == LastQuestionAnswer.correct)
        {
            questionText.text = goodAnswerResponse + "\n" + currentExObj.GetSpawnedObject().objectQuestion;
        }
        else if (lastQuestionAnswerState == LastQuestionAnswer.joker)
        {
            questionText.text = jokerResponse + "\n" + currentExObj.GetSpawnedObject().objectQuestion;
        }

        //Insert Correct Answer
        answersTexts[rightAnswerIdxPos].text = currentExObj.GetSpawnedObject().listOfPossibilities[currentExObj.GetRightAnswerIdx()];
        // The Answerbutton sits on the text's parent and keeps the option index, so PlayerAnswered
        // can map the clicked slot back to its option.
        answersTexts[rightAnswerIdxPos].transform.parent.GetComponent<Answerbutton>().SetAnswerIdx(currentExObj.GetRightAnswerIdx());
        answersIdxAlreadyProposed.Add(currentExObj.GetRightAnswerIdx());

        //Insert Random Wrong Answer
        for (int i = 0; i < 4; i++)
        {
            if (i != rightAnswerIdxPos)
            {
                // Redraws until it gets an index not yet used. For example, with six options and
                // right answer 2, the first wrong slot rejects 2. The loop only ends if
                // listOfPossibilities has at least four entries.
                int randomIdx = Random.Range(0, currentExObj.GetSpawnedObject().listOfPossibilities.Count);
                while (answersIdxAlreadyProposed.Contains(randomIdx))
                {
                    randomIdx = Random.Range(0, currentExObj.GetSpawnedObject().listOfPossibilities.Count);
                }

                answersIdxAlreadyProposed.Add(randomIdx);
                answersTexts[i].text = currentExObj.GetSpawnedObject().listOfPossibilities[randomIdx];
                answersTexts[i].transform.parent.GetComponent<Answerbutton>().SetAnswerIdx(randomIdx);
            }
        }
    }

    public void PlayerAnswered(int pickedA)
    {
        //Display player answer
        string[] tempArray = currentExObj.GetSpawnedObject().answerSentence.Split('$');
        // Splits answerSentence at '$' and puts the chosen option between the first two pieces.
        // For example, "It's $ for sure" with option "a key" gives "It's a key for sure". The
        // sentence needs at least one '$'.
        playerAnswerText.text = tempArray[0] + currentExObj.GetSpawnedObject().listOfPossibilities[answersTexts[pickedA].transform.parent.GetComponent<Answerbutton>().GetAnswerIdx()] + tempArray[1];

        //Check if answer is right
        if (answersTexts[pickedA].transform.parent.GetComponent<Answerbutton>().GetAnswerIdx() == currentExObj.GetRightAnswerIdx())
        {
            // A right answer adds pointsGive. Any other index removes pointRemove and sets
            // incorrect, which prefixes the next question with badAnswerResponse.
            GameManager.Singleton.AddPoints(currentExObj.GetSpawnedObject().pointsGive);
            lastQuestionAnswerState = LastQuestionAnswer.correct;
        }
        else if (answersTexts[pickedA].transform.parent.GetComponent<Answerbutton>().GetAnswerIdx() != currentExObj.GetRightAnswerIdx())
        {
            GameManager.Singleton.RemovePoints(currentExObj.GetSpawnedObject().pointRemove);
            lastQuestionAnswerState = LastQuestionAnswer.incorrect;
        }

        playerAnswerText.gameObject.SetActive(true);

        HideAnswerAndJoker();
        questionText.gameObject.SetActive(false);

        // Turns on click-to-skip for the reply's five-second display.
        isTalking = true;
        StartCoroutine(WaitForNextQuestion());
    }

    IEnumerator WaitForNextQuestion()
    {
        yield return new WaitForSeconds(5f);

        GameManager.Singleton.ShootNewQuestion();
    }

    public List<GameObject> jokerButtons;
    public GameObject jokerUIPrefab;

    public void UseJoker()
    {
        // A joker replaces the answer with a fixed line and changes no points here. Scoring is
        // left to GameManager.RemoveJoker.
        playerAnswerText.text = "Good question. Huh. Want a shot?";

        isTalking = true;
        playerAnswerText.gameObject.SetActive(true);
        HideAnswerAndJoker();
        questionText.gameObject.SetActive(false);

        lastQuestionAnswerState = LastQuestionAnswer.joker;

        // Removes the oldest joker button, both from the screen and from jokerButtons, so the list
        // matches the buttons still shown.
        Destroy(jokerButtons[0].gameObject);
        jokerButtons.RemoveAt(0);

        GameManager.Singleton.RemoveJoker();

        StartCoroutine(WaitForNextQuestion());

    }

    #region Ending


    public TextMeshProUGUI endingText;

    public string goodEndingText;
    public string badEndingText;

    public void TriggerGoodEnding()
    {
        // Each ending clears isTalking so that clicks no longer call ShootNewQuestion. It then
        // plays its clip and sets the ending text.
        isTalking = false;
        myAudioSource.clip = goodEndingClip;
        myAudioSource.Play();
        endingText.text = goodEndingText;
    }

    public void TriggerBadEnding()
    {
        isTalking = false;
        myAudioSource.clip = badEndingClip;
        myAudioSource.Play();
        endingText.text = badEndingText;
    }

    #endregion
    public void RestartScene()
    {
        // Reloads the current scene by its build index, which starts the game over with fresh
        // objects.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LeaveGame()
    {
        Application.Quit();
    }
}
