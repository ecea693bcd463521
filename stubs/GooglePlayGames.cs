// Stand-in for Google Play Games' leaderboard and sign-in (a service not rebuilt here): it keeps
// the best score reported and prints what a player would see.
using System;
using UnityEngine;

public class GooglePlayGames : MonoBehaviour
{
    public int best;

    public void ScoreUp(int score)
    {
        if (score > best)
            best = score;
    }

    public void ShowLeader()
    {
        Console.WriteLine("Leaderboard: 1. You " + best);
    }

    public void LoginMe()
    {
        Console.WriteLine("Signed in to Google Play Games");
    }
}
