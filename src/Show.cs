/*
 * Moves the camera between the play height, a miss point and a game-over view. MoveCam sets
 * targetHeight, and each frame the camera Slerps toward x 0 at that height. A targetHeight of 0,
 * used at start and restart, is the play view and never triggers game over.
 */
using System;
using UnityEngine;

[Serializable]
public class Show : MonoBehaviour
{
    public float targetHeight;
    public float speed;
    public Transform gameOverTarget;
    public bool gameOver;
    public GameObject speedMeter;

    // Use this for initialization
    public void  Start ()
    {
    
    }

    // Update is called once per frame
    public void  Update ()
    {
        if(transform.position.y != targetHeight && !gameOver)
            transform.position = Vector3.Slerp(transform.position, 
                                               new Vector3(transform.position.x, targetHeight, transform.position.z), 
                                               speed*Time.deltaTime);

        if(targetHeight != 0)
        {
            // Arrival is judged on rounded values: a miss at -5.6 rounds to -6, so game over
            // starts once the camera's y also rounds to -6. The camera then asks the speed meter
            // to report and follows gameOverTarget.
            if(Mathf.RoundToInt(transform.position.y) == Mathf.RoundToInt(targetHeight) && !gameOver)
            {
                gameOver = true;
                speedMeter.SendMessage("SendSpeed");
            }
        }

        if(gameOver)
            transform.position = Vector3.Slerp(transform.position, 
                                               new Vector3(gameOverTarget.position.x, gameOverTarget.position.y, transform.position.z), 
                                               speed*Time.deltaTime);
        else
            transform.position = Vector3.Slerp(transform.position, 
                                               new Vector3(0, targetHeight, transform.position.z), 
                                               speed*Time.deltaTime);
    }

    public void  MoveCam(float f)
    {
        targetHeight = f;
    }

    public void  GameOver(bool b)
    {
        gameOver = b;
    }
}
