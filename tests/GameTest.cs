using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes as the program does, and hears and reads what it prints.
/// </summary>
public abstract class GameTest
{
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        System.Console.SetOut(output);
        System.Console.SetError(output);
    }

    protected string Heard
    {
        get { return output.ToString(); }
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    protected static void StartGame()
    {
        Program.Boot(1);
        Run("wait 0.1");
    }

    // Waits out the countdown of the example's game scene (one minute).
    protected static void WaitForPhaseTwo()
    {
        Run("wait 61");
    }

    protected static string QuestionShown
    {
        get { return Program.Shown<TextMeshProUGUI>("Question").text; }
    }

    protected static ExaminableObject Asked
    {
        get { return Spots.First(s => s.spawnedObject.objectQuestion == QuestionShown.Split('\n').Last()); }
    }

    protected static ExaminableObject[] Spots
    {
        get { return Engine.objects.Select(o => o.GetComponent<ExaminableObject>()).Where(s => s != null && s.spawnedObject != null).ToArray(); }
    }

    // The slot of the answer button that holds the right answer to the question shown.
    protected static int RightSlot()
    {
        return Enumerable.Range(0, 4).First(i => Program.Shown<Answerbutton>("Answer" + i).GetAnswerIdx() == Asked.GetRightAnswerIdx());
    }

    protected static string Fact(ExaminableObject spot)
    {
        return spot.spawnedObject.listOfPossibilities[spot.GetRightAnswerIdx()];
    }
}
