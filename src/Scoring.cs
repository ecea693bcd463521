/*
 * Keeps the current and best score and speed, stores the bests in PlayerPrefs under HighScore and
 * HighSpeed, and writes them to TextMesh labels. Start caches the labels and loads the bests, so
 * IncrementScore, DisplaySpeed and Reset rely on it having run first. Scores arrive through
 * SendMessage: IncrementScore on each correct tap and DisplaySpeed with the final speed. Reset
 * clears the current values for a new run.
 */
using System;
using UnityEngine;

[Serializable]
public class Scoring : MonoBehaviour
{
    public float currentSpeed;

    public int currentScore;
    public int highScore;

    public float highSpeed;

    // Title 
    public GameObject scoreTitle;
    TextMesh scoreTitleText;

    // Score
    public GameObject scoreNum;
    TextMesh scoreNumText;

    // Title 
    public GameObject speedTitle;
    TextMesh speedTitleText;
    
    // Speed
    public GameObject speedNum;
    TextMesh speedNumText;

    public GameObject highSpeedNum;
    TextMesh highSpeedNumText;
    
    public GameObject highScoreNum;
    TextMesh highScoreNumText;

    // Use this for initialization
    public void  Start ()
    {
        scoreTitleText = scoreTitle.GetComponent("TextMesh") as TextMesh;
        scoreNumText = scoreNum.GetComponent("TextMesh") as TextMesh;
        
        speedTitleText = speedTitle.GetComponent("TextMesh") as TextMesh;
        speedNumText = speedNum.GetComponent("TextMesh") as TextMesh;
        
        highSpeedNumText = highSpeedNum.GetComponent("TextMesh") as TextMesh;
        highScoreNumText = highScoreNum.GetComponent("TextMesh") as TextMesh;

        highScore = PlayerPrefs.GetInt("HighScore");
        highSpeed = PlayerPrefs.GetFloat("HighSpeed");
    }

    // Update is called once per frame
    public void  Update ()
    {
        // Pressing d wipes the saved bests. The best labels keep their old text until the next
        // score or speed update.
        if(Input.GetKeyDown("d"))
            ResetScores();

        if(Input.GetKeyDown("escape"))
            Application.Quit();
    }

    public void  IncrementScore()
    {
        currentScore++; 

        // Once a run passes the best, highScore follows it, so every later point in that run also
        // counts as a new best: with a best of 10, scores of 11 and 12 both show the message.
        if(currentScore > highScore)
        {
            highScore = currentScore;
            PlayerPrefs.SetInt("HighScore", highScore);
            scoreTitleText.text = "New Personal Best!";
        }
        else
            scoreTitleText.text = "Score";

        highScoreNumText.text = highScore.ToString();
        scoreNumText.text = currentScore.ToString();
    }

    public void  DisplaySpeed(float f)
    {
        currentSpeed = f;

        if(currentSpeed > highSpeed)
        {
            highSpeed = currentSpeed;
            PlayerPrefs.SetFloat("HighSpeed", highSpeed);
            speedTitleText.text = "New High Speed!";
        }
        else
            speedTitleText.text = "Speed";

        highSpeedNumText.text = highSpeed.ToString();
        speedNumText.text = currentSpeed.ToString();
    }

    public void  Reset()
    {
        currentSpeed = 0;
        currentScore = 0;
        speedTitleText.text = "Speed";
        scoreTitleText.text = "Score";
    }

    public void  ResetScores()
    {
        // DeleteAll removes every PlayerPrefs key, not just the two used here.
        PlayerPrefs.DeleteAll();
        highScore = 0;
        highSpeed = 0;
    }
}
