/*
 * Drives a tuning screen where the player browses cars and buys or equips four kinds of upgrade
 * for the car shown. Start lays out every panel from the orthographic camera's extent, builds the
 * items grid and frameGroups, and loads the shown car's saved state. Update then eases the picture
 * strip and the item holders toward target positions, and handles each left click according to the
 * tag of the collider it hits. Owned upgrades are kept per car as bitmasks in itemArray, with the
 * equipped index in activeItemArray, and are read and written through Numbers under keys from
 * Keys.keyArray. ManageItemHit records a selection that a later buy click consumes, and the car
 * index, selected type and selected id are each stored as two offset copies that are checked on
 * every read.
 */
using System.Collections;
using UnityEngine;

public class Tuning : MonoBehaviour 
{
	//player level needed for each car, stored with an offset of 247
	private int[] carLevelNeeded = new int[] {248,248,248,248,255};

	/// <summary>
	/// Sizes itemArray, activeItemArray and the first dimension of items. frameGroups is separately
	/// fixed at four, so the two counts have to agree.
	/// </summary>
	private int numberOfItemTypes = 4;
	/// <summary>
	/// LoadParams colours bits 0 to 3 of each mask, so it reads items[i,j] for these four subtypes
	/// of every type.
	/// </summary>
	private int numberOfItemSubTypes = 4;
	
	//Ray casting
    private RaycastHit hit;
    private Ray ray;
    
    //references
    public Transform tuningTitle;
    public Transform loadingText;
    
    public Transform toLeftButtonGroup;
    public Transform toRightButtonGroup;
    public Transform toRightBox;
    public Transform toLeftBox;
	
	public Transform coverPlaneLeft;
    public Transform coverPlaneRight;
    
    public GameObject[] carPictures;
    public Transform pictureHolder;
    public Transform frameGroup;
    public Transform motorFrameGroup;
    public Transform chassisFrameGroup;
    public Transform batteryFrameGroup;
    public Transform wheelsFrameGroup;
    private Transform[] frameGroups = new Transform[4]; //array of the items above
    
    public Transform motorButtonGroup;
    public Transform chassisButtonGroup;
    public Transform batteryButtonGroup;
    public Transform wheelsButtonGroup;
    public Transform buyButtonGroup;
    public Transform exitButtonGroup;
	
	//Dimensions
	private int currentCar;
	/// <summary>
	/// The car index is never kept plainly. LockCurrentCar writes it into these two fields with
	/// different offsets and UnlockCurrentCar reads it back, so currentCar is only a working copy.
	/// </summary>
	private int currentCar1;
	private int currentCar2;
	/// <summary>
	/// With margin this gives pictureOffset, the distance between neighbouring pictures and the
	/// step taken per click on a car button.
	/// </summary>
	private float pictureScaleX = 25.5f;
	/// <summary>
	/// These give the size of one item button plane, used to grid the buttons and to shift a frame
	/// onto the selected one.
	/// </summary>
	private float buttonPlaneScaleX = 19;
	private float buttonPlaneScaleY = 9.5f;
	private float margin = 2;
	
	//picture control
	private Vector3 pictureHolderPos;
	private Vector3 pictureOffset;
	
	//Item control
	private float motorPos;
	/// <summary>
	/// Together with motorPos, these are the local y targets that Update eases each holder toward.
	/// A target of 0 shows that category, and -itemsOffset moves the holder a full screen height
	/// below.
	/// </summary>
	private float chassisPos;
	private float batteryPos;
	private float wheelsPos;
	private float itemsOffset;

	public Transform motorItemsHolder;
	public Transform chassisItemsHolder;
	public Transform batteryItemsHolder;
	public Transform wheelsItemsHolder;
	
	public TextMesh textBenefit;
	public TextMesh textName;
	public TextMesh textCosts;
	
	public Transform[] itemsMotor;
	public Transform[] itemsChassis;
	public Transform[] itemsBattery;
	public Transform[] itemsWheels;
	
	/// <summary>
	/// Rows are types in the order filled in Start (motor 0, chassis 1, battery 2, wheels 3) and
	/// columns are subtype ids. Shorter rows stay null at their end.
	/// </summary>
	private Transform[,] items;
	
	public TextMesh textGlobalPoints;
	private int globalPoints;
	private int playerLevel;
	
	//keep in mind the last Item selected on the tuning page
	private int lastSelectedType1;
	private int lastSelectedType2;
	private int lastSelectedID1;
	private int lastSelectedID2;

	/// <summary>
	/// Bit j of entry i is set when subtype j of type i is owned by the current car.
	/// activeItemArray holds the equipped subtype index per type.
	/// </summary>
	private int[] itemArray;
	private int[] activeItemArray;
	
	/// <summary>
	/// Order matters here. The car must be locked before LoadParams reads per-car keys, both arrays
	/// and frameGroups must exist before LoadParams uses them, and ChangeCategory must come last
	/// because it reads the loaded active items.
	/// </summary>
	public void Start() 
	{
		LockCurrentCar(0);
		
		itemArray =  new int[numberOfItemTypes];
		activeItemArray = new int[numberOfItemTypes];
		
		// Takes the longest of the four arrays so one rectangular grid can hold them all.
		int arrayLength = 0;
		if(itemsMotor.Length > arrayLength) arrayLength = itemsMotor.Length;
		if(itemsChassis.Length > arrayLength) arrayLength = itemsChassis.Length;
		if(itemsBattery.Length > arrayLength) arrayLength = itemsBattery.Length;
		if(itemsWheels.Length > arrayLength) arrayLength = itemsWheels.Length;
		
		items = new Transform[numberOfItemTypes,arrayLength];

		
		for (int i = 0; i < itemsMotor.Length; i++) items[0,i] = itemsMotor[i];
		for (int j = 0; j < itemsChassis.Length; j++) items[1,j] = itemsChassis[j];
		for (int k = 0; k < itemsBattery.Length; k++) items[2,k] = itemsBattery[k];
		for (int l = 0; l < itemsWheels.Length; l++) items[3,l] = itemsWheels[l];

		frameGroups[0] = motorFrameGroup;
		frameGroups[1] = chassisFrameGroup;
		frameGroups[2] = batteryFrameGroup;
		frameGroups[3] = wheelsFrameGroup;
		
		//positions of billboard parents
		float billboardDepth = 0.08697767f;
		float yCam = Camera.main.orthographicSize;						//position of the top side of the viewport
		// The horizontal half-extent follows from the vertical one and the aspect ratio. For
		// example, size 50 on a 1920 by 1080 screen gives about 88.9 units.
		float xCam = Camera.main.orthographicSize * Screen.width / Screen.height;	//position of the vertical border of the viewport
		Vector3 move = new Vector3(0,80*billboardDepth+margin,0);	//used to shift the buttonGroups
		Vector3 horOffset = new Vector3(-xCam + margin,yCam-margin,0);	//one corner of the viewport
		Vector3 horOffset2 = new Vector3(xCam - margin,yCam-margin,0);	//one corner of the viewport
		pictureOffset = new Vector3(pictureScaleX+margin,0,0);
		
		tuningTitle.position = horOffset;
		loadingText.position = new Vector3(2*7+margin,yCam-margin,0);
		exitButtonGroup.position = horOffset2;
		
		//side covers
		coverPlaneLeft.localScale = new Vector3(25,100,1);
		coverPlaneLeft.localPosition = new Vector3(-xCam,-yCam,1);
		
		coverPlaneRight.localScale = new Vector3(25,100,1);
		coverPlaneRight.localPosition = new Vector3(xCam-25,-yCam,1);
		
		//picture positions
		pictureHolder.localPosition = new Vector3(0,toLeftButtonGroup.position.y-buttonPlaneScaleY+pictureScaleX/2.0f,2);
		Vector3 framePosition = pictureHolder.localPosition;
		frameGroup.localPosition = framePosition + new Vector3(0,0,-1);
		
		LoadCarPictures(pictureOffset,framePosition);
		// LoadCarPictures leaves the holder shifted right by (n-1) offsets, and that shifted spot
		// becomes the resting target showing car 0. Each click to the right subtracts one offset,
		// so with five cars the x target runs from 4 offsets down to 0.
		pictureHolderPos = pictureHolder.localPosition;
		
		//top buttons
		toLeftButtonGroup.position = new Vector3(-xCam+coverPlaneLeft.localScale.x,yCam,0);
		// Each top box spans from its side cover to 14 units short of the screen centre. It is
		// moved by half its size so its corner sits at the group's origin.
		toLeftBox.localScale = new Vector3(xCam-coverPlaneLeft.localScale.x-2*7,28,1);
		toLeftBox.localPosition = new Vector3(toLeftBox.localScale.x/2,-toLeftBox.localScale.y/2,0);
		
		toRightButtonGroup.position = new Vector3(xCam-coverPlaneRight.localScale.x,yCam,0);
		toRightBox.localScale = new Vector3(xCam-coverPlaneRight.localScale.x-2*7,28,1);
		toRightBox.localPosition = new Vector3(-toRightBox.localScale.x/2,-toRightBox.localScale.y/2,0);
		
		//positions of the item buttons
		Vector3 parentSpaceForButton = new Vector3(0,14.25f,0); //vertical space in local coordinates occupied
		Vector3 nextCategory = new Vector3(0,5,0);
		// The four category buttons are stacked downward from the top left corner, each 14.25
		// units below the one before.
		motorButtonGroup.position = horOffset - 2*move - nextCategory - parentSpaceForButton;
		chassisButtonGroup.position = horOffset - 2*move - nextCategory - 2*parentSpaceForButton;
		batteryButtonGroup.position = horOffset - 2*move - nextCategory - 3*parentSpaceForButton;
		wheelsButtonGroup.position = horOffset - 2*move - nextCategory - 4*parentSpaceForButton;		
		
		// Twice the half-height is one full view height, enough to slide a hidden holder
		// completely out of sight.
		itemsOffset = yCam*2;
		
		SetLocalY(motorItemsHolder, 0);
		SetLocalY(chassisItemsHolder, -itemsOffset);
		SetLocalY(batteryItemsHolder, -itemsOffset);
		SetLocalY(wheelsItemsHolder, -itemsOffset);
		
		motorPos = 0;
		chassisPos = -itemsOffset;
		batteryPos = -itemsOffset;
		wheelsPos = -itemsOffset;
		
		// All four grids share the same width (screen width minus both side covers) and the same
		// top height; they differ only by the holder they are parented to.
		PlaceItems(itemsMotor, 2*xCam-2*coverPlaneLeft.localScale.x,motorButtonGroup.position.y, xCam);
		PlaceItems(itemsChassis, 2*xCam-2*coverPlaneLeft.localScale.x,motorButtonGroup.position.y, xCam);
		PlaceItems(itemsBattery, 2*xCam-2*coverPlaneLeft.localScale.x,motorButtonGroup.position.y, xCam);
		PlaceItems(itemsWheels, 2*xCam-2*coverPlaneLeft.localScale.x,motorButtonGroup.position.y, xCam);
		
		LoadParams();
		
		
		//global score
		globalPoints = Global.LoadGlobalPoints();
		textGlobalPoints.transform.position = new Vector3(-xCam+coverPlaneLeft.localScale.x+margin,-yCam,0);
		playerLevel = Global.LoadPlayerLevel();
		textGlobalPoints.text = "You have " + globalPoints + " Credits, lvl "+ playerLevel;
		
		textBenefit.transform.position = new Vector3(-xCam+coverPlaneLeft.localScale.x+margin,-yCam+move.y,0);
		textName.transform.position = new Vector3(-xCam+coverPlaneLeft.localScale.x+margin,-yCam+2*move.y,0);
		textName.text = "";
		textBenefit.text = "";
		textCosts.transform.position = new Vector3(xCam-coverPlaneRight.localScale.x-margin,-yCam+2*move.y,0);
		
		//position of the buy button
		buyButtonGroup.position = new Vector3(xCam-margin,-yCam+3*move.y,0);
		textCosts.text = "";
		
		ChangeCategory(itemType.motor);
	}
	
	public void Update() 
	{	
		// Lerping by 3 * deltaTime closes a fixed share of the remaining gap each frame, about 5
		// percent at 60 fps, so changed targets animate and slow down near the end instead of
		// jumping.
		SetLocalX(pictureHolder, Mathf.Lerp(pictureHolder.localPosition.x, pictureHolderPos.x, 3 * Time.deltaTime));
		SetLocalY(motorItemsHolder, Mathf.Lerp(motorItemsHolder.localPosition.y, motorPos, 3 * Time.deltaTime));
		SetLocalY(chassisItemsHolder, Mathf.Lerp(chassisItemsHolder.localPosition.y, chassisPos, 3 * Time.deltaTime));
		SetLocalY(batteryItemsHolder, Mathf.Lerp(batteryItemsHolder.localPosition.y, batteryPos, 3 * Time.deltaTime));
		SetLocalY(wheelsItemsHolder, Mathf.Lerp(wheelsItemsHolder.localPosition.y, wheelsPos, 3 * Time.deltaTime));
		
		//mouse
		if (Input.GetMouseButtonDown(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Only the nearest collider counts, and its tag picks the action below; a miss does
            // nothing.
            if (Physics.Raycast(ray, out hit))
            {
            	string hitTag;
            	hitTag = hit.transform.tag;
            	if(hitTag == "toLeft") //left car button
            	{
            		pictureHolderPos.x += pictureOffset.x; //shift car picture
            		pictureHolderPos.x = Mathf.Clamp(pictureHolderPos.x, -pictureOffset.x*(carPictures.Length-1), pictureOffset.x*(carPictures.Length-1));
					
					// The index is read from the offset pair, stepped, clamped to the picture
					// range and locked again, so clicking left while at car 0 stays at car 0.
					currentCar = UnlockCurrentCar();
					currentCar--;
					currentCar = Mathf.Clamp(currentCar, 0, carPictures.Length-1);
					LockCurrentCar(currentCar);
					
					//car 2 can not have wheels
					if(currentCar == 1)
					{
						wheelsButtonGroup.gameObject.SetActive(false);
						
						motorPos = 0;
						chassisPos = -itemsOffset;
						batteryPos = -itemsOffset;
						wheelsPos = -itemsOffset;
					}
					else
					{
						wheelsButtonGroup.gameObject.SetActive(true);
						
						motorPos = 0;
						chassisPos = -itemsOffset;
						batteryPos = -itemsOffset;
						wheelsPos = -itemsOffset;
					}
					
					playerLevel = Global.LoadPlayerLevel();
					
					// Stored requirements carry the 247 offset, so 255 means level 8. A car above
					// the player's level hides all category and item buttons and shows only the
					// required level.
					if(carLevelNeeded[currentCar]-247 <= playerLevel) //check if current player level from playerprefs is high enough
					{
						ActivateItems(true, currentCar);
						// Reloads the masks for the newly locked car before ChangeCategory reads
						// its active motor item.
						LoadParams();
						ChangeCategory(itemType.motor);
						textCosts.text = ""; //avoid messing with texCosts
					}
					else
					{
						ActivateItems(false, currentCar);
						textName.text = "Car needs player level: " + (carLevelNeeded[currentCar]-247).ToString();
						textBenefit.text = "";
						textCosts.text = "";
					}
            	}
            	else if(hitTag == "toRight") //right car button
            	{
            		pictureHolderPos.x -= pictureOffset.x; //shift car picture
            		pictureHolderPos.x = Mathf.Clamp(pictureHolderPos.x, 0, pictureOffset.x*(carPictures.Length-1));
					
					currentCar = UnlockCurrentCar();
					currentCar++;
					currentCar = Mathf.Clamp(currentCar, 0, carPictures.Length-1);
					LockCurrentCar(currentCar);
					
					//car 2 can not have wheels
					if(currentCar == 1)
					{
						wheelsButtonGroup.gameObject.SetActive(false);
						
						motorPos = 0;
						chassisPos = -itemsOffset;
						batteryPos = -itemsOffset;
						wheelsPos = -itemsOffset;
					}
					else
					{
						wheelsButtonGroup.gameObject.SetActive(true);
						
						motorPos = 0;
						chassisPos = -itemsOffset;
						batteryPos = -itemsOffset;
						wheelsPos = -itemsOffset;
					}
					
					if(carLevelNeeded[currentCar]-247 <= playerLevel)
					{
						ActivateItems(true, currentCar);
						LoadParams();
						ChangeCategory(itemType.motor);
						textCosts.text = ""; //avoid messing with texCosts
					}
					else
					{
						ActivateItems(false, currentCar);
						textName.text = "Car needs player level: " + (carLevelNeeded[currentCar]-247).ToString();
						textBenefit.text = "";
						textCosts.text = "";
					}
            	}
            	else if(hitTag == "tuningMotor") //fade tuning parts in and out
            	{
					// Only the chosen category's holder gets target 0; the others go down by
					// itemsOffset, and Update animates both moves.
					motorPos = 0;
					chassisPos = -itemsOffset;
					batteryPos = -itemsOffset;
					wheelsPos = -itemsOffset;

            		ChangeCategory(itemType.motor);
            	}
            	else if(hitTag == "tuningChassis")
            	{
					motorPos = -itemsOffset;
					chassisPos = 0;
					batteryPos = -itemsOffset;
					wheelsPos = -itemsOffset;
            		
            		ChangeCategory(itemType.chassis);
            	}
            	else if(hitTag == "tuningBattery")
            	{
            		motorPos = -itemsOffset;
					chassisPos = -itemsOffset;
					batteryPos = 0;
					wheelsPos = -itemsOffset;
            		
            		ChangeCategory(itemType.battery);
            	}
            	else if(hitTag == "tuningWheels")
            	{
            		motorPos = -itemsOffset;
					chassisPos = -itemsOffset;
					batteryPos = -itemsOffset;
            		
            		ChangeCategory(itemType.wheels);
            		
					wheelsPos = 0;
            	}
            	else if(hitTag == "tuningItem") //activate, unlock or buy an item
            	{
            		// The tag sits on a child of the item, so the Item component carrying type and
            		// id is read from the hit transform's parent.
            		ManageItemHit( hit.transform.parent.GetComponent<Item>().type, hit.transform.parent.GetComponent<Item>().id);
            	}
            	else if(hitTag == "buyItem") //buy an item
            	{
            		BuyItem();
            		// Re-reads the saved masks so the newly bought button turns white and the
            		// frames are placed again.
            		LoadParams();
            	}
            	else if(hitTag == "exitButton") //leave Tuning, back to level 0
            	{
            		loadingText.gameObject.SetActive(true);
            		// The 0.5 s wait in LoadLevel lets the loading text render before the blocking
            		// level load; the Escape path below skips showing the text.
            		StartCoroutine(LoadLevel(0));
            	}
            	
            }
        }
        
        //back button on Android handheld
        if (Input.GetKeyDown(KeyCode.Escape)) StartCoroutine(LoadLevel(0));
		
	}
	
	private void SetLocalX(Transform target, float x)
	{
		// localPosition returns a Vector3 struct copy, so one axis is changed on the copy and then
		// assigned back.
		Vector3 position = target.localPosition;
		position.x = x;
		target.localPosition = position;
	}
	
	private void SetLocalY(Transform target, float y)
	{
		Vector3 position = target.localPosition;
		position.y = y;
		target.localPosition = position;
	}
	
	private void LoadCarPictures(Vector3 offset, Vector3 init)
	{	
		// Each clone is created at init and then parented, and the holder moves right by one
		// offset after every clone except index 0. This carries the earlier clones along, so
		// picture i ends i offsets right of picture 0.
		for (int i = carPictures.Length - 1; i >= 0; i--) 
		{
			GameObject clone2 = (GameObject)Instantiate (carPictures[i], init, Quaternion.identity);
			clone2.transform.parent = pictureHolder;
			
			if(i>0) pictureHolder.localPosition += offset; //empty slots
			
		}
	}
	
	private IEnumerator LoadLevel(int level) 
	{
        yield return new WaitForSeconds (0.5f); //allow display of loading text while blocking...
        Application.LoadLevel (level);
    }
	
	//places the button planes of the item buttons
	private void PlaceItems(Transform[] items, float width, float height, float screenWidth)
	{	
		// Five equal gaps surround four buttons per row. For example, width 110 gives horSpace
		// (110-76)/5 = 6.8 and a column step of 25.8, starting 48.2 left of centre.
		float horSpace = (width-4*buttonPlaneScaleX)/5.0f;
		float rowSpace = buttonPlaneScaleX+horSpace;
		int row = 0;
		int column = 0;
		Vector3 start = new Vector3(-width/2+horSpace,height,0);
		Vector3 shift = start;
		
		float vertSpace = buttonPlaneScaleY + margin;
		
		for(int i = 0; i < items.Length; i++)
		{
			// When column would reach 4, it wraps to 0 and a new row starts one button height plus
			// margin lower; for example, i = 4 goes to row 1, column 0.
			column = i - 4*row;
			if(column > 3)
			{
				column-=4;
				row++;
			}
			
			shift = start + new Vector3(column*rowSpace,-row*vertSpace);
			
			items[i].localPosition = shift;
		}
	}
	
	private void LoadParams()
	{
		LoadItemArrays();
		
		//check if any upgrade level is zero. If, set it to 1 and use it
		for (int i = 0; i < itemArray.Length; i++) 
		{
			// An empty mask means nothing was saved. Setting bit 0 marks the first subtype owned
			// and equipped, so every type always has a usable item; this change stays in memory
			// until SaveItemArrays runs.
			if(itemArray[i] == 0)
			{
				itemArray[i] = 1;
				activeItemArray[i] = 0;
			}
		}
		
		for (int i = 0; i < itemArray.Length; i++) 
		{
			//activate the icons for bought items
			for (int j = 0; j < numberOfItemSubTypes; j++) 
			{
				// Owned items are white and others gray; for example, mask 5 (binary 101) shows
				// subtypes 0 and 2 as owned.
				if((itemArray[i] & 1<<j) != 0)	
					items[i,j].GetComponent<Item>().buttonPlane.renderer.material.color = Color.white;
				else
					items[i,j].GetComponent<Item>().buttonPlane.renderer.material.color = Color.gray;
			}
			// Moves the type's frame by half a button from the equipped button's position, so it
			// sits on that button.
			frameGroups[i].position = items[i,activeItemArray[i]].position + new Vector3(buttonPlaneScaleX/2.0f, -buttonPlaneScaleY/2.0f, 0);
		}
	}
	
	private void ManageItemHit(itemType type, int id)
	{
		buyButtonGroup.gameObject.SetActive(false); //do not show buy button on a new item
		
		//write text
		textName.text = items[(int)type,id].GetComponent<Item>().textName;
		textBenefit.text = items[(int)type,id].GetComponent<Item>().textBenefit;

		//activate if bought
		if((itemArray[(int)type] & 1<<(id&31)) != 0)
		{
			// An owned item is simply equipped and saved at once, and nothing is charged.
			activeItemArray[(int)type] = id;
			frameGroups[(int)type].position = items[(int)type,id].position + new Vector3(buttonPlaneScaleX/2.0f,-buttonPlaneScaleY/2.0f,0);
			
			SaveItemArrays();
			textCosts.text = ""; //no costs on already bought items
		}
		else
		{
			//read the playerlevel
			playerLevel = Global.LoadPlayerLevel();
			
			//display cost
			textCosts.text = "Credits: " + items[(int)type,id].GetComponent<Item>().GetCosts().ToString("0")+"\nMin lvl: "+ (id)*4;
			
			//buy mode (but only with enough credits)
			globalPoints = Global.LoadGlobalPoints();
			// Buying needs enough credits for the cost, the next lower subtype already owned, and
			// a player level of at least four times the id; for example, id 2 needs level 8 and
			// subtype 1. Otherwise only the cost and minimum level are shown.
			if((globalPoints >= items[(int)type,id].GetComponent<Item>().GetCosts()) && ((itemArray[(int)type] & 1<<(id-1&31)) != 0) && (playerLevel >= id*4))
			{
				buyButtonGroup.gameObject.SetActive(true);
				
				//keep in mind the last selected item
				LockLastSelectedType((int)type);
				// The selection is stored so that the later buy click, which carries no type or
				// id, knows which item to buy.
				LockLastSelectedID(id);
			}
		}
	}
	
	//buy an item
	private void BuyItem()
	{
		// If either offset pair fails its check, the unlock call reports PostError(0) and returns
		// 0.
		int t = UnlockLastSelectedType();
		int i = UnlockLastSelectedID();
		
		//buy item
		itemArray[t] |= 1<<(i&31);
		// The mask is saved first; after that the cost is taken from freshly loaded credits and
		// the new total is saved.
		SaveItemArrays();
		
		//update player score
		globalPoints = Global.LoadGlobalPoints();
		globalPoints -= items[t,i].GetComponent<Item>().GetCosts();
		Global.SaveGlobalPoints(globalPoints);
		playerLevel = Global.LoadPlayerLevel();
		textGlobalPoints.text = "You have " + globalPoints + " RCS, lvl "+ playerLevel;
		
		//we can leave buy mode now
		buyButtonGroup.gameObject.SetActive(false);
	}
	
	//match text to shown category
	private void ChangeCategory(itemType type)
	{
		// Shows the texts of the equipped item of the type, so activeItemArray must already be
		// loaded.
		textName.text = items[(int)type,activeItemArray[(int)type]].GetComponent<Item>().textName;
		textBenefit.text = items[(int)type,activeItemArray[(int)type]].GetComponent<Item>().textBenefit;
	}
	
	//load which items of each type are bought and which one is active
	private void LoadItemArrays()
	{	
		//which car type is active
		 currentCar = UnlockCurrentCar();

		// Each car's key list holds two keys per value: with four types, keys 0 to 7 address the
		// masks and keys 8 to 15 address the active indices.
		for (int i = 0; i < itemArray.Length; i++)
		{
			//if the ints are still unintialized they are -1 thus taken as locked 
			itemArray[i] = Numbers.GetInt(Keys.keyArray[currentCar][2*i], Keys.keyArray[currentCar][2*i+1]);
			
			if(itemArray[i] == -1) itemArray[i] = 0; 
			
			//get which item version is active
			activeItemArray[i] = Numbers.GetInt(Keys.keyArray[currentCar][2*i + 2*itemArray.Length], Keys.keyArray[currentCar][2*i+1 + 2*itemArray.Length]);
			
			if(activeItemArray[i] == -1) activeItemArray[i] = 0;
		}
	}
	
	//save the current state of items and their active item type
	private void SaveItemArrays()
	{	
		//which car type is active
		 currentCar = UnlockCurrentCar();
		 
		for (int i = 0; i < itemArray.Length; i++) 
		{
			// Uses the same key layout as LoadItemArrays, for the car read from the offset pair.
			Numbers.SetInt(Keys.keyArray[currentCar][2*i], Keys.keyArray[currentCar][2*i+1], itemArray[i]);
			Numbers.SetInt(Keys.keyArray[currentCar][2*i + 2*itemArray.Length], Keys.keyArray[currentCar][2*i+1 + 2*itemArray.Length], activeItemArray[i]);
		}
	}
	
	//these two function must use different functions to save
	private void LockLastSelectedType(int lastSelected)
	{
		// The type is kept twice with offsets +163 and -78, so the two copies always differ by 241
		// while neither is changed alone.
		lastSelectedType1 = lastSelected + 163;
		lastSelectedType2 = lastSelected - 78;
	}
	
	private int UnlockLastSelectedType()
	{
		int unlocked;
		
		// A difference other than 241 means the copies disagree; PostError(0) is then called and
		// type 0 is used.
		if(lastSelectedType1 - lastSelectedType2 == 241)
		{
			unlocked = lastSelectedType1 - 163;
		}
		else
		{
			Numbers.PostError(0);
			unlocked = 0;
		}
		
		return unlocked;
	}
	
	//these two function must use different functions to save
	private void LockLastSelectedID(int lastSelected)
	{
		// Same scheme as the type: offsets +128 and -145, checked for a difference of 273.
		lastSelectedID1 = lastSelected + 128;
		lastSelectedID2 = lastSelected - 145;
	}
	
	private int UnlockLastSelectedID()
	{
		int unlocked;
		
		if(lastSelectedID1 - lastSelectedID2 == 273)
		{
			unlocked = lastSelectedID1 - 128;
		}
		else
		{
			Numbers.PostError(0);
			unlocked = 0;
		}
		
		return unlocked;
	}
	
	//these two function must use different functions to save
	private void LockCurrentCar(int curr)
	{
		// Same scheme again, with offsets +158 and -173, checked for a difference of 331; a failed
		// check falls back to car 0.
		currentCar1 = curr + 158;
		currentCar2 = curr - 173;
	}
	
	private int UnlockCurrentCar()
	{
		int unlocked;
		
		if(currentCar1 - currentCar2 == 331)
		{
			unlocked = currentCar1 - 158;
		}
		else
		{
			Numbers.PostError(0);
			unlocked = 0;
		}
		
		return unlocked;
	}
	
	private void ActivateItems(bool isActive, int currentCar)
	{
		motorButtonGroup.gameObject.SetActive(isActive);
		chassisButtonGroup.gameObject.SetActive(isActive);
		batteryButtonGroup.gameObject.SetActive(isActive);
		// Car 1 never shows the wheels category, even when it is unlocked.
		wheelsButtonGroup.gameObject.SetActive(isActive && !(currentCar == 1));
		// The buy button belonged to an item of the car shown before.
		buyButtonGroup.gameObject.SetActive(false);
		
		motorItemsHolder.gameObject.SetActive(isActive);
		chassisItemsHolder.gameObject.SetActive(isActive);
		batteryItemsHolder.gameObject.SetActive(isActive);
		wheelsItemsHolder.gameObject.SetActive(isActive);
	}
}
