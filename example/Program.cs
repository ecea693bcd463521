// The start: builds the game's scene (shared/scene.md) from the src/ behaviours on the engine
// stand-in and plays it from typed commands, one a line: wait N, tap X Y, key K.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// These colours are compared component by component in Describe to name a box's material
    /// colour. Grey serves as the miss colour, the pressed button colour and the name "grey".
    /// </summary>
    static readonly Color white = new Color(1, 1, 1);
    static readonly Color grey = new Color(0.5f, 0.5f, 0.5f);
    static readonly Color green = new Color(0, 1, 0);
    static readonly Color red = new Color(1, 0, 0);
    /// <summary>
    /// Counts the entries of AudioSource.played already reported, so each Describe lists only the
    /// clips played since the one before; BuildScene resets it while NewScene empties the list.
    /// </summary>
    static int heard;

    /// <summary>
    /// The loop ends when input runs out or when Application.Quit clears isPlaying.
    /// </summary>
    public static void Main()
    {
        BuildScene();
        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
    }

    /// <summary>
    /// Starts from an empty scene and wires every object to the others by direct reference. No
    /// behaviour runs here, because Start and Update are only called inside Engine.Frame, so all of
    /// them start on the first frame that follows. Calling this again throws away the whole
    /// previous scene.
    /// </summary>
    public static void BuildScene()
    {
        Engine.NewScene();
        heard = 0;

        GameObject camera = new GameObject("Main Camera");
        // Camera.main returns the Camera on the first active object with this tag, and Describe,
        // Pixel and Engine.Frame all go through it.
        camera.tag = "MainCamera";
        // At z -10, a ray cast from the camera along +z reaches colliders at z 0 at a distance of
        // 10, which passes the along >= 0 check in Physics.Raycast.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        Show show = camera.AddComponent<Show>();
        SelectBox select = camera.AddComponent<SelectBox>();

        GameObject scoreManager = new GameObject("ScoreManager");
        Scoring scoring = scoreManager.AddComponent<Scoring>();

        GameObject speedMeter = new GameObject("SpeedMeter");
        speedMeter.AddComponent<TextMesh>();
        SpeedDisplay speed = speedMeter.AddComponent<SpeedDisplay>();
        speed.scale = 1;
        speed.offset = 4.5f;
        // The @ prefix lets the field named ref be written as an identifier.
        speed.@ref = camera.transform;
        speed.scoreMan = scoreManager;

        GameObject menu = new GameObject("Menu");
        GameObject prompt = Child("StartPrompt", menu, 0, 1);
        prompt.AddComponent<Collider>();
        // A collider's hit box is its localScale around its position, so a press hits the prompt
        // within 1.5 units across and 0.5 units up or down of (0, 1).
        prompt.transform.localScale = new Vector3(3, 1, 1);
        StartByTap start = prompt.AddComponent<StartByTap>();
        start.target = Text("PromptText", "Tap to start", prompt, 0).transform;
        start.showPos = new Vector3(0, 1, 0);
        start.hidePos = new Vector3(0, 12, 0);
        start.loopSpeed = 3;
        start.moveSpeed = 5;
        start.scoreMan = scoreManager;

        GameObject panel = new GameObject("Panel");
        panel.transform.position = new Vector3(10, 0, 0);
        panel.AddComponent<GameOverPos>().target = camera.transform;
        scoring.scoreTitle = Text("ScoreTitle", "Score", panel, 3.5f);
        scoring.scoreNum = Text("ScoreNum", "0", panel, 2.8f);
        scoring.speedTitle = Text("SpeedTitle", "Speed", panel, 2);
        scoring.speedNum = Text("SpeedNum", "0", panel, 1.3f);
        scoring.highScoreNum = Text("HighScoreNum", "0", panel, 0.5f);
        scoring.highSpeedNum = Text("HighSpeedNum", "0", panel, -0.2f);
        // The three buttons differ only in name, label, height and which flag is set.
        Button("Restart", "Restart", panel, -1.5f).restartBool = true;
        Button("Leaders", "Leaderboard", panel, -2.7f).leadersBool = true;
        Button("Facebook", "Facebook", panel, -3.9f).facebookBool = true;

        GameObject row = new GameObject("Row");
        row.tag = "Boxes";
        // The row is a template. Because it is inactive, the finders and Engine.Frame skip it and
        // its boxes, while Instantiate makes active copies that keep the Boxes tag, and Describe
        // and the tests find rows by that tag.
        row.SetActive(false);
        BoxesTravel travel = row.AddComponent<BoxesTravel>();
        travel.missColor = grey;
        travel.wrong = Clip("miss");
        for (int i = 0; i < 4; i++)
        {
            // i - 1.5 places the four boxes at local x -1.5, -0.5, 0.5 and 1.5, one unit apart and
            // centred on the row.
            GameObject box = Child("Box", row, i - 1.5f, 0);
            box.tag = "Small";
            // Boxes 0.9 wide with centres 1 apart leave a 0.1 gap, so a press between two boxes
            // hits neither.
            box.transform.localScale = new Vector3(0.9f, 0.9f, 1);
            // Describe reads each box's colour through this renderer. Copy gives every clone its
            // own material, so colouring one box leaves the template and the other rows unchanged.
            box.AddComponent<SpriteRenderer>();
            box.AddComponent<Collider>();
        }

        GameObject plusOne = new GameObject("PlusOne");
        plusOne.SetActive(false);
        plusOne.AddComponent<TextMesh>();
        PlusOneAnimate animate = plusOne.AddComponent<PlusOneAnimate>();
        animate.speed = 2;
        animate.topOffset = 1.5f;

        BoxesInstantiate boxes = new GameObject("BoxManager").AddComponent<BoxesInstantiate>();
        boxes.boxes = row;
        boxes.loadPos = new Vector3(0, 7.5f, 0);
        // The tests expect nine rows per round, and expect fallSpeed to rise by fallSpeedScale,
        // from 0.3 to 0.35, when counter goes from 10 down to 0.
        boxes.number = 9;
        boxes.gap = 2.5f;
        boxes.fallSpeed = 0.3f;
        boxes.difficultyTimer = 10;
        boxes.fallSpeedScale = 0.05f;
        boxes.scoreManager = scoreManager;
        boxes.speedMeter = speedMeter;
        boxes.message = prompt;
        // A blank placeholder for the missing art.
        boxes.kiss = new Sprite { name = "kiss" };

        show.speed = 5;
        show.gameOverTarget = panel.transform;
        show.speedMeter = speedMeter;
        select.rightColor = green;
        select.wrongColor = red;
        select.speedMeter = speedMeter;
        select.plusOne = plusOne;
        select.scoreMan = scoreManager;
        select.rightAudio1 = Clip("right");
        select.rightAudio2 = Clip("end");

        new GameObject("Google").AddComponent<GooglePlayGames>();
    }

    /// <summary>
    /// The parent is set first and localPosition after it. The parent setter keeps localPosition,
    /// and joining the parent's child list is what lets Copy duplicate the child.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float x, float y)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y);
        return child;
    }

    static GameObject Text(string name, string text, GameObject parent, float y)
    {
        GameObject child = Child(name, parent, 0, y);
        child.AddComponent<TextMesh>().text = text;
        return child;
    }

    /// <summary>
    /// The 3 by 0.8 collider box is the area a press can hit. The label becomes a child of the
    /// button at local (0, 0).
    /// </summary>
    static TextButtonClick Button(string name, string text, GameObject parent, float y)
    {
        GameObject button = Child(name, parent, 0, y);
        button.AddComponent<Collider>();
        button.transform.localScale = new Vector3(3, 0.8f, 1);
        TextButtonClick click = button.AddComponent<TextButtonClick>();
        click.unpressedColor = white;
        click.pressedColor = grey;
        click.child = Text(name + "Text", text, button, 0);
        return click;
    }

    /// <summary>
    /// Only the name matters, because PlayClipAtPoint records it and Describe prints it.
    /// </summary>
    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    // Runs one command's frames and returns what the screen then shows.
    public static string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces are allowed; an empty line yields no words
        // and falls through to the help text without running a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        if (command == "wait")
            Frames(int.Parse(words[1]));
        else if (command == "tap")
        {
            // A tap spans two frames. In the first, the button goes down and OnMouseDown reaches
            // the object under the pointer. In the second, OnMouseUp reaches that same object.
            // Engine.Frame clears both flags at the end of each frame.
            Input.mousePosition = new Vector3(int.Parse(words[1]), int.Parse(words[2]));
            Input.buttonDown = true;
            Frames(1);
            Input.buttonUp = true;
            Frames(1);
        }
        else if (command == "key")
        {
            // Input.GetKeyDown compares names exactly, and the key is held for this one frame
            // only.
            Input.keyDown = words[1];
            Frames(1);
        }
        else
            return "commands: wait N, tap X Y, key K\n";
        return Describe();
    }

    static void Frames(int count)
    {
        // Once Quit has cleared isPlaying, no further frame runs, so Time.time stops advancing.
        for (int i = 0; i < count && Application.isPlaying; i++)
            Engine.Frame();
    }

    static string Describe()
    {
        StringBuilder screen = new StringBuilder();
        Vector3 eye = Camera.main.transform.position;
        screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera ({0:F1}, {1:F1}, {2:F1})", eye.x, eye.y, eye.z));
        // Inactive templates such as PlusOne are left out, because FindObjectsOfType only returns
        // components on active objects.
        foreach (TextMesh text in GameObject.FindObjectsOfType<TextMesh>())
            screen.AppendLine("text \"" + text.text + "\" at " + Pixel(text.transform.position));
        // Rows are listed from highest to lowest, in the same order as on screen.
        foreach (GameObject row in GameObject.FindGameObjectsWithTag("Boxes").OrderByDescending(r => r.transform.position.y))
        {
            Vector3 p = Camera.main.WorldToScreenPoint(row.transform.position);
            // Only the row's centre is tested against 0..width and 0..height; its boxes are not
            // checked one by one.
            if (p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height)
                continue;
            screen.Append("row");
            for (int i = 0; i < row.transform.childCount; i++)
            {
                GameObject box = row.transform.GetChild(i).gameObject;
                SpriteRenderer sprite = box.renderer as SpriteRenderer;
                Color c = sprite.material.color;
                // Equality is exact, so any colour that is not exactly green, red or grey prints
                // as "white", including the default material colour (1, 1, 1).
                string colour = c == green ? "green" : c == red ? "red" : c == grey ? "grey" : "white";
                // The implicit bool on Object is true when a sprite is set, so only boxes that
                // have one show its name, for example "kiss".
                screen.Append(" | " + Pixel(box.transform.position) + " " + box.tag + " " + colour + (sprite.sprite ? " " + sprite.sprite.name : ""));
            }
            screen.AppendLine();
        }
        if (AudioSource.played.Count > heard)
            screen.AppendLine("sounds: " + string.Join(", ", AudioSource.played.Skip(heard)));
        heard = AudioSource.played.Count;
        return screen.ToString();
    }

    static string Pixel(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // The camera's centre maps to (width / 2, height / 2). Math.Round sends halves to the even
        // number, so 100.5 becomes 100.
        return "(" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")";
    }
}
