/*
 * Types the current stage's prompt one character every 0.04 s and shows that stage's answer
 * options once the text is complete or any key is pressed, hiding the options of every other
 * stage. The stage is read from GameManager.activeStage each frame, and ChangeStage switches it
 * and lets Update start typing for the new stage.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class JokeScript : MonoBehaviour
{
    [Header("Dialogue System")]
    [SerializeField] TMP_Text dialogueText;
    [SerializeField] public string[] dialogueLines = new string[7];
    float typingTime = 0.04f;
    private int[] lineIndices = new int[7];
    bool didDialogueStart = false;

    [Header("Answer System")]
    public GameObject[] stageOptions;

    private void Update()
    {
        int index = GameManager.Instance.activeStage - 1;

        if (!didDialogueStart)
        {
            StartDialogue(index);
        }

        // Checked every frame, so the options appear as soon as the coroutine types the last
        // character.
        if (dialogueText.text == dialogueLines[index])
        {
            stageOptions[index].SetActive(true);
        }
        else if (Input.anyKeyDown)
        {
            StopAllCoroutines();
            dialogueText.text = dialogueLines[index];
            stageOptions[index].SetActive(true);
        }

        // Deactivate options from other stages
        for (int i = 0; i < stageOptions.Length; i++)
        {
            if (i != index)
            {
                stageOptions[i].SetActive(false);
            }
        }
    }

    void StartDialogue(int stageIndex)
    {
        didDialogueStart = true;
        // Written here but never read.
        lineIndices[stageIndex] = 0;
        StartCoroutine(ShowLine(stageIndex));
    }

    IEnumerator ShowLine(int stageIndex)
    {
        // Cleared first so a newly started line does not append to the previous text.
        dialogueText.text = string.Empty;

        string dialogue = dialogueLines[stageIndex];
        foreach (char ch in dialogue)
        {
            dialogueText.text += ch;
            yield return new WaitForSeconds(typingTime);
        }
    }

    public void ChangeStage(int stageIndex)
    {
        int stageNumber = stageIndex + 1; // Add 1 to align with the stage numbers in GameManager
        // Passing the stage already shown leaves the typing alone; otherwise clearing
        // didDialogueStart makes the next Update call StartDialogue for the new index.
        if (GameManager.Instance.activeStage != stageNumber)
        {
            GameManager.Instance.activeStage = stageNumber;
            didDialogueStart = false; // Set didDialogueStart to false to restart the new stage's dialogue
        }
    }
}
