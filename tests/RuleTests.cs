/*
 * Checks the edge cases the job tests rely on: a room with no spawn point left during placement,
 * the question counter dropping once per answer, the ending arriving by count, inspection winning
 * over interaction, a repeat E press while an object is moving, and phase two putting back the
 * object being inspected. Like the job tests, it drives Program commands and reads scene state.
 * One test wraps the scene-1 builder in Engine.scenes so it can change rooms and the random seed
 * before the scene loads.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void GameStartDropsAnObjectWhoseRoomHasNoPointLeft()
    {
        // The table, under the furniture and the fridge hold no points; seed 14 first draws a
        // discard among them, then the Mug must go on the table.
        Program.Boot(0);
        // The original builder is kept so the replacement can run it first. Then it empties the
        // spawn points of the first three rooms and fixes the seed, so the placement that follows
        // sees both changes.
        System.Action buildGame = Engine.scenes[1];
        Engine.scenes[1] = () =>
        {
            buildGame();
            GameManager manager = Program.Shown<GameManager>("GameManager");
            List<GameManager.SpawnPoints> rooms = (List<GameManager.SpawnPoints>)typeof(GameManager).GetField("spawnSpots", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            rooms.GetRange(0, 3).ForEach(room => room.spawnPoints.Clear());
            Random.InitState(14);
        };
        SceneManager.LoadScene(1);
        Run("wait 0.1");
        // The Mug finds no free point and is left out, while the Milk is still placed and phase
        // two still asks a question.
        Assert.Null(Program.Shown<InspectableObject>("Mug"));
        Assert.NotNull(Program.Shown<InspectableObject>("Milk"));
        WaitForPhaseTwo();
        Assert.NotNull(Program.Shown<TextMeshProUGUI>("Question"));
    }

    [Fact]
    public void SkippingAReplyBringsTheNextQuestionOnce()
    {
        StartGame();
        WaitForPhaseTwo();
        // One answer is skipped with Mouse0, then six seconds pass, more than the five-second
        // reply wait. numberOfQuestion must drop by exactly one, not once for the skip and again
        // for the timeout.
        int left = GameManager.Singleton.numberOfQuestion;
        Run("click Answer0", "press Mouse0", "wait 6");
        Assert.Equal(left - 1, GameManager.Singleton.numberOfQuestion);
    }

    [Fact]
    public void TheEndingComesWhenNumberOfQuestionRunsOutWithObjectsLeft()
    {
        StartGame();
        // With two questions left and objects still unasked, the first answer must not bring the
        // ending and the second must.
        GameManager.Singleton.numberOfQuestion = 2;
        WaitForPhaseTwo();
        Run("click Answer0", "press Mouse0");
        Assert.Null(Program.Shown<TextMeshProUGUI>("EndingText"));
        Run("click Answer0", "press Mouse0");
        Assert.NotNull(Program.Shown<TextMeshProUGUI>("EndingText"));
    }

    [Fact]
    public void InspectionWinsOverInteraction()
    {
        StartGame();
        GameObject mug = Program.Shown<Transform>("Mug").gameObject;
        // Giving the Mug an Outline, an Animator and an InteractiveElement makes it both
        // inspectable and interactive. E must inspect it, which leaves Activated false.
        mug.AddComponent<Outline>();
        mug.AddComponent<Animator>();
        mug.AddComponent<InteractiveElement>();
        Run("look Mug", "press E", "wait 1");
        Assert.False(mug.GetComponent<Animator>().GetBool("Activated"));
        Assert.NotNull(Program.Shown<TextMeshProUGUI>("Description"));
    }

    [Fact]
    public void ASecondPressWhileTheObjectMovesIsIgnored()
    {
        StartGame();
        // The second E arrives while the mug is still travelling and is ignored, so the mug ends
        // at the ZoomPoint with its description shown.
        Run("look Mug", "press E", "press E", "wait 1");
        Assert.True(Program.Shown<Transform>("Mug").position == Program.Shown<Transform>("ZoomPoint").position);
        Assert.NotNull(Program.Shown<TextMeshProUGUI>("Description"));
    }

    [Theory]
    [InlineData("look Mug")]
    [InlineData("press E")]
    public void PhaseTwoPutsBackOnlyTheObjectBeingInspected(string lastCommand)
    {
        StartGame();
        Transform mug = Program.Shown<Transform>("Mug");
        Vector3 restingPlace = mug.position;
        // The mug is either only aimed at or held up for inspection. Either way, once phase two
        // starts it must be back at its resting place, with no description showing and the player
        // stopped.
        Run("look Mug", lastCommand, "wait 1");
        WaitForPhaseTwo();
        Assert.True(mug.position == restingPlace);
        Assert.Null(Program.Shown<TextMeshProUGUI>("Description"));
        Assert.False(Program.Shown<FirstPersonController>("Player").enabled);
    }
}
