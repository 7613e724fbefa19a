/*
 * Keeps the score and the current stage of a seven-stage question round and reacts to each answer.
 * For a stage, the correct-answer method adds 100 points, raises that stage's correct event and
 * plays cheers, while the incorrect one raises the incorrect event and plays boos. Both then wait
 * 0.1 s, draw a stage that has not yet come up in the current cycle, and pass its 0-based index to
 * JokeScript.ChangeStage. GameOver freezes time and shows the score, and the scene methods reload
 * the game or the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    /// <summary>
    /// 1-based stage number, 1 to 7; JokeScript subtracts 1 to index its arrays and sets it through
    /// ChangeStage.
    /// </summary>
    public int activeStage;
    public int score;
    public JokeScript jokeScript;
    public GameObject gameoverScreen;
    public TextMeshProUGUI scoreTxt;
    public AudioSource Cheers;
    public AudioSource Boos;

    /// <summary>
    /// 0-based indices of the stages already shown in the current cycle of seven.
    /// </summary>
    private HashSet<int> completedStages = new HashSet<int>();

    public delegate void CircleNotify();
    public static event CircleNotify correctAnswerC1, incorrectAnswerC1, correctAnswerC2, incorrectAnswerC2, correctAnswerC3, incorrectAnswerC3,
        correctAnswerC4, incorrectAnswerC4, correctAnswerC5, incorrectAnswerC5, correctAnswerC6, incorrectAnswerC6, correctAnswerC7, incorrectAnswerC7;

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Found in the scene on first access and cached; it stays null if no GameManager
                // exists.
                instance = FindObjectOfType<GameManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // Undoes the freeze set by GameOver when TryAgain or BackToMenu loads a scene again.
        Time.timeScale = 1;
        // Keeps an inspector value in range, e.g. 0 becomes 1 and 9 becomes 7.
        activeStage = Mathf.Clamp(activeStage, 1, 7);
        completedStages.Clear();
    }

    //Logics for checking if stages is correct and incorrect

    //STAGE 1
    public void CorrectAnswerCircleOne()
    {
        // Only correct answers add to the score, 100 each, so five correct answers give 500.
        score += 100;
        correctAnswerC1.Invoke();
        Cheers.Play();
        // WaitForSeconds uses scaled time, so this delay does not complete while GameOver holds
        // timeScale at 0.
        StartCoroutine(DelayedStageChange(0.1f));
    }

    public void IncorrectAnswerCircleOne()
    {
        incorrectAnswerC1.Invoke();
        Boos.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    //STAGE 2
    public void CorrectAnswerCircleTwo()
    {
        score += 100;
        correctAnswerC2.Invoke();
        Cheers.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    public void IncorrectAnswerCircleTwo()
    {
        incorrectAnswerC2.Invoke();
        Boos.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    //STAGE 3
    public void CorrectAnswerCircleThree()
    {
        score += 100;
        correctAnswerC3.Invoke();
        Cheers.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    public void IncorrectAnswerCircleThree()
    {
        incorrectAnswerC3.Invoke();
        Boos.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    //STAGE 4
    public void CorrectAnswerCircleFour()
    {
        score += 100;
        correctAnswerC4.Invoke();
        Cheers.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    public void IncorrectAnswerCircleFour()
    {
        incorrectAnswerC4.Invoke();
        Boos.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    //STAGE 5
    public void CorrectAnswerCircleFive()
    {
        score += 100;
        correctAnswerC5.Invoke();
        Cheers.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    public void IncorrectAnswerCircleFive()
    {
        incorrectAnswerC5.Invoke();
        Boos.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    //STAGE 6
    public void CorrectAnswerCircleSix()
    {
        score += 100;
        correctAnswerC6.Invoke();
        Cheers.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    public void IncorrectAnswerCircleSix()
    {
        incorrectAnswerC6.Invoke();
        Boos.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    //STAGE 7
    public void CorrectAnswerCircleSeven()
    {
        score += 100;
        correctAnswerC7.Invoke();
        Cheers.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    public void IncorrectAnswerCircleSeven()
    {
        incorrectAnswerC7.Invoke();
        Boos.Play();
        StartCoroutine(DelayedStageChange(0.1f));
    }

    /// <summary>
    /// Returns a 0-based index. Once all seven have been drawn the set empties but for the stage on
    /// screen, so a stage can repeat only after every stage has come up once.
    /// </summary>
    int GetRandomIncompleteStage()
    {
        // If all stages have been completed, reset the list
        if (completedStages.Count == 7)
        {
            completedStages.Clear();
        }
        // The stage on screen counts as shown, the opening one too, so it is never drawn at once.
        completedStages.Add(activeStage - 1);

        List<int> incompleteStages = new List<int>();
        for (int i = 0; i <= 6; i++)
        {
            if (!completedStages.Contains(i))
            {
                incompleteStages.Add(i);
            }
        }

        // The int overload excludes the upper bound, so with 3 candidates it returns 0, 1 or 2.
        int randomIndex = Random.Range(0, incompleteStages.Count);
        int selectedStage = incompleteStages[randomIndex];

        // Add the selected stage to completed stages
        completedStages.Add(selectedStage);

        return selectedStage;
    }

    //GameOver
    public void GameOver()
    {
        Time.timeScale = 0;
        gameoverScreen.SetActive(true);
        // Shows the accumulated score inside the payment message.
        scoreTxt.text = "Has recibido el pago de $" + score.ToString() + " por tu esfuerzo, ¡muchas gracias!";
    }

    public void TryAgain()
    {
        // Loading the scene again rebuilds this component, so score and completedStages do not
        // carry over.
        SceneManager.LoadScene(sceneName: "InGame");
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene(sceneName: "Menu");
    }

    System.Collections.IEnumerator DelayedStageChange(float delay)
    {
        yield return new WaitForSeconds(delay);
        int nextStage = GetRandomIncompleteStage();
        jokeScript.ChangeStage(nextStage);
    }
}
