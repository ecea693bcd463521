using System;
using UnityEngine;

[Serializable]
public class StartByTap : MonoBehaviour
{
    public Transform target;
    public Vector3 showPos; // Where the Text appears to attract the user to start
    public Vector3 hidePos; // Where the Text is sent to offscreen after the user starts the game
    public Vector3 targetPos; // The actual position variable
    public bool keepLooping; // Whether to keep oscillating
    public float loopSpeed; // How fast should u oscillate -> faster -> higher looping speed
    public float moveSpeed; // How fast u send the text offscreen
    public GameObject scoreMan;
    float amp; // How much total oscillation on x-axis
    Vector3 pos;
    public AudioClip startAudioClip;

    // Use this for initialization
    public void  Start ()
    {
        keepLooping = true;
        pos = showPos;
        // amp is the x scale at start; the text's x scale then swings between +amp and -amp,
        // flipping it.
        amp = target.localScale.x;
    }

    // Update is called once per frame
    public void  Update ()
    {
        if(keepLooping)
        {
            // Cos of game time, so the phase runs on from whenever looping resumes.
            target.localScale = new Vector3(amp*Mathf.Cos(loopSpeed*Time.time), target.localScale.y, target.localScale.z); 
        }

        if(transform.position != pos)
            transform.position = Vector3.Slerp(transform.position, pos, Time.deltaTime*moveSpeed);
    }

    public void  OnMouseDown()
    {
        keepLooping = false;
    }

    /// <summary>
    /// Release, not press, starts the round: it hides the prompt, turns spawning on and clears
    /// current score and speed.
    /// </summary>
    public void  OnMouseUp()
    {
        pos = hidePos;
        GameObject.Find("BoxManager").SendMessage("Switch", true);
        scoreMan.SendMessage("Reset");
    }

    /// <summary>
    /// Called by Restart to bring the prompt back and restart its wobble.
    /// </summary>
    public void  ReturnBack()
    {
        pos = showPos;
        keepLooping = true;
    }
}
