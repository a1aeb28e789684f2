/*
 * Stores a level number and shows it on a TextMesh.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelButton : MonoBehaviour
{
	public TextMesh numberText = null;
	private int levelNumberSecure;
	private int levelNumberSecure1;
	
	public void Start()
	{
	}
	
	public void Update()
	{
	}
	
	public void SetText()
	{
		numberText.text=GetLevelNumber().ToString("0");
	}
	
	public void SetLevelNumber(int number)
	{
		levelNumberSecure=number+157;
		levelNumberSecure1=number-334;
	}
	
	public int GetLevelNumber()
	{
		int back;
		// 157 - (-334) = 491, so any number passes; if SetLevelNumber was never called, the fields
		// are 0, error 0 is posted and 0 is returned.
		if (levelNumberSecure-levelNumberSecure1==491)
			back=levelNumberSecure-157;                
		else
		{
			Numbers.PostError(0);
			back=0;
		}
		return back;
	}
}
