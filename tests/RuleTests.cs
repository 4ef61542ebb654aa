using TMPro;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void SkippingAReplyBringsTheNextQuestionOnce()
    {
        StartGame();
        WaitForPhaseTwo();
        int left = GameManager.Singleton.numberOfQuestion;
        Run("click Answer0", "press Mouse0", "wait 6");
        Assert.Equal(left - 1, GameManager.Singleton.numberOfQuestion);
    }

    [Fact]
    public void TheEndingComesWhenNumberOfQuestionRunsOutWithObjectsLeft()
    {
        StartGame();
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
        Run("look Mug", lastCommand, "wait 1");
        WaitForPhaseTwo();
        Assert.True(mug.position == restingPlace);
        Assert.Null(Program.Shown<TextMeshProUGUI>("Description"));
        Assert.False(Program.Shown<FirstPersonController>("Player").enabled);
    }
}
