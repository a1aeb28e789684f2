/*
 * Keeps a picker item's index as two offset copies. UnLockNumber returns the index when the copies
 * differ by 431; otherwise it calls Numbers.PostError(0) and returns 0.
 */
using System;
using UnityEngine;

[Serializable]
public class PickerBox : MonoBehaviour
{
	private int numberSecure;

	private int numberSecure1;

	public void LockNumber(int nr)
	{
		// Index 3 stores 260 and -171, and 260-(-171) = 431.
		this.numberSecure = nr + 257;
		this.numberSecure1 = nr - 174;
	}

	public int UnLockNumber()
	{
		int result;
		if (this.numberSecure - this.numberSecure1 == 431)
		{
			result = this.numberSecure - 257;
		}
		else
		{
			Numbers.PostError(0);
			result = 0;
		}
		return result;
	}
}
