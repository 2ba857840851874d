/*
 * Runs the player character of a 2D side-scroller: A and D walk, W swaps between the male and
 * female forms or takes a window, door or lift to another scene, and E advances talk with a nearby
 * NPC. OnTriggerEnter2D and OnTriggerExit2D only set flags such as talkToNPC, ableToSwitch,
 * canUseLift and cantMoveLeft, which Update reads on later frames. Static fields keep the form,
 * the x position, the lift target and the bouncer outcome across SceneManager loads, and Start
 * reads them back. speakToNpc asks the NPC's DialogueHandler for the next lines and writes them
 * into textFields, and idBuffer buttons call it again after storing the picked line in dialogue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Character_Controller : MonoBehaviour {
    /*
         Character controller get three seperate inputs: press E, switch to male/female and walk left and right
    */

    private Animator characterAnimator;
    /// <summary>
    /// True while the sprite has the x scale sign it started with; the A and D branches flip
    /// localScale.x only when this changes, so holding a key flips the sprite once.
    /// </summary>
    private bool orientation = true;
    private GameObject NPC;
    private bool talkToNPC = false;
    private bool ableToSwitch = false;
    public GameObject canvas;
    public List<GameObject> textFields;
    private bool playEnd = false;
    public bool maleOrFemale = true;
    /// <summary>
    /// -9000 marks that no position was saved; the lift stores x here before a load, and Start
    /// moves the player there in the club scene.
    /// </summary>
    static float clubPosx = -9000;
    private bool transitionTimer = false;
    private int transitionTime = 0;
    private bool throwBack = false;
    private int throwBackTime = 0;
    /// <summary>
    /// Static outcomes of dialogue markers, kept across scene loads; OnTriggerEnter2D uses them to
    /// open the front door and the window.
    /// </summary>
    static bool hasWonBouncer = false;
    static bool hasLostBouncer = false;
    private bool isEndOfConvo = false;
    public string animType = "Male";
    /// <summary>
    /// Static, so it starts false and the first scene begins in female form, whatever maleOrFemale
    /// is set to in the inspector.
    /// </summary>
    static bool currentMaleState = false;
    private bool canUseLift = false;
    /// <summary>
    /// Scene loaded by the lift. Start rewrites it on every load to the paired scene, and the
    /// dialogue markers CLUB1, BAR1 and BOSS set it directly.
    /// </summary>
    static string liftTarget = string.Empty;
    private bool cantMoveRight = false;
    private bool cantMoveLeft = false;
    private bool canEnterWindow = false;
    private bool canEnterDoor;
    /// <summary>
    /// Counted in frames: 3600 frames at the 60 fps set in Awake make one minute.
    /// </summary>
    private int gameTime = 60 * 60;

    /// <summary>
    /// Bounds for the player's x while walking; knockback is not clamped to them.
    /// </summary>
    public float min,max;
    
    /// <summary>
    /// The line or lines the current form has reached. dialogueBackBuffer holds the other form's
    /// progress, and the two lists are swapped on each switch.
    /// </summary>
    public List<DialogueHandler.Dialogue> dialogue;
    public List<DialogueHandler.Dialogue> dialogueBackBuffer;

    private void Awake()
    {
        // Movement, knockback, transition and game timers all count frames, so their real speed
        // depends on this rate.
        Application.targetFrameRate = 60;
    }

    void Start(){
        characterAnimator = gameObject.GetComponent<Animator>();

        //define new Dialogue object
        dialogue = new List<DialogueHandler.Dialogue>();
        dialogueBackBuffer = new List<DialogueHandler.Dialogue>();
        
        // A starting entry with id 0 goes into both lists, so the first lookup returns lines whose
        // comesAfter contains 0; both lists share this one object.
        DialogueHandler.Dialogue newDialogue = new DialogueHandler.Dialogue();
        newDialogue.dialogue_id = 0;
        dialogue.Add(newDialogue);
        dialogueBackBuffer.Add(newDialogue);
        
        // Only the "Level1_club" scene takes the saved x; y and z keep the scene's own placement.
        if (SceneManager.GetActiveScene().name == "Level1_club"&& clubPosx != -9000)
        {
            gameObject.transform.position = new Vector3(clubPosx, gameObject.transform.position.y, gameObject.transform.position.z);
        }
        if (currentMaleState)
        {
            maleOrFemale = true;
            animType = "Male";
        }
        else
        {
            maleOrFemale = false;
            animType = "Female";

        }

        // Turns the target into its partner scene so the next lift ride goes back: "level1_bar"
        // becomes "level1_club", "level1_bar 1" and "level1_club 1" swap, and any other value,
        // including the initial empty string, becomes "level1_bar".
        if (liftTarget == "level1_bar")
        {
            liftTarget = "level1_club";
        }
        else if (liftTarget == "level1_bar 1")
        {
            liftTarget = "level1_club 1";
        }
        else if (liftTarget == "level1_club 1")
        {
            liftTarget = "level1_bar 1";
        }
        else
        {
            liftTarget = "level1_bar";
        }
    }
    
    void Update ()
    {
        // timer
        if (gameTime >= 0)
        {
            Scene currentScene = SceneManager.GetActiveScene();
            if (currentScene.name == "Level1_boss")
            {
                // Both values are derived from the whole frame count, e.g. gameTime 1800 gives
                // secondsLeft 30 and minutesLeft 0, shown as "0:30".
                int secondsLeft = gameTime / 60;
                int minutesLeft = secondsLeft / 60;
                gameTime--;
                canvas.transform.Find("GameTime").GetComponent<Text>().text = minutesLeft + ":" + secondsLeft;
            }
        }

        //Makes sure that you don't accidentally input a gender swap while transitioning
        
        if (transitionTimer)
        {
            transitionTime++;
            if (transitionTime >= 60)
            {
                transitionTimer = false;
            }
        }

        if (!transitionTimer)
        {
            // A is checked first, so holding both keys walks left; each frame moves 0.1 units.
            if (Input.GetKey(KeyCode.A) && cantMoveLeft == false ) {
                transform.position = new Vector3 (Mathf.Clamp(transform.position.x - 0.1f, min, max), transform.position.y, transform.position.z);
                characterAnimator.Play("characterWalk" + animType);
                if (orientation) {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                    orientation = false;
                }
            }
            else if (Input.GetKey(KeyCode.D) && cantMoveRight == false) {
                transform.position = new Vector3 (Mathf.Clamp(transform.position.x + 0.1f, min, max), transform.position.y, transform.position.z);
                characterAnimator.Play("characterWalk" + animType);
                if (!orientation) {
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
                    orientation = true;
                }
            }
            else {
                characterAnimator.Play("characterIdle" + animType);
            }
        }
        
        //switches gender
        if (Input.GetKeyDown(KeyCode.W) && ableToSwitch && transitionTimer==false || Input.GetKeyDown(KeyCode.W)&& SceneManager.GetActiveScene().name == "Level1_boss" ) {
            List<DialogueHandler.Dialogue> temp = dialogue;
            dialogue = dialogueBackBuffer;
            dialogueBackBuffer = temp;
            maleOrFemale = !maleOrFemale;
            if (maleOrFemale == true) {
                animType = "Male";
                characterAnimator.Play("characterTransitionToMale");
            }
            else {
                animType = "Female";
                characterAnimator.Play("characterTransitionToFemale");
            }

            transitionTimer = true;
            transitionTime = 0;
            // Hides any open dialogue, since the options shown belong to the other form.
            resetCanvas();
        }

        // Window and door both load the club with "level1_bar" as the target, which Start then
        // turns into "level1_club".
        if (Input.GetKeyDown(KeyCode.W) && canEnterWindow)
        {
            liftTarget = "level1_bar";
            SceneManager.LoadScene("level1_club");
        }
        if (Input.GetKeyDown(KeyCode.W)&& canEnterDoor)
        {
            liftTarget = "level1_bar";
            SceneManager.LoadScene("level1_club");
        }
        if (Input.GetKeyDown(KeyCode.W) && canUseLift)
        {
            // Form and x position go into statics because Start reads them back after the new
            // scene loads.
            currentMaleState = maleOrFemale;
            clubPosx = this.gameObject.transform.position.x;
            SceneManager.LoadScene(liftTarget);
        }
        else if (Input.GetKeyUp(KeyCode.W))
        {
            GetComponent<SpriteRenderer>().sortingOrder = 0;
        }

        // Polls E every frame; idBuffer calls the same method with fromClick set to true.
        speakToNpc(false, false);

        // Knockback pushes the player 0.5 units left per frame and ends when throwBackTime reaches
        // 20, so one hit moves the player 10 units.
        if(throwBack == true && throwBackTime <= 60)
        {
            transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y, transform.position.z);
            throwBackTime++;
            if(throwBackTime >= 20)
            {
                throwBackTime = 0;
                throwBack = false;
            }
        }

        // Holding E on the Pimp trigger shows the win panel; the lose panel appears only when time
        // is up and that win check fails in the same frame.
        if(Input.GetKey(KeyCode.E) && playEnd == true)
        {
            GameObject.Find("GameOver").transform.Find("win").gameObject.SetActive(true);
        }
        else if (gameTime <= 0)
        {
            GameObject.Find("GameOver").transform.Find("lose").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// fromClick counts as an E press; skip is not read.
    /// </summary>
    public void speakToNpc(bool fromClick, bool skip)
    {
        // After a line marked END, WIN, LOSE, CLUB1, BAR1 or BOSS, the next E only closes the box,
        // and only while still near the NPC; otherwise the flag stays set.
        if (isEndOfConvo)
        {
            if (Input.GetKeyDown(KeyCode.E) || fromClick)
            {
                if (talkToNPC)
                {
                    resetCanvas();
                    isEndOfConvo = false;
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.E) || fromClick)
        {
            if (talkToNPC)
            {
                // Old texts are cleared first, so fewer options than last time leave no stale
                // lines.
                resetCanvas();

                //activate textbox/dialoguebox
                canvas.SetActive(true);
                // Looks up the lines for the current form that follow the ids held in dialogue.
                List<DialogueHandler.Dialogue> tempDialogue = NPC.GetComponent<DialogueHandler>().getAvailableDialogue(maleOrFemale, dialogue);

                // A single line counts as reached at once, so the next E moves past it; with
                // several options, dialogue is kept until idBuffer replaces it with the clicked
                // one.
                if (tempDialogue.Count == 1)
                {
                    print(tempDialogue[0].dialogue);
                    dialogue = tempDialogue;
                }
                
                print(dialogue[0].dialogue);


                // Buttons from index 1 up are locked, then only the ones filled below are
                // unlocked; index 0 keeps whatever state it had.
                for (int i = 1; i < textFields.Count; i++)
                {
                    textFields[i].transform.parent.GetComponent<idBuffer>().canClick = false;
                }
                // Needs at least as many text fields as returned lines, or textFields[i] is out of
                // range.
                for (int i = 0; i < tempDialogue.Count; i++)
                {
                    // This local shadows the NPC field and holds the speaker label.
                    string NPC = "NULL";
                    if (tempDialogue[i].NPC)
                    {
                        NPC = tempDialogue[i].NPCname;
                    }
                    else
                    {
                        NPC = "You";
                    }

                    // Markers are read from the end of the text: END only ends the talk, LOSE and
                    // WIN record the bouncer outcome, and CLUB1, BAR1 and BOSS also count as a win
                    // and set the lift target.
                    if (tempDialogue[i].dialogue.EndsWith("END"))
                    {
                        isEndOfConvo = true;
                    }

                    if (tempDialogue[i].dialogue.EndsWith("LOSE"))
                    {
                        hasLostBouncer = true;
                        isEndOfConvo = true;
                    }

                    if (tempDialogue[i].dialogue.EndsWith("WIN"))
                    {
                        hasWonBouncer = true;
                        isEndOfConvo = true;
                    }

                    if (tempDialogue[i].dialogue.EndsWith("CLUB1"))
                    {
                        hasWonBouncer = true;
                        isEndOfConvo = true;
                        liftTarget = "level1_club 1";
                    }

                    if (tempDialogue[i].dialogue.EndsWith("BAR1"))
                    {
                        hasWonBouncer = true;
                        isEndOfConvo = true;
                        liftTarget = "level1_bar 1";
                    }
                    if (tempDialogue[i].dialogue.EndsWith("BOSS"))
                    {
                        hasWonBouncer = true;
                        isEndOfConvo = true;
                        liftTarget = "level1_boss";
                    }
                    // Replace strips every marker anywhere in the text, not only at the end, e.g.
                    // "Go upstairs BOSS" from an NPC named Guard shows "Guard: Go upstairs ".
                    textFields[i].GetComponent<Text>().text = NPC + ": " + tempDialogue[i].dialogue.Replace("END", string.Empty).Replace("WIN",string.Empty).Replace("LOSE",string.Empty).Replace("CLUB1",string.Empty).Replace("BAR1",string.Empty).Replace("BOSS",string.Empty);

                    idBuffer buf = textFields[i].transform.parent.GetComponent<idBuffer>();
                    // Fields whose parent has no idBuffer still show text but cannot be clicked.
                    if (buf != null)
                    {
                        buf.dia = tempDialogue[i];
                        buf.canClick = true;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Leaves each button's canClick flag as it is.
    /// </summary>
    void resetCanvas()
    {
        for (int i = 0; i < textFields.Count; i++)
        {
            textFields[i].GetComponent<Text>().text = string.Empty;
        }
        canvas.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        // Form and bouncer outcome are checked only on entry, so switching form while inside the
        // window or door trigger does not change access.
        if (collision.gameObject.tag == "raam"&& !maleOrFemale && hasLostBouncer)
        {
            canEnterWindow = true;
        }

        if (collision.gameObject.tag == "frontDoor"&& !maleOrFemale && hasWonBouncer ) {
            canEnterDoor = true;
        }
        else if (collision.gameObject.tag == "NPC") {
            // The trigger object carries an NPCLinker that points to the object holding the
            // DialogueHandler.
            NPC = collision.gameObject.GetComponent<NPCLinker>().actualNPC;
            collision.gameObject.GetComponent<Animator>().Play("pressUp");
            talkToNPC = true;
        }

        if (collision.gameObject.tag == "Switch") {
            collision.gameObject.GetComponent<Animator>().Play("pressUp");
            ableToSwitch = true;
        }
        // Crowds block only the female form, and the side comes from the positions, e.g. a player
        // at x 2 and a crowd at x 5 can no longer walk right.
        if (collision.gameObject.tag == "crowdBox" && maleOrFemale == false) {
            if (gameObject.transform.position.x < collision.gameObject.transform.position.x) {
                cantMoveRight = true;
            }
            else {
                cantMoveLeft = true;
            }
        }
        if (collision.gameObject.tag == "Pimp") {
            print("daar is hij");
            collision.gameObject.GetComponent<Animator>().Play("pressUp");
            playEnd = true;
        }
        if (collision.gameObject.tag == "Projectiel") {
            // A projectile hits only the form that matches its sorting order: 0 hits female and 1
            // hits male; any other pairing passes through.
            if(animType == "Female" && collision.GetComponent<SpriteRenderer>().sortingOrder == 0)
            {
                // Removed from the shooter's list before Destroy, so the shooter stops moving it.
                GameObject.Find("Pimp").transform.GetChild(0).GetComponent<projectileShooter>().geworpenProjectielen.Remove(collision.gameObject);
                Destroy(collision.gameObject);
                throwBack = true;

            }
            else if (animType == "Male" && collision.GetComponent<SpriteRenderer>().sortingOrder == 1)
            {
                GameObject.Find("Pimp").transform.GetChild(0).GetComponent<projectileShooter>().geworpenProjectielen.Remove(collision.gameObject);
                Destroy(collision.gameObject);
                throwBack = true;
            }
        }

        if (collision.gameObject.tag == "lift")
        {
            canUseLift = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision){
        
        if (collision.gameObject.tag == "NPC") {
            collision.GetComponent<Animator>().Play("pressDown");
            talkToNPC = false;
            // Walking away from the NPC closes the dialogue.
            resetCanvas();
        }
        if (collision.gameObject.tag == "Switch") {
            collision.gameObject.GetComponent<Animator>().Play("pressDown");
            ableToSwitch = false;
        }
        // Leaving any crowd clears both blocks, whatever the form.
        if (collision.gameObject.tag == "crowdBox") {
            cantMoveRight = false;
            cantMoveLeft = false;
        }
        if (collision.gameObject.tag == "Pimp")
        {
            collision.gameObject.GetComponent<Animator>().Play("pressDown");
            playEnd = false;
        }

        if (collision.gameObject.tag == "raam")
        {
            canEnterWindow = false;
        }
        if (collision.gameObject.tag == "frontDoor")
        {
            canEnterDoor = false;
        }
        if (collision.gameObject.tag == "lift")
        {
            canUseLift = false;
        }
    }
}
