/*
 * Holds a shop item's data and hands out its cost after a consistency check.
 */
using UnityEngine;
using System;

[Serializable]
public class Item : MonoBehaviour
{
	public itemType type;
	public int id;
	public Transform buttonPlane;
	public int costs;
	private int costsSecure;
	private int costsSecure1;
	public string textName;
	public string textBenefit;
	
	
	public void Start()
	{
		costsSecure=costs+145;
		costsSecure1=costs-63;
	}
	
	public void Update()
	{
	}
	
	public int GetCosts()
	{
		int back;
		// 145 - (-63) = 208; costs 50 gives 195 and -13. Called before Start, both fields are 0
		// and the error path runs.
		if (costsSecure-costsSecure1==208)
			back=costsSecure-145;                
		else
		{
			Numbers.PostError(0);
			back=0;
		}
		return back;
	}
}
