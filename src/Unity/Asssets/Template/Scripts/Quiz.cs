using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "New Question", menuName = "Quiz Question")]
public class QuestionSO : ScriptableObject
{
    [TextArea(2, 6)]
    [SerializeField]
    private string question = "Enter new question text here";
    [SerializeField]
    private string[] answers = new string[4];
    [SerializeField]
    private int correctAnswerIndex;

    [Header("Assitant Config")]
    [SerializeField, Range(0, 2)]
    private int assitant;

    [Header("Dialog Config")]
    [SerializeField]
    private AudioClip questionDialog;
    [SerializeField]
    private AudioClip correctDialog;
    [SerializeField]
    private AudioClip incorrectDialog;

    public string Question => question;
    public int GetCorrectAnswerIndex => correctAnswerIndex;
    public int GetAssitantIndex => assitant;
    public AudioClip CorrectDialog => correctDialog;
    public AudioClip IncorrectDialog => incorrectDialog;

    public string GetAnswers(int index)
    {
        return answers[index];
    }
}
public class Quiz : MonoBehaviour
{
    [SerializeField] private List<QuestionSO> questions = new List<QuestionSO>();
    private QuestionSO currentQuestion;

    [SerializeField] private TextMeshProUGUI questionText;
    [SerializeField] private GameObject[] answerButtons;

    private int correctAnswerIndex;

    [SerializeField] private Sprite failAnswerSprite;

    [SerializeField] private Sprite correctAnswerSprite;

    [SerializeField] private Sprite defaultAnswerSprite;

    [SerializeField] private GameObject loader;

    [SerializeField] private GameObject[] assistans;
    private GameObject actualAssistant;

    [SerializeField]
    private AudioSource GameMusic;

    /// <summary>
    /// When the object is enabled, it subscribes to the "Muted" event of the AvatarManager class.
    /// </summary>
    private void OnEnable()
    {
        // The event is static and outlives this object. OnDisable must unsubscribe, or a disabled
        // Quiz would still advance questions.
        AvatarManager.Muted += MutedHandler;
    }
    private void Start()
    {
        GetNextQuestion();
    }

    /// <summary>
    /// Retrieves the next question in the quiz.
    /// </summary>
    private void GetNextQuestion()
    {
        GameMusic.Play();
        loader.SetActive(false);

        if (questions.Count > 0)
        {
            GetRandomQuestion();
            LoadQuestions();
            SetButtonState(true);
        }
        else
        {
            questionText.text = "¡Game Over!";
            // Loading scene 0 after 2 s restarts the quiz with its serialized question list.
            Invoke(nameof(Reset), 2f);
        }
    }

    /// <summary>
    /// Gets a random question from the list of available questions
    /// </summary>
    private void GetRandomQuestion()
    {
        // The integer overload excludes the upper bound, so the index runs from 0 to Count-1. The
        // caller guarantees Count > 0.
        int index = Random.Range(0, questions.Count);
        currentQuestion = questions[index];

        if (questions.Contains(currentQuestion))
        {
            // Removing the asked question means each one appears once per run. When the list is
            // empty, the next call ends the game.
            questions.Remove(currentQuestion);
        }
    }

    /// <summary>
    /// Loads the current question and its associated answers into the user interface.
    /// </summary>
    private void LoadQuestions()
    {
        questionText.text = currentQuestion.Question;
        // This reads one answer per button. Each question needs at least as many answers as there
        // are buttons, and the default array holds 4.
        for (int i = 0; i < answerButtons.Length; i++)
        {
            TextMeshProUGUI label = answerButtons[i].GetComponentInChildren<TextMeshProUGUI>();
            label.text = currentQuestion.GetAnswers(i);
        }
        DiseableAllAssistans();
        // The assistant index is limited to 0–2 in the Inspector, so assistans needs at least
        // three entries.
        EnableAssistant(currentQuestion.GetAssitantIndex);
    }

    /// <summary>
    /// Handles the the assistance according to the answer given.
    /// </summary>
    /// <param name="index">The index of the selected answer button.</param>
    public void OnAnswerSelected(int index)
    {
        // Locking the buttons blocks a second answer while the avatar's dialog plays.
        SetButtonState(false);
        GameMusic.Stop();

        // actualAssistant is assigned in LoadQuestions. A question must be loaded before an answer
        // is handled.
        AvatarManager avatar = actualAssistant.GetComponent<AvatarManager>();

        correctAnswerIndex = currentQuestion.GetCorrectAnswerIndex;

        // If the selected answer is correct
        if (index == currentQuestion.GetCorrectAnswerIndex)
        {
            answerButtons[index].GetComponent<Image>().sprite = correctAnswerSprite;

            // The sfxClips order matters: index 1 is the correct-answer sound and index 0 the
            // incorrect one.
            SFXManager.PlaySFX(1);

            avatar.Message = currentQuestion.CorrectDialog;
            avatar.Clapping();
        }
        // If the selected answer is incorrect
        else
        {
            answerButtons[index].GetComponent<Image>().sprite = failAnswerSprite;
            // This also marks the right answer so the player sees it.
            answerButtons[correctAnswerIndex].GetComponent<Image>().sprite = correctAnswerSprite;

            SFXManager.PlaySFX(0);

            avatar.Message = currentQuestion.IncorrectDialog;
            avatar.Speaking();
        } 

        // The loader stays visible until Muted leads to GetNextQuestion, which hides it.
        loader.SetActive(true);
    }

    /// <summary>
    /// Sets the state and default active sprite of the answer buttons.
    /// </summary>
    /// <param name="state">The state to set the buttons to.</param>
    private void SetButtonState(bool state)
    {
        foreach (var buttonObject in answerButtons)
        {
            Button button = buttonObject.GetComponent<Button>();
            button.GetComponent<Image>().sprite = defaultAnswerSprite;
            button.interactable = state;
        }
    }

    private void DiseableAllAssistans()
    {
        foreach (var assistant in assistans)
        {
            assistant.SetActive(false);
        }
    }

    private void EnableAssistant(int index)
    {
        actualAssistant = assistans[index];
        actualAssistant.SetActive(true);
    }

    /// <summary>
    /// Event handler for when the avatar finishes speaking.
    /// </summary>
    private void MutedHandler()
    {
        GetNextQuestion();
    }

    private void OnDisable()
    {
        AvatarManager.Muted -= MutedHandler;
    }

    private void Reset()
    {
        SceneManager.LoadScene(0);
    }
}
