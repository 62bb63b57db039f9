/*
 * Two real seconds after Start, activates child[1] and child[0], stores 1 under adcount in
 * PlayerPrefs and calls AnalyticsManager.LevelComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class enable : MonoBehaviour
{
    newmove Newmove;
    public GameObject[] child;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("enableobject");
    }
    System.Collections.IEnumerator enableobject()
    {
        yield return new WaitForSecondsRealtime(2f);
        child[1].gameObject.SetActive(true);
        child[0].gameObject.SetActive(true);
        PlayerPrefs.SetInt("adcount",1);
        AnalyticsManager.LevelComplete();
    }
}
