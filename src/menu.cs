/*
 * Level-select screen. A left click casts a ray from the main camera. Hitting a track-tagged
 * object plays that track's particles, clears and stops the other four, shows goObj and stores the
 * level number. Hitting the start-tagged object loads the stored level. Escape quits.
 */
using UnityEngine;

[System.Serializable]
public class menu : MonoBehaviour {

	public ParticleSystem particles1;
	public ParticleSystem particles2;
	public ParticleSystem particles3;
	public ParticleSystem particles4;
	public ParticleSystem particles5;
	public GameObject goObj;
	/// <summary>
	/// Stays 0 until a track is chosen, so clicking start first loads build index 0.
	/// </summary>
	private int level;
	public TextMesh titleText;
	
	private RaycastHit hit;
	private Ray ray;
	
	void  Start (){
		
	}
	
	// Update is called once per frame
	void  Update (){
		if(Input.GetMouseButtonDown(0)){
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit)){
				// Tags without a case leave everything unchanged.
				string TAG = hit.transform.tag;
				switch(TAG){
					case "track01":	
						particles1.Play();
						particles2.Clear();
						particles2.Stop();
						particles3.Clear();
						particles3.Stop();
						particles4.Clear();
						particles4.Stop();
						particles5.Clear();
						particles5.Stop();
						goObj.SetActive(true);
						level = 1;
					break;
					case "track02":
						particles2.Play();
						particles1.Clear();
						particles1.Stop();
						particles3.Clear();
						particles3.Stop();
						particles4.Clear();
						particles4.Stop();
						particles5.Clear();
						particles5.Stop();
						goObj.SetActive(true);
						level = 2;
					break;
					case "track03":
						particles3.Play();
						particles1.Clear();
						particles1.Stop();
						particles2.Clear();
						particles2.Stop();
						particles4.Clear();
						particles4.Stop();
						particles5.Clear();
						particles5.Stop();
						goObj.SetActive(true);
						level = 3;
					break;
					case "track04":
						particles4.Play();
						particles1.Clear();
						particles1.Stop();
						particles2.Clear();
						particles2.Stop();
						particles3.Clear();
						particles3.Stop();
						particles5.Clear();
						particles5.Stop();
						goObj.SetActive(true);
						level = 4;
					break;
					case "track05":
						particles5.Play();
						particles1.Clear();
						particles1.Stop();
						particles2.Clear();
						particles2.Stop();
						particles3.Clear();
						particles3.Stop();
						particles4.Clear();
						particles4.Stop();
						goObj.SetActive(true);
						level = 5;
					break;
					case "start":
						titleText.text = "Loading...";
						// The level number is used directly as the scene build index.
						Application.LoadLevel(level);
					break;						
				}
			}
		}
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Application.Quit has no effect inside the editor.
			Application.Quit();
			
		}
	}
}
