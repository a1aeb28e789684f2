/*
 * Draws a row of buttons along the bottom of the screen. Each press goes through proceed to reset
 * the car, cycle four camera views, toggle between driving and walking, or call
 * Gamemanager.CheckGameOver. Start must run first: it records the car's reset pose, builds the
 * button rectangles, picks a font by screen height and caches CarBehaviour, and proceed relies on
 * all of these. cameraIndex and isWalking are the shared state. Reset and view changes are ignored
 * while walking, and the View label is rewritten whenever the index changes.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIScript : MonoBehaviour
{
    public GUIScript()
    {
        actionbarHeightPercent = 10F;
        numberOfButtons = 5;
        buttonString = new string[]{"Reset", "View", "Walk", "Empty", "Exit"};
        rearText = "Rear:";
        frontText = "Front:";
        sliderHeight = 64F;
        sliderWidth = 500F;
        textGap = 5;
        textHeight = 30;
    }

    public virtual void Start()
    {
        screenW = Screen.width;
        screenH = Screen.height;
        // The car's pose at this moment is what Reset restores, so it has to be captured before
        // any driving moves the car.
        resetPos = carObj.position;
        resetRot = carObj.rotation;
        rectArray = new Rect[numberOfButtons];
        // Height is a percent of the screen, e.g. 10 percent of 720 is 72, so the row starts at y
        // 648.
        actionbarHeight = Screen.height * actionbarHeightPercent / 100F;
        // Screen.width / numberOfButtons is integer division. 1366 wide gives 273 per button, so
        // the row stops one pixel short of the right edge.
        actionbarWidth = Screen.width / numberOfButtons;
        int width = 0;
        float yPos = Screen.height - actionbarHeight;
        for (int i = 0; i < numberOfButtons; ++i)
        {
            rectArray[i] = new Rect(width, yPos, actionbarWidth, actionbarHeight);
            width = (int) (width + actionbarWidth);
        }
        guiSkin.font = GetFont();
        // Cached here because the view and walk buttons read carCamPos and set the throttle volume
        // and useControlling on it.
        theCarBehaviourScript = (CarBehaviour) carObj.GetComponent(typeof(CarBehaviour));
        player.position = playerSpawn.transform.position;
        // The label starts as "View 1/4" because cameraIndex defaults to 0.
        buttonString[1] = "View " + (cameraIndex + 1).ToString() + "/4";
    }

    public virtual void Update()
    {
    }

    public virtual void OnGUI()
    {
        GUI.skin = guiSkin;
        // GUI.Button is true only in the event where a click completes, so proceed runs once per
        // press.
        for (int i = 0; i < numberOfButtons; ++i) if (GUI.Button(rectArray[i], buttonString[i])) {
                proceed(i);
            }
    }

    /// <summary>
    /// Dispatches by button index: 0 resets, 1 goes to the next view, 2 toggles walk and drive, 3
    /// does nothing, and 4 calls CheckGameOver. Any other value only prints.
    /// </summary>
    public virtual void proceed(int i)
    {
        switch (i)
        {
        case 0:
        {
            if (!isWalking)
            {
                carObj.position = resetPos;
                carObj.rotation = resetRot;
                // Zeroing velocity keeps the car from carrying its old motion out of the restored
                // pose.
                carObj.rigidbody.velocity = Vector3.zero;
            }
            break;
        }
        case 1:
        {
            if (!isWalking)
            {
                // Views cycle 0, 1, 2, 3, 0, and each step leaves at most one camera script on. 0
                // to 1 enables SmoothFollow. 1 to 2 parents the holder to the car at carCamPos
                // with all scripts off. 2 to 3 unparents it to playerCam with SmoothLookAt. 3 to 0
                // enables cameraController.
                if (cameraIndex == 0)
                {
                    cameraHolder.SetActive(true);
                    cameraHolder.GetComponent<cameraController>().enabled = false;
                    cameraHolder.GetComponent<SmoothLookAt>().enabled = false;
                    cameraHolder.GetComponent<SmoothFollow>().enabled = true;
                    cameraIndex = 1;
                    buttonString[1] = "View " + (cameraIndex + 1).ToString() + "/4";
                }
                else
                {
                    if (cameraIndex == 1)
                    {
                        cameraHolder.SetActive(true);
                        cameraHolder.transform.position = theCarBehaviourScript.carCamPos.position;
                        cameraHolder.transform.parent = carObj;
                        cameraHolder.transform.rotation = theCarBehaviourScript.carCamPos.rotation;
                        Camera.main.transform.rotation = theCarBehaviourScript.carCamPos.rotation;
                        cameraHolder.GetComponent<cameraController>().enabled = false;
                        cameraHolder.GetComponent<SmoothFollow>().enabled = false;
                        cameraHolder.GetComponent<SmoothLookAt>().enabled = false;
                        // Throttle volume drops to 0.2 in the car-mounted view and goes back to 1
                        // on the next view.
                        theCarBehaviourScript.currentAudioVolume_Throttle = 0.2F;
                        cameraIndex = 2;
                        buttonString[1] = "View " + (cameraIndex + 1).ToString() + "/4";
                    }
                    else
                    {
                        if (cameraIndex == 2)
                        {
                            cameraHolder.SetActive(true);
                            // The holder is unparented first so that, after view 2, it no longer
                            // rides along with the car.
                            cameraHolder.transform.parent = null;
                            cameraHolder.transform.position = playerCam.position;
                            cameraHolder.GetComponent<cameraController>().enabled = false;
                            cameraHolder.GetComponent<SmoothFollow>().enabled = false;
                            cameraHolder.GetComponent<SmoothLookAt>().enabled = true;
                            theCarBehaviourScript.currentAudioVolume_Throttle = 1F;
                            cameraIndex = 3;
                            buttonString[1] = "View " + (cameraIndex + 1).ToString() + "/4";
                        }
                        else
                        {
                            if (cameraIndex == 3)
                            {
                                cameraHolder.SetActive(true);
                                cameraHolder.GetComponent<SmoothLookAt>().enabled = false;
                                cameraHolder.GetComponent<SmoothFollow>().enabled = false;
                                cameraHolder.GetComponent<cameraController>().enabled = true;
                                cameraIndex = 0;
                                buttonString[1] = "View " + (cameraIndex + 1).ToString() + "/4";
                            }
                        }
                    }
                }
            }
            break;
        }
        case 2:
        {
            if (!isWalking)
            {
                // Walking enables the first-person rig, hides the camera holder, and turns off car
                // control and engine audio. The else branch reverses each step and relabels the
                // button.
                isWalking = true;
                firstPersonControls.SetActive(true);
                cameraHolder.SetActive(false);
                theCarBehaviourScript.useControlling = false;
                carObj.GetComponent<AudioSource>().enabled = false;
                buttonString[2] = "Drive";
            }
            else
            {
                isWalking = false;
                // Only in view 3 is the holder moved to playerCam's current position before it is
                // shown again.
                if (cameraIndex == 3) cameraHolder.transform.position = playerCam.position;
                firstPersonControls.SetActive(false);
                cameraHolder.SetActive(true);
                theCarBehaviourScript.useControlling = true;
                carObj.GetComponent<AudioSource>().enabled = true;
                buttonString[2] = "Walk";
            }
            break;
        }
        case 3:
        {
            break;
        }
        case 4:
        {
            ((Gamemanager)transform.GetComponent(typeof(Gamemanager))).CheckGameOver();
            break;
        }
        default:
        {
            print("button has no function");
            break;
        }
        }
    }

    /// <summary>
    /// Chooses a font by screen height: up to 480 uses index 0, up to 600 index 1, up to 800 index
    /// 2, and anything taller index 3. For example, 720 gives index 2, and fontArray needs at least
    /// four entries.
    /// </summary>
    private Font GetFont()
    {
        if (screenH > 480) {
            if (screenH > 600) {
                if (screenH > 800) {
                    if (screenH > 1080) return fontArray[3];
                    else return fontArray[3];
                }
                else return fontArray[2];
            }
            else return fontArray[1];
        }
        else return fontArray[0];
    }

    public float actionbarHeight;

    private float actionbarHeightPercent;

    private float actionbarWidth;

    private int numberOfButtons;

    /// <summary>
    /// One rectangle per button, in left-to-right order, indexed like buttonString.
    /// </summary>
    private Rect[] rectArray;

    private string[] buttonString;

    /// <summary>
    /// The current view, 0 to 3, which buttonString[1] shows one-based.
    /// </summary>
    private int cameraIndex;

    private string rearText;

    private string frontText;

    private float screenW;

    private float screenH;

    private float sliderHeight;

    private float sliderWidth;

    public DriftController theControllerScript;

    private CarBehaviour theCarBehaviourScript;

    public bool settingsOn;

    public GameObject cameraHolder;

    public Transform carObj;

    private Vector3 resetPos;

    private Quaternion resetRot;

    public GUISkin guiSkin;

    private int textGap;

    private int textHeight;

    public GameObject firstPersonControls;

    /// <summary>
    /// When true, proceed blocks Reset and View and button 2 switches back to driving.
    /// </summary>
    private bool isWalking;

    public GameObject playerSpawn;

    public Transform player;

    public Transform playerCam;

    public Font[] fontArray;
}
