/*
 * Runs the game end to end through Program's text commands, one scenario per test: boot a scene,
 * aim with look, press keys, click buttons and wait out time, then check scene objects, component
 * state, points and console output. Most tests enter the game scene through StartGame and reach
 * phase two by waiting out the countdown with WaitForPhaseTwo. Answers are picked by slot through
 * RightSlot, which matches a shown button's answer index to the right answer index of the object
 * being asked about, so the chosen answer is right or wrong whatever the placement drew.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>
/// One test a job of the game, from the main menu to the ending.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// The five inspectable objects the game scene places. The placement test expects five distinct
    /// holders for them, while six InspectableObjects exist in the scene, so one more is counted
    /// beyond this list.
    /// </summary>
    static readonly string[] objectNames = { "Mug", "Milk", "Towel", "Book", "JokerCard" };

    [Fact]
    public void StartKeyWelcomesAndLoadsTheGame()
    {
        // Scene 0 is booted here instead of going through StartGame. Pressing Return, then waiting
        // a tenth of a second, gives the load to build index 1 time to finish before the checks
        // run.
        Program.Boot(0);
        Run("press Return", "wait 0.1");
        Assert.Contains("WELCOME", Heard);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Program.Shown<PlayerControls>("Player"));
    }

    [Fact]
    public void GameStartPlacesEachObjectOnItsOwnPointOfItsZone()
    {
        StartGame();
        // Each object's holder is the ExaminableObject above it in the hierarchy. A Distinct count
        // of five proves that no two objects share a spawn point.
        List<ExaminableObject> holders = objectNames.Select(n => Program.Shown<InspectableObject>(n).GetComponentInParent<ExaminableObject>()).ToList();
        Assert.Equal(5, holders.Distinct().Count());
        Assert.Equal(6, Engine.objects.Count(o => o.GetComponent<InspectableObject>() != null));
        foreach (ExaminableObject holder in holders)
        {
            // A holder's name starts with its zone name and a space, which ties each object to a
            // point inside the zone its data names.
            Assert.StartsWith(holder.spawnedObject.objectSpawnZone + " ", holder.gameObject.name);
            // The right answer index must address an existing entry, for example 0 to 3 when
            // listOfPossibilities holds four.
            Assert.InRange(holder.GetRightAnswerIdx(), 0, holder.spawnedObject.listOfPossibilities.Count - 1);
        }
        // availableExaminableInScene is private, so it is read by reflection; the test expects the
        // Tenant's ExaminableObject to be in that pool.
        IList<ExaminableObject> pool = (IList<ExaminableObject>)typeof(GameManager).GetField("availableExaminableInScene", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.Singleton);
        Assert.Contains(Program.Shown<ExaminableObject>("Tenant"), pool);
        Assert.True(Program.Shown<FirstPersonController>("Player").enabled);
    }

    [Fact]
    public void AimingOutlinesTheElementInReachOnly()
    {
        StartGame();
        Run("look Door");
        // Aiming at the Door gives its Outline a width of 10. Aiming at the Mug sets it back to 0,
        // so only the element in reach stays outlined.
        Assert.Equal(10, Program.Shown<Outline>("Door").OutlineWidth);
        Run("look Mug");
        Assert.Equal(0, Program.Shown<Outline>("Door").OutlineWidth);
    }

    [Fact]
    public void InteractingOpensThenClosesTheDoor()
    {
        StartGame();
        // E acts on the element aimed at, and each press flips the Animator's Activated flag: the
        // first opens the door, the second closes it.
        Run("look Door", "press E");
        Assert.True(Program.Shown<Animator>("Door").GetBool("Activated"));
        Run("press E");
        Assert.False(Program.Shown<Animator>("Door").GetBool("Activated"));
    }

    [Fact]
    public void InspectingShowsTheFactThenPutsTheObjectBack()
    {
        StartGame();
        InspectableObject mug = Program.Shown<InspectableObject>("Mug");
        ExaminableObject spot = mug.GetComponentInParent<ExaminableObject>();
        // The one-second wait lets the mug travel to the ZoomPoint. The description is the
        // object's name, a space, then its fact, the entry at its holder's right answer index.
        Run("look Mug", "press E", "wait 1");
        Assert.Equal("Mug " + Fact(spot), Program.Shown<TextMeshProUGUI>("Description").text);
        Assert.True(mug.transform.position == Program.Shown<Transform>("ZoomPoint").position);
        // While the mug is inspected its rigidbody is kinematic and the first-person controller is
        // off, so the player can neither look nor walk.
        Assert.True(mug.GetComponent<Rigidbody>().isKinematic);
        Assert.False(Program.Shown<FirstPersonController>("Player").enabled);

        // A second E plus the wait returns the mug to its holder's position, removes the
        // description, and restores gravity and the player's movement.
        Run("press E", "wait 1");
        Assert.Null(Program.Shown<TextMeshProUGUI>("Description"));
        Assert.True(mug.transform.position == spot.transform.position);
        Assert.True(mug.GetComponent<Rigidbody>().useGravity);
        Assert.True(Program.Shown<FirstPersonController>("Player").enabled);
    }

    [Fact]
    public void PuttingDownTheJokerCardAddsAJoker()
    {
        StartGame();
        // The first E picks up the joker card and the second puts it down, which removes it from
        // the scene. Its Joker button appears only once phase two starts.
        Run("look JokerCard", "press E", "wait 1", "press E");
        Assert.Null(Program.Shown<InspectableObject>("JokerCard"));
        WaitForPhaseTwo();
        Assert.Single(UIManager.Singleton.jokerButtons);
        Assert.NotNull(Program.Shown<Button>("Joker"));
    }

    [Fact]
    public void CountdownRingsTheAlarmsThenStartsPhaseTwo()
    {
        StartGame();
        // The countdown lasts 60 seconds. At 41 seconds the short alarm has sounded but not the
        // long one; by 51 the long alarm has sounded, yet phase two waits until past 60.
        Run("wait 41");
        Assert.Contains("heard: AlarmShort", Heard);
        Assert.DoesNotContain("heard: AlarmLong", Heard);
        Run("wait 10");
        Assert.Contains("heard: AlarmLong", Heard);
        Assert.False(GameManager.Singleton.GetIsInPhaseTwo());

        // At 61 seconds phase two frees the cursor, stops the player and the phase-one music, and
        // swaps the seated Tenant for StandingTenant. Two more seconds bring locataire up to
        // locataireUpPos.
        Run("wait 10");
        Assert.True(GameManager.Singleton.GetIsInPhaseTwo());
        Assert.False(Program.Shown<FirstPersonController>("Player").enabled);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(GameManager.Singleton.phaseOneMusic.isPlaying);
        Assert.Null(Program.Shown<Transform>("Tenant"));
        Assert.NotNull(Program.Shown<Transform>("StandingTenant"));
        Assert.NotNull(Program.Shown<TimelineEvents>("PhaseTwo"));
        Run("wait 2");
        Assert.True(GameManager.Singleton.locataire.position == GameManager.Singleton.locataireUpPos.position);
    }

    [Fact]
    public void PhaseTwoAsksAQuestionWithFourDifferentAnswers()
    {
        StartGame();
        WaitForPhaseTwo();
        Assert.Contains("silenced: GameManager", Heard);
        Assert.True(GameManager.Singleton.phaseTwoMusic.isPlaying);
        // The question shown is the asked object's objectQuestion, and its four answer texts are
        // distinct. The fact sits in the slot RightSlot finds, and no Joker button shows because
        // no joker card was put down.
        Assert.Equal(Asked.spawnedObject.objectQuestion, QuestionShown);
        List<string> answers = UIManager.Singleton.answersTexts.Select(t => t.text).ToList();
        Assert.Equal(4, answers.Distinct().Count());
        Assert.Equal(Fact(Asked), answers[RightSlot()]);
        Assert.Null(Program.Shown<Button>("Joker"));
    }

    [Fact]
    public void AnswersScoreAndTheReplyLineFollowsThem()
    {
        StartGame();
        WaitForPhaseTwo();
        ExaminableObject asked = Asked;
        // A right answer brings the points to 60. The player's reply is the answerSentence with $
        // replaced by the fact, and after five seconds the question text starts with the
        // good-answer response on its own line.
        Run("click Answer" + RightSlot());
        Assert.Equal(60, GameManager.Singleton.GetCurrentPoints());
        Assert.Equal(asked.spawnedObject.answerSentence.Replace("$", Fact(asked)), Program.Shown<Text>("PlayerAnswer").text);
        Run("wait 5");
        Assert.StartsWith(UIManager.Singleton.goodAnswerResponse + "\n", QuestionShown);

        // (slot + 1) % 4 always picks a wrong slot; for example, right slot 3 gives slot 0. Mouse0
        // brings the response without the five-second wait, and the wrong answer takes the points
        // from 60 to 50.
        Run("click Answer" + (RightSlot() + 1) % 4, "press Mouse0");
        Assert.Equal(50, GameManager.Singleton.GetCurrentPoints());
        Assert.StartsWith(UIManager.Singleton.badAnswerResponse + "\n", QuestionShown);
    }

    [Fact]
    public void AJokerSkipsTheQuestion()
    {
        StartGame();
        Run("look JokerCard", "press E", "wait 1", "press E");
        WaitForPhaseTwo();
        // Joker answers with a fixed line and uses up the only joker. After five seconds the joker
        // response shows, the points read 50 and no Joker button remains.
        Run("click Joker");
        Assert.Equal("Good question. Huh. Want a shot?", Program.Shown<Text>("PlayerAnswer").text);
        Assert.Empty(UIManager.Singleton.jokerButtons);
        Run("wait 5");
        Assert.StartsWith(UIManager.Singleton.jokerResponse + "\n", QuestionShown);
        Assert.Equal(50, GameManager.Singleton.GetCurrentPoints());
        Assert.Null(Program.Shown<Button>("Joker"));
    }

    [Theory]
    [InlineData(true, "GoodEnding")]
    [InlineData(false, "BadEnding")]
    public void PointsDecideTheEndingWhenTheQuestionsRunOut(bool answerRight, string clip)
    {
        StartGame();
        WaitForPhaseTwo();
        // Answers questions until EndingText appears. An offset of 0 picks the right slot and 1 a
        // wrong one, so all-right answers must reach the good ending and its clip, and all-wrong
        // answers the bad ending.
        while (Program.Shown<TextMeshProUGUI>("EndingText") == null)
        {
            Run("click Answer" + (RightSlot() + (answerRight ? 0 : 1)) % 4, "press Mouse0");
        }
        UIManager ui = UIManager.Singleton;
        Assert.Equal(answerRight ? ui.goodEndingText : ui.badEndingText, Program.Shown<TextMeshProUGUI>("EndingText").text);
        Assert.Contains("heard: " + clip, Heard);
        Assert.NotNull(Program.Shown<Button>("Restart"));
    }

    [Fact]
    public void RestartBuildsTheGameAnewAndQuitEndsIt()
    {
        StartGame();
        GameManager firstManager = GameManager.Singleton;
        InspectableObject firstMug = Program.Shown<InspectableObject>("Mug");
        // Setting numberOfQuestion to 1 ends phase two after a single answer, so the Restart and
        // Quit buttons come up at once.
        GameManager.Singleton.numberOfQuestion = 1;
        WaitForPhaseTwo();
        Run("click Answer0", "press Mouse0", "click Restart", "wait 0.1");
        // Restart rebuilds the scene: there is a new GameManager singleton, back in phase one,
        // with a new Mug object.
        Assert.False(GameManager.Singleton == firstManager);
        Assert.False(GameManager.Singleton.GetIsInPhaseTwo());
        Assert.NotNull(Program.Shown<InspectableObject>("Mug"));
        Assert.False(Program.Shown<InspectableObject>("Mug") == firstMug);

        GameManager.Singleton.numberOfQuestion = 1;
        WaitForPhaseTwo();
        Run("click Answer0", "press Mouse0", "click Quit");
        Assert.True(Engine.quitting);

        // Setting quit on the manager is a second way out: within a tenth of a second
        // Engine.quitting is set.
        StartGame();
        GameManager.Singleton.quit = true;
        Run("wait 0.1");
        Assert.True(Engine.quitting);
    }

    [Fact]
    public void ImportCSVAppendsEachLineOrLogsItsAbsence()
    {
        // ImportCSV appends each line of csvFile after what the list already holds. Both \n and
        // \r\n split lines, and a trailing line end adds no empty entry.
        CheckableObject item = ScriptableObject.CreateInstance<CheckableObject>();
        item.listOfPossibilities.Add("old");
        item.csvFile = new TextAsset("red\nblue");
        item.ImportCSV();
        Assert.Equal(new[] { "old", "red", "blue" }, item.listOfPossibilities);
        item.csvFile = new TextAsset("green\r\nwhite\r\n");
        item.ImportCSV();
        Assert.Equal(new[] { "old", "red", "blue", "green", "white" }, item.listOfPossibilities);

        // With no csvFile, ImportCSV logs the message and leaves the list at its five entries.
        item.csvFile = null;
        item.ImportCSV();
        Assert.Contains("NO CSV TO IMPORT", Heard);
        Assert.Equal(5, item.listOfPossibilities.Count);
    }
}
