/*
 * Runs one of two typed-out conversations while InterfaceManager reports talking: the first when
 * the stored interaction count is zero, the second once it is one or more. Update starts a
 * conversation through its Start method, which resets the line index and launches a coroutine that
 * appends one character per typingTime while playing a sound and setting animator flags. A touch
 * while a line is still typing shows the whole line at once, and a touch on a finished line
 * advances. After the last line the conversation ends, sets and saves the isDisconnected flag, and
 * notifies InterfaceManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The circle of each stage, c1 for stage 1; CircleScript listens to its answers.
/// </summary>
public enum Stage
{ c1, c2, c3, c4, c5, c6, c7 }

public class DialogueScript : MonoBehaviour
{
    public InterfaceManager interfaceManager;

    public float timerTest;

    [SerializeField] TMP_Text dialogueText;

    [SerializeField, TextArea(4, 6)] private string[] dialogueLinesI;
    [SerializeField, TextArea(4, 6)] private string[] dialogueLinesII;

    float typingTime = 0.05f;

    bool didDialogueStart;
    int lineIndexI;
    int lineIndexII;
    /// <summary>
    /// Loaded from PlayerPrefs in Start and only read here, to pick the conversation: 0 runs the
    /// first, 1 or more the second.
    /// </summary>
    public static int interactions;
    public Animator anim;

    public Image tobiasImg;

    public AudioSource talkSound;

    private void Start()
    {
        interactions = PlayerPrefs.GetInt("interactions", 0);
    }

    void Update()
    {
        if (interfaceManager.isTalking && interactions == 0)
        {
            if (!didDialogueStart)
            {
                StartDialogueI();
            }
            else if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    // The text equals the full line only once ShowLineI has appended every
                    // character, so this test tells a finished line from one still typing.
                    if (dialogueText.text == dialogueLinesI[lineIndexI])
                    {
                        NextDialogueLineI();
                    }
                    else
                    {
                        // Stopping the coroutine before writing the full line keeps it from
                        // appending further characters after it.
                        StopAllCoroutines();
                        dialogueText.text = dialogueLinesI[lineIndexI];
                        anim.SetBool("isRelax", false);
                    }
                }
            }
        }

        if (interfaceManager.isTalking && interactions >= 1)
        {
            if (!didDialogueStart)
            {
                StartDialogueII();
            }
            else if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    if (dialogueText.text == dialogueLinesII[lineIndexII])
                    {
                        NextDialogueLineII();
                    }
                    else
                    {
                        // Same skip as in the first conversation, and it also clears isCrazyTalk,
                        // which ShowLineII sets on some lines.
                        StopAllCoroutines();
                        dialogueText.text = dialogueLinesII[lineIndexII];
                        anim.SetBool("isRelax", false);
                        anim.SetBool("isCrazyTalk", false);
                    }
                }
            }
        }
    }

    //First Dialogue
    void StartDialogueI()
    {
        didDialogueStart = true;
        lineIndexI = 0;
        StartCoroutine(ShowLineI());
    }

    void NextDialogueLineI()
    {
        lineIndexI++;
        if (lineIndexI < dialogueLinesI.Length)
        {
            StartCoroutine(ShowLineI());
        }
        else
        {
            didDialogueStart = false;
            InterfaceManager.isDisconnected = true;
            InterfaceManager.Instance.FirstMeetingEnd();
            interfaceManager.isTalking = false;
            // PlayerPrefs holds ints, so the bool is stored as 1 or 0, and Save writes it out at
            // once instead of waiting for quit.
            PlayerPrefs.SetInt("isDisconnected", InterfaceManager.isDisconnected ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    IEnumerator ShowLineI()
    {
        dialogueText.text = string.Empty;

        string dialogue = dialogueLinesI[lineIndexI];

        foreach (char ch in dialogue)
        {
            dialogueText.text += ch;
            anim.SetBool("isRelax", true);
            // Plays the clip once per character at the world origin, so a 40-character line plays
            // it 40 times, 0.05 s apart.
            AudioSource.PlayClipAtPoint(talkSound.clip, Vector3.zero);
            yield return new WaitForSeconds(typingTime);
        }

        anim.SetBool("isRelax", false);
    }


    //Second dialogue
    void StartDialogueII()
    {
        didDialogueStart = true;
        lineIndexII = 0;
        StartCoroutine(ShowLineII());
    }

    void NextDialogueLineII()
    {
        lineIndexII++;
        if (lineIndexII < dialogueLinesII.Length)
        {
            StartCoroutine(ShowLineII());
        }
        else
        {
            didDialogueStart = false;
            InterfaceManager.isDisconnected = false;
            InterfaceManager.Instance.SecondMeetingEnd();
            interfaceManager.isTalking = false;
            PlayerPrefs.SetInt("isDisconnected", InterfaceManager.isDisconnected ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    IEnumerator ShowLineII()
    {
        dialogueText.text = string.Empty;

        string dialogue = dialogueLinesII[lineIndexII];

        foreach (char ch in dialogue)
        {
            if (lineIndexII == 0 || lineIndexII == 8 || lineIndexII == 13 || lineIndexII == 14 || lineIndexII == 15 || lineIndexII == 16)
            {
                anim.SetBool("isCrazy", true);
                anim.SetBool("isCrazyTalk", true);
            }
            else
            {
                anim.SetBool("isCrazy", false);
                anim.SetBool("isRelax", true);
            }

            Color imgColor = tobiasImg.color;
            if (lineIndexII == 5)
            {
                imgColor.r = 255;
                imgColor.g = 0;
                imgColor.b = 0;
            }
            else
            {
                imgColor.r = 255;
                imgColor.g = 255;
                imgColor.b = 255;
            }

            if (lineIndexII == 17)
            {
                imgColor.a = 0;
            }
            else
            {
                imgColor.a = 1;
            }
            tobiasImg.color = imgColor;

            dialogueText.text += ch;
            AudioSource.PlayClipAtPoint(talkSound.clip, Vector3.zero);
            yield return new WaitForSeconds(typingTime);
        }

        // Both talk flags are cleared once the line is typed; isCrazy keeps whatever the last
        // character set.
        anim.SetBool("isRelax", false);
        anim.SetBool("isCrazyTalk", false);
    }
}
