/*
 * Runs a screen where the player spends saved credits to raise their player level. Start places
 * the text meshes and buttons relative to the orthographic camera's visible area and loads the
 * level and credits through Global. CheckPoints shows the buy button only when the player can
 * afford the next level and is below the cap. Update raycasts each click: the buy button spends
 * credits and saves both values, and the exit button returns to scene 0.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MoreStats : MonoBehaviour
{
	private RaycastHit hit;

	private Ray ray;

	private int globalPoints;

	private int playerLevel;

	/// <summary>
	/// The level cap is kept as two offset copies. LockMaxPlayerLevel writes max-512 here and
	/// max+244 in maxPlayerLevelSecure2, so a cap of 10 gives -502 and 254.
	/// </summary>
	public int maxPlayerLevelSecure1;

	public int maxPlayerLevelSecure2;

	public Transform statsTitle;

	public TextMesh globalPointsText;

	public TextMesh currentLevelText;

	public TextMesh costNextLevelText;

	public TextMesh helpText;

	public Transform loadingText;

	private float margin = 2f;

	public Transform buyLevelGroup;

	public Transform buyLevelPlane;

	public Transform exitButtonGroup;

	public void Start()
	{
		LockMaxPlayerLevel(10);
		// halfWidth is the visible half-width in world units: orthographicSize 5 on a 16:9 screen
		// gives 5*16/9 ≈ 8.89. Rows are one 80-unit line scaled by textScale plus the margin,
		// about 6.96+2 = 8.96 units apart.
		float textScale = 0.08697767f;
		float orthographicSize = Camera.main.orthographicSize;
		float halfWidth = Camera.main.orthographicSize * Screen.width / Screen.height;
		float rowSpacing = 80f * textScale + this.margin;
		this.statsTitle.position = new Vector3(-halfWidth + this.margin, orthographicSize - this.margin, 0f);
		this.exitButtonGroup.position = new Vector3(halfWidth - this.margin - 19f, orthographicSize - this.margin - 9.5f, 0f);
		this.currentLevelText.transform.position = new Vector3(-halfWidth + this.margin, orthographicSize / 2f, 0f);
		this.costNextLevelText.transform.position = new Vector3(-halfWidth + this.margin, orthographicSize / 2f - rowSpacing, 0f);
		this.globalPointsText.transform.position = new Vector3(-halfWidth + this.margin, orthographicSize / 2f - 2f * rowSpacing, 0f);
		this.helpText.transform.position = new Vector3(-halfWidth + this.margin, -orthographicSize + this.margin, 0f);
		// The buy group sits one row below the credits text. It is lowered by half its plane's
		// height plus the margin so that its top edge clears the text.
		this.buyLevelGroup.position = new Vector3(0f, orthographicSize / 2f - 3f * rowSpacing - 0.5f * this.buyLevelPlane.localScale.y - this.margin, 0f);
		this.loadingText.position = new Vector3(0f, orthographicSize - this.margin, 0f);
		this.playerLevel = Global.LoadPlayerLevel();
		this.globalPoints = Global.LoadGlobalPoints();
		this.CheckPoints();
		this.globalPointsText.text = "You have " + this.globalPoints + " Credits";
		this.currentLevelText.text = "Your Level: " + this.playerLevel;
		this.costNextLevelText.text = "Next level costs " + this.GetNextLevelCosts() + " Credits";
		// This checks the literal 10, which is the same value passed to LockMaxPlayerLevel.
		// CheckPoints shows the same text by way of GetUnlockedmaxPlayerLevel.
		if (this.playerLevel == 10)
		{
			this.costNextLevelText.text = "You reached player level limit";
		}
	}

	public void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			this.ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(this.ray, out this.hit))
			{
				string tag = this.hit.transform.tag;
				if (!(tag == "buyLevel"))
				{
					if (tag == "exitButton")
					{
						this.loadingText.gameObject.SetActive(true);
						StartCoroutine(this.LoadLevel(0));
					}
				}
				else
				{
					// Both values are reloaded from storage before spending. The cost is read
					// before the increment, so the player pays for the current level: going from
					// level 3 to 4 costs 90 credits.
					this.globalPoints = Global.LoadGlobalPoints();
					this.playerLevel = Global.LoadPlayerLevel();
					this.globalPoints -= this.GetNextLevelCosts();
					this.playerLevel++;
					Global.SaveGlobalPoints(this.globalPoints);
					Global.SavePlayerLevel(this.playerLevel);
					this.globalPointsText.text = "You have " + this.globalPoints + " Credits";
					this.currentLevelText.text = "Current Player level: " + this.playerLevel;
					this.costNextLevelText.text = "Next level costs: " + this.GetNextLevelCosts();
					// Re-evaluates whether the buy button stays visible at the new level and cost.
					this.CheckPoints();
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(0);
		}
	}

	private int GetNextLevelCosts()
	{
		// Cost grows with the square of the level: level 1 costs 10, level 4 costs 160 and level
		// 10 costs 1000.
		return this.playerLevel * this.playerLevel * 10;
	}

	private void CheckPoints()
	{
		if ((object)this != null)
		{
			if (this.globalPoints >= this.GetNextLevelCosts() && this.playerLevel < this.GetUnlockedmaxPlayerLevel())
			{
				this.buyLevelGroup.gameObject.SetActive(true);
			}
			else
			{
				this.buyLevelGroup.gameObject.SetActive(false);
			}
			if (this.playerLevel == this.GetUnlockedmaxPlayerLevel())
			{
				this.costNextLevelText.text = "You reached player level limit";
			}
		}
		else
		{
			Numbers.PostError(0);
		}
	}

	private bool CheckMaxPlayerLevel()
	{
		// For any max passed to LockMaxPlayerLevel, (max-512)-(max+244) is -756.
		return this.maxPlayerLevelSecure1 - this.maxPlayerLevelSecure2 == -756;
	}

	private int GetUnlockedmaxPlayerLevel()
	{
		// Undoes the offset on the first copy: (10-512)+512 = 10.
		return this.maxPlayerLevelSecure1 + 512;
	}

	private void LockMaxPlayerLevel(int max)
	{
		this.maxPlayerLevelSecure1 = max - 512;
		this.maxPlayerLevelSecure2 = max + 244;
	}

	private IEnumerator LoadLevel(int level)
	{
		// The half-second wait lets the loading text, activated on click, render before the scene
		// switches.
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(level);
	}
}
