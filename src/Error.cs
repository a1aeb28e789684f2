/*
 * Shows a stored error message on a text mesh. When the object tagged exitButton is clicked or
 * Escape is pressed, the app quits after a half-second delay.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Error : MonoBehaviour
{
    public virtual void Start()
    {
        if (PlayerPrefs.HasKey(Keys.key_error))
        {
            // The stored int indexes errorArray. A negative or too-large value, e.g. 5 with three
            // entries, shows "Unknown Error" instead.
            int i = PlayerPrefs.GetInt(Keys.key_error);
            if (i < errorArray.Length && i >= 0) errorText.text = errorArray[i];
            else errorText.text = "Unknown Error";
        }
    }

    public virtual void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                string tag = this.hit.transform.tag;
                if (tag == "exitButton") StartCoroutine(Quit());
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape)) StartCoroutine(Quit());
    }

    private IEnumerator Quit()
    {
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }

    private RaycastHit hit;

    private Ray ray;

    public TextMesh errorText;

    public string[] errorArray;
}
