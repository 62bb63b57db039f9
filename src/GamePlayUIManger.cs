/*
 * Plays out the boss victory. StartCoroutineforVictoryPanel waits 7 real seconds, turns off the
 * Player-tagged ship's sound and drag script, and tweens the ship to y 12 over 2 seconds. When the
 * tween completes, ShowVictoryPanel adds the boss reward, deactivates the Canvas-tagged object,
 * spawns the victory panel and freezes time 2 real seconds later. Separate methods show and hide
 * the two life icons.
 */
using UnityEngine;
using DG.Tweening;

public class GamePlayUIManger : MonoBehaviour
{
    public GameObject victoryPanel;
    public GameObject starsObject;

    private GameObject player;
    private Transform playerTransform;

    public GameObject firstLifeIcon;
    public GameObject secondLifeIcon;
    

    public void StartCoroutineforVictoryPanel()
    {
        StartCoroutine(MoveOutOfScreen());
    }
    
    public void ShowVictoryPanel()
    {
        // The freeze is delayed 2 real seconds, so the steps below run at once while time still
        // flows.
        StartCoroutine(SetTimeScale());
        OnBossDeath();
            
        Instantiate(victoryPanel, Vector3.zero, Quaternion.identity);
        Singleton<BackButton>.instance.isPauseEnabled = true;
        PlayerPrefs.SetInt("rate counter", PlayerPrefs.GetInt("rate counter") + 1);
        // Clearing pausego stops enemy movement at normal speed and makes the ship's Update hold
        // its shield on.
        restart.pausego = false;

    }

    private void OnBossDeath()
    {
        playerenter.enemy += 1.0f;
        playerenter.score += 200;
        GameObject.FindWithTag("Canvas").SetActive(false);
    }

    private System.Collections.IEnumerator MoveOutOfScreen()
    {
        // A real-time wait, so slow motion does not lengthen the pause after the boss dies.
        yield return new WaitForSecondsRealtime(7);
        // Needs the ship tagged Player. The tween also sets its z to 0.
        player = GameObject.FindWithTag("Player");
        playerTransform = player.transform;
        Vector3 destinationCoordinates = new Vector3(playerTransform.position.x, 12);
        playerTransform.DOMove(destinationCoordinates, 2).OnComplete(ShowVictoryPanel);
        // Muted so the repeating shot sound stops during the fly-out. The ship's Update is
        // stopped too, as it would unmute the source on the next frame.
        player.GetComponent<AudioSource>().mute = true;
        player.GetComponent<dragobject>().enabled = false;
        

    }

    private System.Collections.IEnumerator SetTimeScale()
    {
        yield return new WaitForSecondsRealtime(2);
        Time.timeScale = 0f;
    }

    public void HidePlayerFirstLifeIcon()
    {
        firstLifeIcon.SetActive(false);
    }
    public void ShowPlayerFirstLifeIcon()
    {
        firstLifeIcon.SetActive(true);
    }

    public void HidePlayerSecondLifeIcon()
    {
        secondLifeIcon.SetActive(false);
    }
    public void ShowPlayerSecondLifeIcon()
    {
        secondLifeIcon.SetActive(true);
    }
}
