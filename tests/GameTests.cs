/*
 * Plays the game end to end through Host.Command: each test loads a scene, issues commands and
 * checks objects found by name in Engine.objects, with their texts, colours, animator bools and
 * the saved preferences. Host, Engine and PlayerPrefs keep static state, so tests run one at a
 * time and the constructor resets the saved file, the quit flag and the scene builders. Commands
 * run 0.02 s frames, so wait 0.1 runs five frames and wait 1 fifty.
 */
using System.Linq;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the start's scenes and commands, each test from no saved settings.
public class GameTests
{
    static readonly string[] numbers = { "One", "Two", "Three", "Four", "Five", "Six", "Seven" };

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every one. Load after
    /// the delete leaves PlayerPrefs empty.
    /// </summary>
    public GameTests()
    {
        File.Delete(PlayerPrefs.path);
        PlayerPrefs.Load();
        Application.quit = false;
        Host.Register();
    }

    /// <summary>
    /// Only the last command's reply is returned. Since each listing clears the played sounds, a
    /// played line counts that command's sounds alone.
    /// </summary>
    static string Run(params string[] commands)
    {
        string shown = null;
        foreach (string command in commands) shown = Host.Command(command);
        return shown;
    }
    /// <summary>
    /// After LoadScene the list holds only the new scene's objects. A name not there makes First
    /// throw.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    static bool Shows(string name) => Find(name).activeInHierarchy;
    static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;
    /// <summary>
    /// The options stages have no parent, so activeSelf alone tells whether they show.
    /// </summary>
    static string[] OptionsShown() => Engine.objects.Where(o => o.name.StartsWith("OptionsStage") && o.activeSelf).Select(o => o.name).ToArray();
    static int Stage => GameManager.Instance.activeStage;
    /// <summary>
    /// The joke for stage n is line n - 1, so stage 1 shows the first line.
    /// </summary>
    static string Joke => GameManager.Instance.jokeScript.dialogueLines[Stage - 1];

    [Fact]
    public void MenuOpensOnePanelAtATimeAndQuits()
    {
        SceneManager.LoadScene("Menu");
        // The close button is a child of the closed panel, so Host refuses the press.
        Assert.StartsWith("The button HTPWindowClose is hidden", Run("press HTPWindowClose"));
        Run("press HTPWindowOpen");
        Assert.True(Shows("HowToPlayPanel"));
        Run("press CreditsWindowOpen");
        Assert.True(Shows("CreditsPanel") && !Shows("HowToPlayPanel"));
        Run("press HTPWindowOpen");
        Assert.True(Shows("HowToPlayPanel") && !Shows("CreditsPanel"));
        Run("press HTPWindowClose", "press CreditsWindowOpen", "press CreditsWindowClose");
        Assert.False(Shows("HowToPlayPanel") || Shows("CreditsPanel"));
        Run("press Quit");
        Assert.True(Application.quit);
    }

    [Fact]
    public void JokeTypesLetterByLetterThenShowsOnlyItsOptions()
    {
        SceneManager.LoadScene("InGame");
        // Five frames type part of the joke: more than one letter, a start of the joke but not all
        // of it.
        Run("wait 0.1");
        Assert.True(Text("JokeText").Length > 1 && Joke.StartsWith(Text("JokeText")) && Text("JokeText") != Joke);
        Assert.Empty(OptionsShown());
        // 150 more frames finish it, and only stage 1's options show.
        Run("wait 3");
        Assert.Equal(Joke, Text("JokeText"));
        Assert.Equal(new[] { "OptionsStage1" }, OptionsShown());
    }

    [Fact]
    public void KeySkipsTheNextStagesTypingAndHidesTheOldOptions()
    {
        SceneManager.LoadScene("InGame");
        // The first key must show the stage-1 options, since a press on a hidden button is
        // refused. The wait runs ten frames before the second key.
        Run("key", "press CorrectAnswerCircleOne", "wait 0.2", "key");
        Assert.Equal(Joke, Text("JokeText"));
        Assert.Equal(new[] { "OptionsStage" + Stage }, OptionsShown());
    }

    [Fact]
    public void AnswersScorePlayAndColourTheirCircle()
    {
        SceneManager.LoadScene("InGame");
        // A correct answer adds 100, plays Cheers once and colours circle 1 green.
        Assert.Contains("played: Cheers x1", Run("key", "press CorrectAnswerCircleOne"));
        Assert.Equal(100, GameManager.Instance.score);
        Assert.Equal(Color.green, Find("Circle1").GetComponent<Image>().color);
        Run("wait 0.2", "key");
        int stage = Stage;
        // The next stage is the game's choice, so its button is named from the stage read back.
        Assert.Contains("played: Boos x1", Run("press IncorrectAnswerCircle" + numbers[stage - 1]));
        Assert.Equal(100, GameManager.Instance.score);
        Assert.Equal(Color.red, Find("Circle" + stage).GetComponent<Image>().color);
    }

    [Fact]
    public void SevenAnswersDrawEachStageOnceBeforeAnyRepeats()
    {
        SceneManager.LoadScene("InGame");
        // The opening stage and the next six are all seven; each later round goes on from the stage shown.
        int[] shown = new[] { Stage }.Concat(Enumerable.Range(0, 18).Select(_ =>
        {
            Run("key", "press CorrectAnswerCircle" + numbers[Stage - 1], "wait 0.2");
            return Stage;
        })).ToArray();
        // Nineteen stages in all. The windows from 0, 6 and 12 each hold seven distinct stages,
        // and eighteen correct answers at 100 give 1800.
        foreach (int round in new[] { 0, 6, 12 }) Assert.Equal(7, shown.Skip(round).Take(7).Distinct().Count());
        Assert.Equal(1800, GameManager.Instance.score);
    }

    [Fact]
    public void GameOverPausesAndPaysThenTryAgainOrBackToMenu()
    {
        SceneManager.LoadScene("Menu");
        // Game in the menu loads InGame. After GameOver, 50 frames leave stage 1, its full joke
        // and the $100 payment text unchanged.
        Run("press Game", "key", "press CorrectAnswerCircleOne", "press GameOver", "wait 1");
        Assert.Equal("InGame", Engine.scene);
        Assert.Equal(1, Stage);
        Assert.Equal(Joke, Text("JokeText"));
        Assert.Equal("Has recibido el pago de $100 por tu esfuerzo, ¡muchas gracias!", Text("ScoreText"));
        // TryAgain hides the screen and resets the score to 0. Five frames later the joke is again
        // only partly typed.
        Run("press TryAgain", "wait 0.1");
        Assert.False(Shows("GameOverScreen"));
        Assert.Equal(0, GameManager.Instance.score);
        string typed = Text("JokeText");
        Assert.True(typed.Length > 1 && typed != Joke);
        // Fifty frames after GameOver the typed text has not grown.
        Run("press GameOver", "wait 1");
        Assert.Equal(typed, Text("JokeText"));
        Run("press BackToMenu");
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void FirstMeetingTypesDialogueIAndSavesTheDisconnection()
    {
        SceneManager.LoadScene("InGame");
        Animator tobias = Find("Tobias").GetComponent<Animator>();
        // A tap before Talk leaves the dialogue empty.
        Run("tap");
        Assert.Equal("", Text("DialogueText"));
        // The press's frame plays Talk once and types the first letter.
        Assert.Contains("played: Talk x1", Run("press Talk"));
        Assert.Equal("H", Text("DialogueText"));
        Assert.True(Shows("DialoguePanel") && tobias.GetBool("isRelax"));
        // One tap completes the line being typed. The next starts the following line, showing E.
        Run("tap");
        Assert.Equal("Hola, soy Tobias.", Text("DialogueText"));
        Assert.False(tobias.GetBool("isRelax"));
        Run("tap");
        Assert.Equal("E", Text("DialogueText"));
        Run("tap", "tap", "tap", "tap");
        Assert.False(Shows("DialoguePanel"));
        Assert.True(Shows("DisconnectedSign"));
        // Load rereads the file, so these check what was saved rather than the values held in
        // memory.
        PlayerPrefs.Load();
        Assert.Equal(1, PlayerPrefs.GetInt("interactions", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("isDisconnected", 0));
    }

    [Fact]
    public void SavedMeetingPlaysDialogueIIOnTheNextRun()
    {
        // Saved before the scene loads, as a previous run would leave them, so Start reads
        // isDisconnected as 1.
        PlayerPrefs.SetInt("interactions", 1);
        PlayerPrefs.SetInt("isDisconnected", 1);
        PlayerPrefs.Save();
        PlayerPrefs.Load();
        SceneManager.LoadScene("InGame");
        Animator tobias = Find("Tobias").GetComponent<Animator>();
        Run("press Talk");
        Assert.True(Shows("DisconnectedSign"));
        // Lines during which Tobias shows both crazy bools instead of isRelax.
        int[] crazy = { 0, 8, 13, 14, 15, 16 };
        for (int line = 0; line < 18; line++)
        {
            Assert.Equal(crazy.Contains(line), tobias.GetBool("isCrazy") && tobias.GetBool("isCrazyTalk"));
            Assert.Equal(!crazy.Contains(line), tobias.GetBool("isRelax"));
            Color tint = Find("Tobias").GetComponent<Image>().color;
            Assert.Equal(line == 5 ? 0 : 255, tint.g);
            Assert.Equal(line == 17 ? 0 : 1, tint.a);
            // Two taps per line: one completes it, the next moves on.
            Run("tap", "tap");
        }
        // After the eighteen lines the sign is gone, isDisconnected is saved as 0 and interactions
        // as 2.
        Assert.False(Shows("DisconnectedSign"));
        PlayerPrefs.Load();
        Assert.Equal(0, PlayerPrefs.GetInt("isDisconnected", 1));
        Assert.Equal(2, PlayerPrefs.GetInt("interactions", 0));
    }
}
