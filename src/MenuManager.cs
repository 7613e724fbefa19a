/*
 * Menu buttons: loading the InGame scene, quitting the application, and opening or closing the
 * how-to-play and credits panels, where opening one panel closes the other so only one shows at a
 * time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public GameObject htpPanel, creditsPanel;

    public void Game()
    {
        SceneManager.LoadScene("InGame");
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void HTPWindowOpen()
    {
        htpPanel.SetActive(true);
        creditsPanel.SetActive(false);
    }

    public void HTPWindowClose()
    {
        htpPanel.SetActive(false);
    }

    public void CreditsWindowOpen()
    {
        creditsPanel.SetActive(true);
        htpPanel.SetActive(false);
    }

    public void CreditsWindowClose()
    {
        creditsPanel.SetActive(false);
    }

}
