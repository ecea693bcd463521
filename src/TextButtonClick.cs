/*
 * Makes a text label act as a button. Pressing tints the child TextMesh; releasing restores its
 * colour and then acts on whichever flag is set, with leaders checked first and restart last.
 */
using UnityEngine;

[System.Serializable]
public class TextButtonClick : MonoBehaviour 
{
    public Color unpressedColor;
    public Color pressedColor;
    public TextMesh mesh;
    public GameObject child;
    public bool leadersBool;
    public bool facebookBool;
    public bool restartBool;
    public AudioClip buttonPressSound;
    public AudioClip buttonUnpressSound;
    public int hs;

    // Use this for initialization
    public void Start () 
    {
        mesh = child.GetComponent("TextMesh") as TextMesh;
        hs = PlayerPrefs.GetInt("HighScore");
    }
    
    // Update is called once per frame
    public void Update () 
    {
   
    }

    public void OnMouseDown()
    {
        mesh.color = pressedColor;
    }

    public void OnMouseUp()
    {
        mesh.color = unpressedColor;

        if(leadersBool)
        {
            // Read again on release because the stored best can change after Start. It is sent
            // with ScoreUp, ahead of ShowLeader and LoginMe, to an object found by name.
            hs = PlayerPrefs.GetInt("HighScore");

            GameObject.Find("Google").SendMessage("ScoreUp", hs);
            GameObject.Find("Google").SendMessage("ShowLeader");
            GameObject.Find("Google").SendMessage("LoginMe");
        }
        else 
            if(facebookBool)
        {

        }  
        else
            if(restartBool)
        {
            GameObject.Find("BoxManager").SendMessage("Restart");
        }
    }
}
