/*
 * Turns mouse presses into hits on box rows and keeps a tap count for the run. While stopSelecting
 * is false, each frame it casts a ray up to 100 units from the main camera through the pointer. On
 * a button press over a child of a Boxes row, a Small child ends the run and a Big child scores.
 * Stop halts every row, turns spawning off and blocks further taps; StopSelecting and ScoreReset
 * also set the run count back to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class SelectBox : MonoBehaviour
{
    public Color rightColor;
    public Color wrongColor;
    public GameObject speedMeter;
    public bool stopSelecting;
    public GameObject plusOne;
    /// <summary>
    /// Tap count for the current run, shown on each popup. It is separate from the Scoring total
    /// and is cleared whenever selection is switched.
    /// </summary>
    int score;
    public GameObject scoreMan;
    public AudioClip rightAudio1;
    public AudioClip rightAudio2;
    public AudioClip rightAudio3;
    public AudioClip rightAudio4;

    // Use this for initialization
    public void  Start ()
    {
        // Requests a 480 by 854 full-screen resolution once at start.
        Screen.SetResolution(480,854,true);    
    }

    // Update is called once per frame
    public void  Update ()
    {
        if(!stopSelecting)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if(Physics.Raycast(ray, out hit, 100.0f))
                if(Input.GetMouseButtonDown(0))
                {
                    GameObject target = null;

                    if(hit.collider.gameObject.transform.parent.gameObject.tag == "Boxes")
                    {
                        target = hit.collider.gameObject.transform.parent.gameObject;
                        BoxesTravel bt = target.GetComponent("BoxesTravel") as BoxesTravel;

                        if(hit.collider.gameObject.tag == "Small") // Game Ends
                        {
                            hit.collider.gameObject.renderer.material.color = wrongColor;
                            target.SendMessage("Mark");

                            GameObject.Find("Main Camera").SendMessage("MoveCam", target.transform.position.y);

                            Stop();

                            AudioSource.PlayClipAtPoint(rightAudio2, transform.position);
                        }
                        else if(hit.collider.gameObject.tag == "Big" && hit.collider.gameObject.renderer.material.color != rightColor)
                        {
                            hit.collider.gameObject.renderer.material.color = rightColor;

                            // A tap scores only on an unmarked row. The row is marked afterwards,
                            // so it cannot score twice, and BoxesTravel will not count it as a
                            // miss when it leaves the screen.
                            if(!bt.marked)
                            {
                                speedMeter.SendMessage("SpeedMark");

                                score++;
                                scoreMan.SendMessage("IncrementScore");

                                GameObject animate = Instantiate(plusOne, hit.collider.gameObject.transform.position, Quaternion.identity) as GameObject;
                                TextMesh textmesh = animate.GetComponent("TextMesh") as TextMesh;
                                textmesh.text = score.ToString();

                                // A hit on any of the first four children plays rightAudio1; a hit
                                // on a later child plays nothing.
                                if(hit.collider.gameObject.transform.parent.GetChild(0) == hit.collider.gameObject.transform)
                                    AudioSource.PlayClipAtPoint(rightAudio1, transform.position);

                                else if(hit.collider.gameObject.transform.parent.GetChild(1) == hit.collider.gameObject.transform)
                                   AudioSource.PlayClipAtPoint(rightAudio1, transform.position);

                                else if(hit.collider.gameObject.transform.parent.GetChild(2) == hit.collider.gameObject.transform)
                                    AudioSource.PlayClipAtPoint(rightAudio1, transform.position);

                                else if(hit.collider.gameObject.transform.parent.GetChild(3) == hit.collider.gameObject.transform)
                                    AudioSource.PlayClipAtPoint(rightAudio1, transform.position);
                            }

                            target.SendMessage("Mark");
                        }
                    }
                }
        }
    }

    public void  Stop()
    {
        GameObject[] rows = GameObject.FindGameObjectsWithTag("Boxes");

        foreach (GameObject row in rows)
        {
            BoxesTravel component = row.GetComponent("BoxesTravel") as BoxesTravel;
            component.speed = 0;
        }

        GameObject.Find("BoxManager").SendMessage("Switch", false);

        // Goes through StopSelecting, so the run count is reset as well.
        StopSelecting(true);
    }

    public void  StopSelecting(bool b)
    {
        stopSelecting = b;
        score = 0;
    }

    public void  ScoreReset()
    {
        score = 0;
    }
}
