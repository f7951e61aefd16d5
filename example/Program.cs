/*
 * Builds a quiz scene from code on the stub engine, then plays it on the console. Each typed line
 * goes to Click, which picks an answer button, and the screen is printed. The clock then moves
 * through every pending Invoke call, and the screen is printed after each one. BuildScene fills
 * the static fields that Click, Screen and the tests read, so LoadQuiz must run before either of
 * them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ReadyPlayerMe.AvatarLoader;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the quiz: builds scene 0, clicks the answers typed in and moves the clock.
/// </summary>
public static class Program
{
    public static QuestionSO[] Questions;
    public static TextMeshProUGUI QuestionText;
    public static GameObject[] AnswerButtons;
    public static GameObject Loader;
    public static GameObject[] Assistants;
    private static Quiz quiz;

    public static void Main()
    {
        LoadQuiz();
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A line that is not a number, is out of range or names a turned-off button moves no
            // clock and prints only the hint.
            if (!Click(line))
            {
                Console.WriteLine("Type the number of an answer, 1 to 4.");
                continue;
            }
            Console.WriteLine(Screen());
            // A call run here can schedule further calls through Invoke. The loop keeps going
            // until none is pending, so input is read only when nothing is waiting.
            while (Time.MoveToNextInvoke())
            {
                Console.WriteLine(Screen());
            }
        }
    }

    public static void LoadQuiz()
    {
        // The indexer replaces any builder already stored, unlike Add, so LoadQuiz can run again
        // for each test. LoadScene looks the builder up by this index.
        SceneManager.sceneBuilders[0] = BuildScene;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Clicks the answer numbered in the line, if its button is clickable; false if nothing was clicked.
    /// </summary>
    public static bool Click(string line)
    {
        // The range is checked before indexing, so "0", "5" and "abc" all return false before any
        // button is touched. "2" passes and maps to index 1.
        if (!int.TryParse(line, out int number) || number < 1 || number > AnswerButtons.Length
            || !AnswerButtons[number - 1].GetComponent<Button>().interactable)
        {
            return false;
        }
        quiz.OnAnswerSelected(number - 1);
        return true;
    }

    /// <summary>
    /// The clock's time, the question and each answer with its number and the sprite it shows.
    /// </summary>
    public static string Screen()
    {
        // One decimal place gives, for example, "[3.0 s] Capital of France?".
        string screen = $"[{Time.time:0.0} s] {QuestionText.text}";
        for (int i = 0; i < AnswerButtons.Length; i++)
        {
            string answer = AnswerButtons[i].GetComponentInChildren<TextMeshProUGUI>().text;
            // The Image components get no sprite in BuildScene, so one must be set after the build
            // before this line runs.
            screen += $"\n  {i + 1}. {answer} ({AnswerButtons[i].GetComponent<Image>().sprite.name})";
        }
        return screen;
    }

    /// <summary>
    /// Builds scene 0 as the Unity scene and the question assets hold it.
    /// </summary>
    private static void BuildScene()
    {
        QuestionText = new GameObject("Question").AddComponent<TextMeshProUGUI>();
        // Image, Button and text all sit on one object, because the stub has no children and
        // GetComponentInChildren looks at the object itself.
        AnswerButtons = new GameObject[4];
        for (int i = 0; i < AnswerButtons.Length; i++)
        {
            AnswerButtons[i] = new GameObject($"Answer {i + 1}");
            AnswerButtons[i].AddComponent<Image>();
            AnswerButtons[i].AddComponent<Button>();
            AnswerButtons[i].AddComponent<TextMeshProUGUI>();
        }
        Loader = new GameObject("Loader");
        AudioSource music = new GameObject("Game Music").AddComponent<AudioSource>();
        music.clip = Clip("Music", 120);

        Assistants = new GameObject[3];
        for (int i = 0; i < Assistants.Length; i++)
        {
            GameObject assistant = Assistants[i] = new GameObject($"Assistant {i}");
            // AddComponent sends OnEnable at once, so each behaviour gets it before SetFields
            // fills its fields. Start comes only after the whole build.
            SetFields(assistant.AddComponent<AvatarManager>(), ("voice", assistant.AddComponent<VoiceHandler>()),
                ("animatorController", assistant.AddComponent<Animator>()), ("audioSource", assistant.AddComponent<AudioSource>()));
        }

        GameObject sfx = new GameObject("SFX");
        sfx.AddComponent<AudioSource>();
        // Clip lengths are seconds on the stub clock.
        SetFields(sfx.AddComponent<SFXManager>(), ("sfxClips", new[] { Clip("Fail SFX", 1), Clip("Correct SFX", 1) }));

        // The arguments are text, answers, correct index and assistant index. For example, the
        // spider question's index 2 is "8", and it belongs to assistant 1.
        Questions = new[]
        {
            Question("Capital of France?", new[] { "Rome", "Paris", "Madrid", "Bern" }, 1, 0),
            Question("Legs of a spider?", new[] { "6", "10", "8", "4" }, 2, 1),
            Question("The red planet?", new[] { "Mars", "Venus", "Jupiter", "Saturn" }, 0, 2),
        };

        quiz = new GameObject("Quiz").AddComponent<Quiz>();
        // The names must match the declared private field names exactly, "assistans" and
        // "GameMusic" included.
        SetFields(quiz, ("questions", new List<QuestionSO>(Questions)), ("questionText", QuestionText), ("answerButtons", AnswerButtons),
            ("failAnswerSprite", new Sprite { name = "fail" }), ("correctAnswerSprite", new Sprite { name = "correct" }),
            ("defaultAnswerSprite", new Sprite { name = "default" }), ("loader", Loader), ("assistans", Assistants), ("GameMusic", music));
    }

    private static QuestionSO Question(string text, string[] answers, int correctAnswerIndex, int assistant)
    {
        QuestionSO question = new QuestionSO { name = text };
        // The dialog clips last 3 and 4 seconds, and their names carry the assistant index.
        SetFields(question, ("question", text), ("answers", answers), ("correctAnswerIndex", correctAnswerIndex), ("assitant", assistant),
            ("correctDialog", Clip($"Well done {assistant}", 3)), ("incorrectDialog", Clip($"Not quite {assistant}", 4)));
        return question;
    }

    private static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Sets serialized fields by their names, as Unity's loader does.
    /// </summary>
    private static void SetFields(object target, params (string name, object value)[] fields)
    {
        foreach ((string name, object value) in fields)
        {
            // GetField returns null for a name that is missing or public, and SetValue then
            // throws. Private fields declared in a base class are not found through GetType
            // either.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
