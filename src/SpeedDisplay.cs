/*
 * Shows the tapping speed beside a tracked transform. SpeedMark sets trigger, the next Update
 * records Time.time, and speed becomes scale divided by the gap since the last mark: scale 10 with
 * taps 0.5 s apart gives 20. SendSpeed passes the latest value to the score manager.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeedDisplay : MonoBehaviour
{
    public bool trigger;
    public float currentTime;
    public float previousTime;
    public float speed;
    public TextMesh mesh;
    public float scale;
    public float offset;
    public Transform @ref;
    public GameObject scoreMan;

    // Use this for initialization
    public void  Start ()
    {
        mesh = gameObject.GetComponent("TextMesh") as TextMesh;
    }

    // Update is called once per frame
    public void  Update ()
    {
        transform.position = new Vector3(transform.position.x, @ref.position.y + offset, transform.position.z);
        if(trigger)
            TimeCalculation();

        mesh.text = speed.ToString();
    }

    public void  SpeedMark()
    {
        trigger = true;
    }

    public void  TimeCalculation()
    {
        previousTime = currentTime;
        currentTime = Time.time;

        speed = scale/(currentTime - previousTime);
        trigger = false;
    }

    public void  SendSpeed()
    {
        scoreMan.SendMessage("DisplaySpeed", speed);
    }
}
