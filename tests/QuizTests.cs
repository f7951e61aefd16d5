/*
 * Plays scene 0 through Program, reading state from its static fields and output from the captured
 * console. xUnit makes a new instance for each test, and its constructor reloads the scene, which
 * drops pending Invoke calls. Time.time is never reset, so timings are compared against a stored
 * start rather than zero.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays scene 0 as the example builds it. The scripts keep static state, so the tests stay in one class.
/// </summary>
public class QuizTests
{
    private readonly StringWriter console = new StringWriter();

    public QuizTests()
    {
        Console.SetOut(console);
        Program.LoadQuiz();
    }

    /// <summary>
    /// Single throws when the shown text matches no question, as on the game-over screen.
    /// </summary>
    private static QuestionSO Asked => Program.Questions.Single(question => question.Question == Program.QuestionText.text);

    private static string Sprite(int index) => Program.AnswerButtons[index].GetComponent<Image>().sprite.name;

    private static bool Clickable => Program.AnswerButtons.All(button => button.GetComponent<Button>().interactable);

    /// <summary>
    /// Answers the question shown, right or wrong, and returns the name of its assistant.
    /// </summary>
    private string Answer(bool right)
    {
        // Clearing the capture means the Contains checks see only output from this click onward.
        console.GetStringBuilder().Clear();
        // A wrong answer is the next index wrapped around. For example, correct index 3 gives
        // (3+1)%4+1 = "1", while the right answer gives "4".
        Assert.True(Program.Click(((Asked.GetCorrectAnswerIndex + (right ? 0 : 1)) % 4 + 1).ToString()));
        // The assistant is read after the click, while the same question text is still shown.
        return Program.Assistants[Asked.GetAssitantIndex].name;
    }

    [Fact]
    public void ARoundStarts()
    {
        Assert.Equal(Enumerable.Range(0, 4).Select(Asked.GetAnswers),
            Program.AnswerButtons.Select(button => button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
        // Only the asked question's assistant is expected to be active.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i == Asked.GetAssitantIndex), Program.Assistants.Select(assistant => assistant.activeSelf));
        Assert.True(Clickable);
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal("default", Sprite(i)));
        Assert.False(Program.Loader.activeSelf);
        Assert.Contains("Game Music plays Music", console.ToString());
    }

    [Fact]
    public void TheRightAnswerClapsAndTheNextQuestionFollows()
    {
        QuestionSO question = Asked;
        // The clock carries over from earlier tests, so timing is measured from here.
        float start = Time.time;
        string assistant = Answer(true);
        Assert.Equal("correct", Sprite(question.GetCorrectAnswerIndex));
        Assert.False(Program.AnswerButtons.Any(button => button.GetComponent<Button>().interactable));
        Assert.Contains($"SFX plays Correct SFX once\n{assistant} triggers Clap\n{assistant} plays {question.CorrectDialog.name}", console.ToString());

        Assert.True(Time.MoveToNextInvoke());
        // The one pending call is due after the dialog clip's length, 3 seconds for the correct
        // dialog.
        Assert.Equal(start + question.CorrectDialog.length, Time.time);
        Assert.Contains($"{assistant} sets Speak to False", console.ToString());
        Assert.NotEqual(question, Asked);
        Assert.True(Clickable);
    }

    [Fact]
    public void AWrongAnswerShowsTheRightOneWhileTheAssistantSpeaks()
    {
        QuestionSO question = Asked;
        int correct = question.GetCorrectAnswerIndex;
        string assistant = Answer(false);
        // The clicked wrong button is the one after the correct index.
        Assert.Equal("fail", Sprite((correct + 1) % 4));
        Assert.Equal("correct", Sprite(correct));
        Assert.Contains($"SFX plays Fail SFX once\n{assistant} sets Speak to True\n{assistant} plays {question.IncorrectDialog.name}", console.ToString());

        Assert.True(Time.MoveToNextInvoke());
        Assert.Contains($"{assistant} sets Speak to False", console.ToString());
    }

    [Fact]
    public void TheGameEndsAndStartsAgain()
    {
        // Each right answer is followed by exactly one Invoke call before the next question.
        for (int i = 0; i < 3; i++)
        {
            Answer(true);
            Assert.True(Time.MoveToNextInvoke());
        }
        Assert.Equal("¡Game Over!", Program.QuestionText.text);

        float over = Time.time;
        Assert.True(Time.MoveToNextInvoke());
        // The restart comes two seconds after the game-over text.
        Assert.Equal(over + 2, Time.time);
        Assert.Contains(Asked, Program.Questions);
        // A wrong click after the restart shows that the rebuilt scene answers again.
        Answer(false);
        Assert.Contains("SFX plays Fail SFX once", console.ToString());
    }
}
