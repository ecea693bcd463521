/*
 * Spawns falling rows of boxes and raises their speed as play goes on. While on is true, each
 * Update counts objects tagged Boxes; if fewer than number exist, MakingBoxes spawns one row that
 * frame, tags one of its first four children Big and gives the row the current fallSpeed. After
 * every difficultyTimer+1 rows, IncreaseDifficulty raises fallSpeed and applies it to all live
 * rows. Restart destroys the rows and sets the speed, camera, message, score and speed meter back
 * to their starting values.
 */
using System;
using UnityEngine;

[Serializable]
public class BoxesInstantiate : MonoBehaviour
{
    public GameObject boxes;
    public bool on;
    public Vector3 loadPos;

    // Difficulty Related
    public float fallSpeed;
    public float difficultyTimer;
    int previous_r;
    public GameObject[] boxLines;
    public int number;
    public float gap;
    public int i;
    public bool once;
    public int counter;
    public float fallSpeedScale;
    public GameObject scoreManager;
    public GameObject speedMeter;
    public GameObject message;

    // Power-Up Related
    public Sprite kiss;
    public Sprite rakhi;

    /// <summary>
    /// Captured in Start so that Restart can undo every IncreaseDifficulty step.
    /// </summary>
    float ogFallSpeed;

    // Use this for initialization
    public void  Start () 
    {
        ogFallSpeed = fallSpeed;
    }

    // Update is called once per frame
    public void  Update ()
    {
        boxLines = GameObject.FindGameObjectsWithTag("Boxes");

        if(boxLines.Length < number)
            MakingBoxes();
    }

    public void  StartMaking()
    {
        on = true;
        GameObject.Find("Main Camera").SendMessage("MoveCam", 0);
    }

    public void  MakingBoxes()
    {
        if(on)
        {        
            // The row's height is loadPos plus i*gap. With number 5 and gap 2, the first rows sit
            // at offsets 0, 2, 4, 6 and 8; after that once is set and every later row spawns at
            // offset 0.
            GameObject box = Instantiate(boxes, loadPos + new Vector3(0, i*gap), Quaternion.identity) as GameObject;
            BoxesTravel bt = box.GetComponent("BoxesTravel") as BoxesTravel;

            int r = UnityEngine.Random.Range(0, 4);

            // Keeps the same index from repeating: previous 2 with r 2 gives 1, and previous 0
            // with r 0 gives 1. Because previous_r starts at 0, the first row never picks child 0.
            if(r == previous_r && r > 0)
                r--;
            else if(r == previous_r && r == 0)
                r++;

            previous_r = r;

            Transform bigOne = box.transform.GetChild(r);
            bigOne.gameObject.tag = "Big";

            if(kiss)
            {
                SpriteRenderer spriteRenderer = bigOne.GetComponent("SpriteRenderer") as SpriteRenderer;
                spriteRenderer.sprite = kiss;
            }

            bt.speed = fallSpeed;
            
            i++;

            if(i >= number)
                once = true;

            if(once)
                i = 0;
            
            counter++;
            
            // The test is strictly greater than, so with difficultyTimer 10 the speed rises on
            // every 11th row.
            if(counter > difficultyTimer) 
            {
                counter = 0;
                IncreaseDifficulty();
            }
        }
    }

    public void  Switch(bool b)
    {
        on = b;
    }

    public void  IncreaseDifficulty()
    {
        fallSpeed += fallSpeedScale;

        // Effect on existing boxes
        GameObject[] rows = GameObject.FindGameObjectsWithTag("Boxes");

        foreach (GameObject row in rows)
        {
            BoxesTravel component = row.GetComponent("BoxesTravel") as BoxesTravel;
            component.speed = fallSpeed;
        }
    }

    public void  Restart()
    {
        GameObject[] DestroyBoxes = GameObject.FindGameObjectsWithTag("Boxes");

        foreach (GameObject box in DestroyBoxes)
            Destroy(box);

        once = false;

        GameObject.Find("Main Camera").SendMessage("StopSelecting", false);

        fallSpeed = ogFallSpeed;

        message.SendMessage("ReturnBack");
        GameObject.Find("Main Camera").SendMessage("MoveCam", 0);
        GameObject.Find("Main Camera").SendMessage("GameOver", false);

        Scoring score = scoreManager.GetComponent("Scoring") as Scoring;
        score.currentScore = 0;
        score.currentSpeed = 0;

        SpeedDisplay speed = speedMeter.GetComponent("SpeedDisplay") as SpeedDisplay;
        speed.previousTime = 0;
        speed.currentTime = 0;
        speed.speed = 0;
    }

}
