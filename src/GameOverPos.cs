using System;
using UnityEngine;

[Serializable]
public class GameOverPos : MonoBehaviour
{
    public Transform target;

    // Use this for initialization
    public void  Start ()
    {
    
    }

    // Update is called once per frame
    public void  Update ()
    {
        // Only y follows target; x and z stay as placed.
        transform.position = new Vector3(transform.position.x, target.position.y, transform.position.z);
    }
}
