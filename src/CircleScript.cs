using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns its circle green when its stage is answered correctly and red when it is not.
/// </summary>
public class CircleScript : MonoBehaviour
{
    public Stage circle;
    public Image circleImg;

    // The events are static and outlive the scene, so the circle leaves them when disabled.
    private void OnEnable()
    {
        Listen(true);
    }

    private void OnDisable()
    {
        Listen(false);
    }

    // Stage c1 answers through correctAnswerC1 and incorrectAnswerC1, and so on.
    void Listen(bool on)
    {
        int number = (int)circle + 1;
        Listen("correctAnswerC" + number, Correct, on);
        Listen("incorrectAnswerC" + number, Incorrect, on);
    }

    void Listen(string eventName, GameManager.CircleNotify listener, bool on)
    {
        System.Reflection.EventInfo answerEvent = typeof(GameManager).GetEvent(eventName);
        if (on)
        {
            answerEvent.AddEventHandler(null, listener);
        }
        else
        {
            answerEvent.RemoveEventHandler(null, listener);
        }
    }

    void Correct()
    {
        circleImg.color = Color.green;
    }

    void Incorrect()
    {
        circleImg.color = Color.red;
    }
}
