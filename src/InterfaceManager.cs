using UnityEngine;

/// <summary>
/// Opens the talk with Tobias, counts the meetings and shows the disconnected sign while
/// isDisconnected is true; both are saved between sessions.
/// </summary>
public class InterfaceManager : MonoBehaviour
{
    private static InterfaceManager instance;
    public static bool isDisconnected;
    /// <summary>
    /// Read by DialogueScript each frame, which sets it false when a dialogue ends.
    /// </summary>
    public bool isTalking;
    public GameObject dialoguePanel;
    public GameObject disconnectedSign;

    public static InterfaceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<InterfaceManager>();
            }
            return instance;
        }
    }

    void Start()
    {
        isDisconnected = PlayerPrefs.GetInt("isDisconnected", 0) == 1;
        disconnectedSign.SetActive(isDisconnected);
    }

    //Talk button
    public void Talk()
    {
        isTalking = true;
        dialoguePanel.SetActive(true);
    }

    public void FirstMeetingEnd()
    {
        MeetingEnd();
    }

    public void SecondMeetingEnd()
    {
        MeetingEnd();
    }

    void MeetingEnd()
    {
        // DialogueScript saves right after this, so the count carries over to the next session.
        DialogueScript.interactions++;
        PlayerPrefs.SetInt("interactions", DialogueScript.interactions);
        dialoguePanel.SetActive(false);
        disconnectedSign.SetActive(isDisconnected);
    }
}
