/*
 * Moves one row of boxes down and ends the run when the row falls past the bottom unmarked. Each
 * frame the row drops speed*0.1 units, not scaled by frame time. The first time y goes below -5.5
 * without marked set, the row colours its children missColor, zeros every row's speed, plays the
 * wrong clip, turns spawning off, blocks selection and moves the camera to its own height.
 */
using System;
using UnityEngine;

[Serializable]
public class BoxesTravel : MonoBehaviour
{
    public float speed;
    /// <summary>
    /// Set by Mark, either here or from SelectBox on a tapped row. A marked row never triggers the
    /// miss, and the flag also keeps the miss from firing twice.
    /// </summary>
    public bool marked;
    public Color missColor;
    public AudioClip wrong;
    
    // Use this for initialization
    public void  Start ()
    {
    
    }

    // Update is called once per frame
    public void  Update ()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - speed*0.1f, transform.position.z);

        if(transform.position.y < -5.5f && !marked)
        {
            Mark();
            ColorMissed();
            Stop();

            GameObject.Find("Main Camera").SendMessage("MoveCam", transform.position.y);
        }

        if(transform.position.y < -15)
            Destroy(gameObject);
    }

    public void  Stop()
    {
        GameObject[] rows = GameObject.FindGameObjectsWithTag("Boxes");

        foreach (GameObject row in rows)
        {
            BoxesTravel component = row.GetComponent("BoxesTravel") as BoxesTravel;
            component.speed = 0;
        }

        AudioSource.PlayClipAtPoint(wrong, transform.position);

        GameObject.Find("BoxManager").SendMessage("Switch", false);

        GameObject.Find("Main Camera").SendMessage("StopSelecting", true);
    }

    public void  Mark()
    {
        marked = true;
    }

    public void  ColorMissed()
    {
        int childcount = transform.childCount;
        for(int i = 0; i < childcount; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.renderer.material.color = missColor;
        }
    }
}
