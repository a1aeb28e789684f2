/*
 * Returns to scene 0 after clearing the saved map and car IDs, showing the exit camera for half a
 * second first. With a CheckPoint assigned, the first quit request only sets its escape flag. A
 * second request, or any request after the HUD reports game over, loads the scene. Without a
 * CheckPoint the scene loads at once.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Gamemanager : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) CheckGameOver();
    }

    private IEnumerator LoadLevel(int level)
    {
        Global.SaveMapID(- 1);
        Global.SaveCarID(- 1);
        exitCam.gameObject.SetActive(true);
        mainCam.SetActive(false);
        // The delay gives the exit camera a moment on screen before the scene changes.
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel(level);
    }

    public virtual void CheckGameOver()
    {
        if (theCheckpointScript == null) StartCoroutine(LoadLevel(0));
        else
        {
            if (theCheckpointScript.escape || theCheckpointScript.theHudScript.gameOver) StartCoroutine(LoadLevel(0));
            theCheckpointScript.escape = true;
        }
    }

    public CheckPoint theCheckpointScript;

    public GameObject mainCam;

    public GameObject exitCam;

    public bool useParticles;
}
