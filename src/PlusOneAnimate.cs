/*
 * Floats a score popup upward and then removes it. Each frame it Slerps toward a point topOffset
 * above its current spot, so it keeps rising. It is destroyed when its rounded y equals the
 * rounded startPos.y+topOffset: with start 2 and offset 3, it goes once y rounds to 5.
 */
using System;
using UnityEngine;

[Serializable]
public class PlusOneAnimate : MonoBehaviour
{
    public float speed;
    public Vector3 startPos;
    public float topOffset;

    // Use this for initialization
    public void  Start ()
    {
        startPos = transform.position;
    }

    // Update is called once per frame
    public void  Update ()
    {
        transform.position = Vector3.Slerp(transform.position, 
                                           new Vector3(transform.position.x, transform.position.y + topOffset, transform.position.z), 
                                           Time.deltaTime*speed);

        if(Mathf.RoundToInt(transform.position.y) == Mathf.RoundToInt(startPos.y + topOffset))
            Destroy(gameObject);
    }
}
