// The start: does the Unity host's part. Builds the scenes "Menu" and "InGame" as their scene files
// would, runs frames and takes the typed commands press METHOD, key, tap and wait SECONDS.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the Unity host's part for the engine in UnityEngine: scene builders fill Engine.objects,
/// and Command runs frames of fixed length and returns the listing of what shows.
/// </summary>
public static class Host
{
    /// <summary>
    /// Length of every frame the commands run, in seconds: 0.02, so wait 1 runs 50 frames.
    /// </summary>
    public const float Step = 1 / 50f;
    // The loaded scene's buttons, by the method each calls.
    static Dictionary<string, (GameObject button, MonoBehaviour script)> buttons = new Dictionary<string, (GameObject, MonoBehaviour)>();

    /// <summary>
    /// Must run before SceneManager.LoadScene, which looks up the scene's builder by name.
    /// </summary>
    public static void Register()
    {
        SceneManager.builders["Menu"] = Menu;
        SceneManager.builders["InGame"] = InGame;
    }

    public static string Command(string line)
    {
        // Splits into at most two words, the command and its argument, so "press Game" gives press
        // and Game. An empty line gives no words and falls to the help text.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length > 0 ? words[0] : "")
        {
            // A name that is no button of the loaded scene, or press with no name, drops to the
            // help text below.
            case "press" when words.Length == 2 && buttons.TryGetValue(words[1], out var pressed):
                // A button is hidden when it or any parent is inactive, as a close button is
                // inside a closed panel. Then the press is refused and no frame runs.
                if (!pressed.button.activeInHierarchy)
                {
                    return "The button " + words[1] + " is hidden and can't be pressed.";
                }
                // The button key is the method name, so the public parameterless method of that
                // name is called directly, as a click would.
                pressed.script.GetType().GetMethod(words[1]).Invoke(pressed.script, null);
                Engine.Frame(Step); // the frame that handles the click, as Unity's would
                break;
            case "key":
                Engine.Frame(Step, key: true);
                break;
            case "tap":
                Engine.Frame(Step, tap: true);
                break;
            // The invariant culture makes 0.5 parse with a dot whatever the system locale.
            case "wait" when words.Length == 2 && float.TryParse(words[1], CultureInfo.InvariantCulture, out float seconds):
                // Seconds become whole frames: 0.1 / 0.02 rounds to 5 and 3 gives 150. Zero or a
                // negative time runs none but still lists.
                for (int i = 0; i < Math.Round(seconds / Step); i++) Engine.Frame(Step);
                break;
            default:
                return "Commands: press METHOD (a button of the scene: " + string.Join(", ", buttons.Keys) + "), key, tap, wait SECONDS.";
        }
        // Listing also empties the played sounds, so each reply names only the sounds of its own
        // command.
        return Engine.Listing();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        // Under an inactive parent the made object is hidden through activeInHierarchy, whatever
        // its own active state.
        GameObject made = new GameObject(name) { parent = parent };
        made.SetActive(active);
        return made;
    }

    static void Button(string method, MonoBehaviour script, GameObject parent = null)
    {
        // Keyed by method, so a second button for the same method replaces the first. Its parent
        // decides when press may reach it.
        buttons[method] = (Make("Button " + method, parent), script);
    }

    // Sets a field as the inspector does, private [SerializeField] ones included.
    static void Set(object script, string field, object value)
    {
        // GetField gives null for a name the type lacks, so a misspelt field throws here while the
        // scene is built.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
    }

    static AudioSource Sound(GameObject holder, string clip)
    {
        AudioSource source = holder.AddComponent<AudioSource>();
        // The clip carries only its name, which AudioSource records when played and the listing
        // reports.
        source.clip = new AudioClip { name = clip };
        return source;
    }

    static void Menu()
    {
        // LoadScene calls this builder, so the previous scene's buttons are dropped first.
        buttons.Clear();
        MenuManager menu = Make("MenuManager").AddComponent<MenuManager>();
        menu.htpPanel = Make("HowToPlayPanel", active: false);
        menu.creditsPanel = Make("CreditsPanel", active: false);
        Button("Game", menu);
        Button("Quit", menu);
        Button("HTPWindowOpen", menu);
        Button("CreditsWindowOpen", menu);
        // The close buttons sit inside their panels, so they can be pressed only while that panel
        // shows.
        Button("HTPWindowClose", menu, menu.htpPanel);
        Button("CreditsWindowClose", menu, menu.creditsPanel);
    }

    static void InGame()
    {
        buttons.Clear();
        GameManager game = Make("GameManager").AddComponent<GameManager>();
        // Set before Start runs on the first frame, so the game opens on stage 1.
        game.activeStage = 1;
        game.Cheers = Sound(game.gameObject, "Cheers");
        game.Boos = Sound(game.gameObject, "Boos");
        game.gameoverScreen = Make("GameOverScreen", active: false);
        game.scoreTxt = Make("ScoreText", game.gameoverScreen).AddComponent<TextMeshProUGUI>();
        // TryAgain and BackToMenu live on the hidden game-over screen. GameOver has no parent and
        // can always be pressed.
        Button("TryAgain", game, game.gameoverScreen);
        Button("BackToMenu", game, game.gameoverScreen);
        Button("GameOver", game);

        game.jokeScript = Make("JokeScript").AddComponent<JokeScript>();
        Set(game.jokeScript, "dialogueText", Make("JokeText").AddComponent<TextMeshProUGUI>());
        game.jokeScript.dialogueLines = new[]
        {
            "¿Qué hace una abeja en el gimnasio? ¡Zumba!",
            "¿Cómo se despiden los químicos? Ácido un placer.",
            "¿Qué le dice un techo a otro? Techo de menos.",
            "¿Por qué está triste el libro de mates? Tiene muchos problemas.",
            "¿Qué hace un pez? ¡Nada!",
            "¿Cuál es el café más peligroso? El ex-preso.",
            "¿Qué le dice una iguana a su gemela? Somos iguanitas.",
        };
        game.jokeScript.stageOptions = new GameObject[7];
        string[] numbers = { "One", "Two", "Three", "Four", "Five", "Six", "Seven" };
        for (int i = 0; i < 7; i++)
        {
            // Stage n's options object sits at index n - 1 and starts hidden. Its two answer
            // buttons are its children, named with the word for n, so stage 1 has
            // CorrectAnswerCircleOne.
            GameObject options = game.jokeScript.stageOptions[i] = Make("OptionsStage" + (i + 1), active: false);
            Button("CorrectAnswerCircle" + numbers[i], game, options);
            Button("IncorrectAnswerCircle" + numbers[i], game, options);
            CircleScript circle = Make("Circle" + (i + 1)).AddComponent<CircleScript>();
            // Circle n gets Stage value n - 1, which CircleScript turns back into n to pick the
            // events correctAnswerCn and incorrectAnswerCn.
            circle.circle = (Stage)i;
            circle.circleImg = circle.gameObject.AddComponent<Image>();
        }

        InterfaceManager ui = Make("InterfaceManager").AddComponent<InterfaceManager>();
        ui.dialoguePanel = Make("DialoguePanel", active: false);
        ui.disconnectedSign = Make("DisconnectedSign", active: false);
        Button("Talk", ui);
        DialogueScript dialogue = Make("DialogueScript").AddComponent<DialogueScript>();
        dialogue.interfaceManager = ui;
        // DialogueText and the Tobias image are children of the dialogue panel, so they show only
        // after Talk opens it.
        Set(dialogue, "dialogueText", Make("DialogueText", ui.dialoguePanel).AddComponent<TextMeshProUGUI>());
        dialogue.tobiasImg = Make("Tobias", ui.dialoguePanel).AddComponent<Image>();
        // The animator shares Tobias's object, and the listing prints there the bools it has set
        // true.
        dialogue.anim = dialogue.tobiasImg.gameObject.AddComponent<Animator>();
        dialogue.talkSound = Sound(dialogue.gameObject, "Talk");
        Set(dialogue, "dialogueLinesI", new[] { "Hola, soy Tobias.", "Esta noche actúas tú.", "Se cortó la señal..." });
        Set(dialogue, "dialogueLinesII", new[]
        {
            "¡Volviste!", "Te estaba esperando.", "La señal va y viene.", "El público tiene hambre.", "De risas, claro.",
            "Me estoy calentando.", "Perdona.", "Sigamos.", "¡JA JA JA!", "Cuéntame un chiste.", "Uno bueno.",
            "No, ese no.", "Otro.", "¡MÁS!", "¡MÁS RISAS!", "¡NO PARES!", "¡NUNCA!", "...",
        });
    }
}
