// Stand-in for the analytics service: it sends nothing and logs each event it is given.
using UnityEngine;

public static class AnalyticsManager
{
    public static void LevelComplete()
    {
        Debug.Log("Analytics: LevelComplete");
    }
}
