/*
 * Runs one puzzle scene. Start either builds a fixed tutorial board or sizes a random board from
 * ApplicationModel.Diff. For a random board, GenerateLevel fills the shared Map grid and
 * SpawnLevel turns it into tile prefabs. GenerateLevel walks from a random start cell to empty
 * cells in the same row or column, changing exactly one of shape or color per step, so the walk
 * order is a solution path. UpdateMoves and CheckPossibleMoves compare TilesVisited with
 * TilesTotal to detect a win, or count reachable tiles to detect a dead end. Wins update streaks,
 * PlayerPrefs flags and achievements, and button handlers reset, undo or reload scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class _GameManager : MonoBehaviour {

	//initialize strings for achievement/leaderboard ids
	private const string ClientID = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";
	/// <summary>
	/// Read only by OnLeaderBoardsLoaded, which looks the board up on both the iOS and the Google
	/// Play manager.
	/// </summary>
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	private const string PRIME_ACHIEVEMENT = "YOUR_PRIME_ACHIEVEMENT_ID";
	private const string DAMNHARD_ACHIEVEMENT = "YOUR_DAMNHARD_ACHIEVEMENT_ID";
	private const string THATSEASY_ACHIEVEMENT = "YOUR_THATSEASY_ACHIEVEMENT_ID";
	private const string SEENALL_ACHIEVEMENT = "YOUR_SEENALL_ACHIEVEMENT_ID";
	private const string HOWDIDYOU_ACHIEVEMENT = "YOUR_HOWDIDYOU_ACHIEVEMENT_ID";
	/// <summary>
	/// Reported from SpawnLevel when ApplicationModel.LevelsPassed is exactly 50 as a board is
	/// created.
	/// </summary>
	private const string TIMEATTACKED_ACHIEVEMENT = "YOUR_TIMEATTACKED_ACHIEVEMENT_ID";
	private const string AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT = "YOUR_AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT_ID";
	private const string LEADERBOARD_NAME = "leaderboard_timeattack";
	
	//initialize public gameobjects
	public GameObject PlayerObject;
	public bool TrailerMode;
	/// <summary>
	/// TilesVisited equal to TilesTotal is the win test used by UpdateMoves, TellPlayerToUndo,
	/// CheckPossibleMoves and Reset.
	/// </summary>
	public int TilesTotal;
	public int TilesVisited;
	public GameObject VictoryLabel;
	public GameObject NoMoreMovesLabel;
	public UILabel MovesLabel;
	public bool Premade;
	public bool Tutorial;
	
	//initialize tile prefabs
	public GameObject SquareTile;
	public GameObject CircleTile;
	public GameObject TriangleTile;
	
	//game dimensions
	public int width;
	public int height;
	public int possibleshapes;
	public int possiblecolors;
	/// <summary>
	/// Indexed as Map[x, y], matching the spawn position (x*1.5, 0, y*1.5). A myColor of 99 marks
	/// an empty cell that SpawnLevel skips and GenerateLevel may step into.
	/// </summary>
	private MapStruct[,] Map;

	//camera in scene
	public GameObject myCamera;
	public HUDText NotifText;
	
	//generation logic --- controls when shape changes happen
	private int changedShapeStep;
	/// <summary>
	/// Shape of the most recently generated cell. changedShapeStep above counts color changes since
	/// the last shape change; as a field it is not reset at the top of GenerateLevel.
	/// </summary>
	private int previousShape;
	
	
	//notification popups
	public GameObject ColorWrong;
	public GameObject ShapeWrong;
	public GameObject NoDiagonal;
	public GameObject YesHorizontal;
	public GameObject TalkPlane;
	public GameObject NotBlack;
	public GameObject NotBlue;
	public GameObject NotGreen;
	public GameObject NotRed;
	public GameObject NotYellow;

	public GameObject NotCircle2;
	public GameObject NotCircle3;
	public GameObject NotCircle4;
	public GameObject NotCircle5;
	public GameObject NotSquare2;
	public GameObject NotSquare3;
	public GameObject NotSquare4;
	public GameObject NotSquare5;
	public GameObject NotTriangle;

	public GameObject TopButtons;

	public GameObject TutorialTop;
	public GameObject TutorialBottom;
	public GameObject TutorialLevel0;
	public GameObject TutorialLevel1;
	public GameObject TutorialLevel2;
	public GameObject TutorialLevel3;
	
	public GameObject UndoCant;

	public GameObject HidingTile;
	public _TilePuzzle HidingTP;

	public int TutorialLevelTest;

	public GameObject EasyIcon;
	public GameObject MediumIcon;
	public GameObject HardIcon;
	public GameObject DamnIcon;
	public GameObject TapIcon;

	public GameObject TryNewDifficulty;
	
	public UILabel TutorialLabel;
	
	public Countly myCountly;
	
	//some struct fields
	public struct MapStruct
	{
		/// <summary>
		/// A value of 99 in myColor or myShape means no tile. StartTile and HidingTile are copied
		/// onto the spawned _TilePuzzle by SpawnLevel.
		/// </summary>
		public int myColor;
		public int myShape; 
		public bool StartTile;
		public bool HidingTile;
	};
	
	/// <summary>
	/// Premade scenes return at once, so nothing is generated, no plugin listeners are registered
	/// and myCountly keeps its inspector value.
	/// </summary>
	void Start () {
		if(Premade == true){
			return;
		}

		//increment played game stat
		if(ApplicationModel.ShowTutorial == true){
			Tutorial = true;
		}
		else{
			// Cycles a per-game counter. A value of 15 or more wraps to 0, and the increment below
			// then makes it 1, so it runs 1 to 15. At exactly 7, a player who never changed
			// difficulty and is not in time attack sees the TryNewDifficulty prompt.
			if(ApplicationModel.PlayedWithoutAds >= 15){
				ApplicationModel.PlayedWithoutAds = 0;
			}
			else{
				if(ApplicationModel.PlayedWithoutAds == 7){
					int MovedYet = PlayerPrefs.GetInt ("HasChangedDiffBefore");
				
					if(MovedYet == 0 && ApplicationModel.TimeAttackStarted == false){
						TryNewDifficulty.SetActive(true);
					}
				}
			}
			// Both branches add one. The first also records that a game has been played, which
			// happens on the first game and after each wrap.
			if(ApplicationModel.PlayedWithoutAds == 0){
				ApplicationModel.PlayedGameYet = true;
				ApplicationModel.PlayedWithoutAds = ApplicationModel.PlayedWithoutAds + 1;
			}
			else{
				ApplicationModel.PlayedWithoutAds = ApplicationModel.PlayedWithoutAds + 1;
			}
		}
	
		// Level 0 needs both TutorialLevel and TutorialLevelTest at 0, while later levels match
		// either value, so the lowest matching level wins. For example, with TutorialLevel 3 and
		// TutorialLevelTest 1, level 1 is shown. SpawnTutorial repeats the same chain, so the two
		// must stay in step.
		if(Tutorial == true){
			//initialize the correct level for the tutorial
			if(ApplicationModel.TutorialLevel == 0 && (TutorialLevelTest == 0)){
				TapIcon.SetActive(true);
				TutorialLevel0.SetActive(true);
				TutorialLabel.text = Language.Get ("SAME_SHAPE_COLOR");	
			}
			else if(ApplicationModel.TutorialLevel == 1 || (TutorialLevelTest == 1)){
				TutorialLevel1.SetActive(true);
				TutorialLabel.text = Language.Get ("SAME_SHAPE_COLOR");	
			}
			else if(ApplicationModel.TutorialLevel == 2 || (TutorialLevelTest == 2)){
				TutorialLevel2.SetActive(true);
				TutorialLabel.text = Language.Get ("SAME_SHAPE_COLOR");
			}
			else if(ApplicationModel.TutorialLevel == 3 || (TutorialLevelTest == 3)){
				TutorialLevel3.SetActive(true);
				TutorialLabel.text = Language.Get ("HORIZONTAL");
			}
			else if(ApplicationModel.TutorialLevel == 4 || (TutorialLevelTest == 4)){
				TutorialTop.SetActive(true);
				TutorialBottom.SetActive(true);
				TutorialLabel.text = Language.Get ("OBJECTIVE");
			}
			
			//turn off buttons and populate
			TopButtons.SetActive(false);
			// Returning here skips listener registration, the connection start and the Countly
			// lookup for tutorial boards.
			SpawnTutorial();
			return;
		}
		else{
			//construct generic level
			SetLevelToDiff();
			// SetLevelToDiff must run before Map is allocated, because it overwrites width and
			// height for Diff 2 to 6. Diff 0 and 1 keep the inspector sizes.
			ShowDifficultyOnScreen ();
			Map = new MapStruct[width, height];
		    // Every cell starts at 99 so GenerateLevel can tell unvisited cells apart; the struct
		    // default of 0 would read as a real color and shape.
		    for(int j = 0; j < height; j++) { 
				for(int i = 0; i < width; i++) {
					
				Map[i,j].myColor = 99;
				Map[i,j].myShape = 99;
				}
			} 
			GenerateLevel();
			SpawnLevel();
			// Clicks are enabled only after the board has been spawned.
			ApplicationModel.CanClick = true;
		}
		
		//google plugin event listeners
		Singleton<IOSGooglePlayConnection>.instance.addEventListener("player_connected", new EventHandlerFunction (this.OnPlayerConnected));
		// OnDestroy removes these again, together with listeners on GooglePlayConnection and
		// GooglePlayManager that are not added here.
		Singleton<IOSGooglePlayConnection>.instance.addEventListener("player_disconnected", new EventHandlerFunction (this.OnPlayerDisconnected));
		Singleton<IOSGooglePlayManager>.instance.addEventListener("achievement_updated", new DataEventHandlerFunction (this.OnAchivmentUpdated));			
		Singleton<IOSGooglePlayManager>.instance.addEventListener("achievement_unlocked", new DataEventHandlerFunction (this.OnAchivmentUnlocked));			
		Singleton<IOSGooglePlayManager>.instance.addEventListener ("player_loaded", new DataEventHandlerFunction (this.OnPlayerInfoLoaded));
		Singleton<IOSGooglePlayManager>.instance.addEventListener ("score_submited", new DataEventHandlerFunction (this.OnScoreSubmited));
	
		// If the connection is already up, the connected handler runs directly so the player is
		// still loaded.
		if(IOSGooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			OnPlayerConnected();
		}
		
		Singleton<IOSGooglePlayConnection>.instance.start (ClientID);
		
		// myCountly is set only on this generic path. BeatTheLevel and UpdateMoves check it for
		// null before posting events.
		myCountly = GameObject.FindWithTag("Countly").GetComponent<Countly>();
	}
	
	//shows current difficulty level to player
	private void ShowDifficultyOnScreen(){
		// Maps Diff 0 to the easy icon, 1 and 2 to medium, 3 to 5 to hard, and 6 to the damn icon.
		// Any other value leaves the icons unchanged.
		if(ApplicationModel.Diff == 0)
		{
			EasyIcon.SetActive(true);
			MediumIcon.SetActive(false);
			HardIcon.SetActive(false);
			DamnIcon.SetActive(false);
		}
		if(ApplicationModel.Diff == 1)
		{
			EasyIcon.SetActive(false);
			MediumIcon.SetActive(true);
			HardIcon.SetActive(false);
			DamnIcon.SetActive(false);
		}
		if(ApplicationModel.Diff == 2)
		{
			EasyIcon.SetActive(false);
			MediumIcon.SetActive(true);
			HardIcon.SetActive(false);
			DamnIcon.SetActive(false);
		}
		if(ApplicationModel.Diff == 3)
		{
			EasyIcon.SetActive(false);
			MediumIcon.SetActive(false);
			HardIcon.SetActive(true);
			DamnIcon.SetActive(false);
		}
		if(ApplicationModel.Diff == 4)
		{
			EasyIcon.SetActive(false);
			MediumIcon.SetActive(false);
			HardIcon.SetActive(true);
			DamnIcon.SetActive(false);
		}
		if(ApplicationModel.Diff == 5)
		{
			EasyIcon.SetActive(false);
			MediumIcon.SetActive(false);
			HardIcon.SetActive(true);
			DamnIcon.SetActive(false);
		}
		if(ApplicationModel.Diff == 6){
			EasyIcon.SetActive(false);
			MediumIcon.SetActive(false);
			HardIcon.SetActive(false);
			DamnIcon.SetActive(true);
		}
	}
	
	//sets up specific Maps that teach the player mechanics
	private void SpawnTutorial(){
		// Each tutorial board is a fixed 3 by 3 map. Only the listed cells get a color; the rest
		// stay 99 and are not spawned. The camera is moved to frame the small board.
		if(ApplicationModel.TutorialLevel == 0 && (TutorialLevelTest == 0)){
			Map = new MapStruct[3, 3];
		    for(int j = 0; j < height; j++) { 
				for(int i = 0; i < width; i++) {
					
				Map[i,j].myColor = 99;
				Map[i,j].myShape = 99;
				}
			} 
			//bottom left
			Map[0,0].myColor = 1;
			Map[0,0].myShape = 0;
			Map[0,0].StartTile = true;
			//middle left
			Map[1,0].myColor = 1;
			Map[1,0].myShape = 1;
			Camera.main.transform.position = new Vector3(0.75f,5.4f,-2.8f);
			SpawnLevel();
		}
		else if(ApplicationModel.TutorialLevel == 1 || (TutorialLevelTest == 1)){
			Map = new MapStruct[3, 3];
		    for(int j = 0; j < height; j++) { 
				for(int i = 0; i < width; i++) {
					
				Map[i,j].myColor = 99;
				Map[i,j].myShape = 99;
				}
			} 
			
			//bottom left ----starts
			Map[0,0].myColor = 1;
			Map[0,0].myShape = 0;
			Map[0,0].StartTile = true;
			//middle left ---wrong answer
			Map[1,0].myColor = 0;
			Map[1,0].myShape = 0;
			Camera.main.transform.position = new Vector3(0.75f,5.4f,-2.8f);
			SpawnLevel();
		}
		else if(ApplicationModel.TutorialLevel == 2 || (TutorialLevelTest == 2)){
			Map = new MapStruct[3, 3];
		    for(int j = 0; j < height; j++) { 
				for(int i = 0; i < width; i++) {
					
				Map[i,j].myColor = 99;
				Map[i,j].myShape = 99;
				}
			} 
			//bottom left ----starts
			Map[0,0].myColor = 0;
			Map[0,0].myShape = 0;
			Map[0,0].StartTile = true;
			//bottom middle
			Map[1,0].myColor = 1;
			Map[1,0].myShape = 1;
			//furthest right
			Map[2,0].myColor = 0;
			Map[2,0].myShape = 1;
			// SpawnLevel spawns this tile inactive, pre-marks it visited and keeps it in
			// HidingTile and HidingTP.
			Map[2,0].HidingTile = true;
			Camera.main.transform.position = new Vector3(0.75f,5.4f,-2.8f);
			SpawnLevel();
		}
		else if(ApplicationModel.TutorialLevel == 3 || (TutorialLevelTest == 3)){
			Map = new MapStruct[3, 3];
		    for(int j = 0; j < height; j++) { 
				for(int i = 0; i < width; i++) {
					
				Map[i,j].myColor = 99;
				Map[i,j].myShape = 99;
				}
			} 
			//top left
			Map[0,2].myColor = 0;
			Map[0,2].myShape = 1;
			Map[0,2].StartTile = true;
			//middle middle
			Map[1,1].myColor = 0;
			Map[1,1].myShape = 0;
			//top right
			Map[2,2].myColor = 0;
			Map[2,2].myShape = 0;
			Map[2,2].HidingTile = true;
			//middle right
			Map[2,1].myColor = 1;
			Map[2,1].myShape = 0;
			Camera.main.transform.position = new Vector3(0.83f,4.57f,0.33f);
			SpawnLevel();
		}
		else if(ApplicationModel.TutorialLevel == 4 || (TutorialLevelTest == 4)){
			Map = new MapStruct[3, 3];
		    for(int j = 0; j < height; j++) { 
				for(int i = 0; i < width; i++) {
					
				Map[i,j].myColor = 99;
				Map[i,j].myShape = 99;
				}
			} 
			
			//top left
			Map[0,2].myColor = 0;
			Map[0,2].myShape = 1;
			Map[0,2].StartTile = true;
			//top middle
			Map[1,2].myColor = 1;
			Map[1,2].myShape = 0;
			//top right
			Map[2,2].myColor = 0;
			Map[2,2].myShape = 0;
			//bottom middle
			Map[1,0].myColor = 0;
			Map[1,0].myShape = 0;
			Camera.main.transform.position = new Vector3(1.47f,7.71f,-2.8f);
			SpawnLevel();
		}
	}
	
	//set grid size, shapes, colors and camera for the difficulty
	private void SetLevelToDiff(){
		// Diff 1 changes only the counts and keeps the inspector width, height and camera; Diff 0
		// has no branch at all. Diff 2 to 5 use a 4 by 4 board with 3, 3, 4 and 5 colors. Diff 6
		// is 5 by 5 and is the only setting here with 3 shapes, which the triangle prefab needs.
		if(ApplicationModel.Diff == 1){
			possiblecolors = 3;
			possibleshapes = 2;
		}
		else if(ApplicationModel.Diff == 2){
			width = 4;
			height = 4;
			possiblecolors = 3;
			possibleshapes = 2;
			Camera.main.transform.position = new Vector3(2.23f,9.7f,-2.6f);
		}
		else if(ApplicationModel.Diff == 3){
			width = 4;
			height = 4;
			possiblecolors = 3;
			possibleshapes = 2;
			Camera.main.transform.position = new Vector3(2.23f,9.7f,-2.6f);
		}
		else if(ApplicationModel.Diff == 4){
			width = 4;
			height = 4;
			possiblecolors = 4;
			possibleshapes = 2;
			Camera.main.transform.position = new Vector3(2.23f,9.7f,-2.6f);
		}
		else if(ApplicationModel.Diff == 5){
			width = 4;
			height = 4;
			possiblecolors = 5;
			possibleshapes = 2;
			Camera.main.transform.position = new Vector3(2.23f,9.7f,-2.6f);
		}
		else if(ApplicationModel.Diff == 6){
			width = 5;
			height = 5;
			possiblecolors = 5;
			possibleshapes = 3;
			Camera.main.transform.position = new Vector3(3f,12f,-3f);
		}
	}
	
	//procedural generate a level
	public void GenerateLevel(){
		//pick start tile
		int randomy = Random.Range(0,width);
		// Integer Random.Range excludes the upper bound, so each value is a valid id. For example,
		// with possiblecolors 3, firstColor is 0, 1 or 2.
		int randomx = Random.Range(0,height);
		int firstShape = Random.Range(0,possibleshapes);
		int firstColor = Random.Range(0,possiblecolors);
		
		//start tile is initialized
		Map[randomx, randomy].myColor = firstColor;
		Map[randomx, randomy].myShape = firstShape;
		// From here on, firstShape/previousShape and firstColor hold the current cell's values.
		// Each step changes one of them and copies both into the new cell.
		previousShape = firstShape;
		Map[randomx, randomy].StartTile = true;
		Debug.Log("Starting on "+ randomx+randomy+"value "+Map[randomx, randomy].myColor+Map[randomx, randomy].myShape);
		Debug.Log("Width x Height "+width*height);
		//number of generation steps
		int Check = width*height+4;
		// Steps run for i from 1 to Check - 1. At width 4 or more, Check is cells minus 0 to 5, so
		// a 4 by 4 board gets 10 to 15 steps and may leave cells empty. Smaller boards get cells +
		// 3 steps, more than can be filled, so they run until the walk is stuck.
		if(width >= 4){
			Check = width*height - Random.Range(0,6);
		}
		for(int i = 1; i < Check; i++){
			
			// Candidates are empty cells sharing one index with the current cell. The current cell
			// already holds a color, so it is never listed and no cell appears twice.
			List<Vector2> Possible = new List<Vector2>();
			//look across the stepped into row
			for(int jj = 0; jj < width; jj++) {
				if(Map[randomx, jj].myColor == 99){
					//list out indices available across the row
					Debug.Log(randomx+" "+jj +"Possible");
					Possible.Add(new Vector2(randomx,jj));	
				}
			}
			//look down the stepped into column
			 for(int jj = 0; jj < height; jj++) {
				if(Map[jj, randomy].myColor == 99){
					//list out indices available across the column
					Debug.Log(jj+ " "+randomy +"possible");
					Possible.Add(new Vector2(jj,randomy));	
				}
			}
			 
			 //no more options left
			if(Possible.Count < 1){
				// Once stuck, the position no longer changes, so every later iteration finds the
				// same empty list and does nothing.
				Debug.Log("No more possible moves");
				//level is done generating
			}
			else{
				//pick random possibility
				int Randomize = Random.Range(0,Possible.Count);
				Debug.Log("Next step is going to be "+ Possible[Randomize].y +Possible[Randomize].x);
				//automatically step into the tile one is ....stepping onto, y is switched because of vector notation
				randomx =  (int)Possible[Randomize].x;
				// Vector2 stores the indices as floats, so they are cast back to ints.
				randomy =  (int)Possible[Randomize].y;
				
				//choose whether we deviate shape(4/15) or color(11/15)
				int ChooseShape = Random.Range(0,15);
				//force shape change at some point, especially to make the levels smaller
				if(changedShapeStep > 2){
					// After three color changes in a row (the counter reaches 3), the next step is
					// forced to be a shape change.
					ChooseShape = 0;
					changedShapeStep = 0;
				}
				// Draws of 0, 2, 4 or 6 out of 0 to 14 choose a shape change, 4 in 15; the other
				// 11 values choose a color change.
				if(ChooseShape == 0 || ChooseShape == 2 || ChooseShape == 4 || ChooseShape == 6){
					//handles what shape options there are
					if(previousShape == 0){
						// With three shapes, shape 0 becomes 1 on 4 of 15 draws and 2 otherwise.
						// With two shapes it simply toggles. In both cases the new shape differs
						// from the old one.
						if(possibleshapes == 3){
							int ChooseDif = Random.Range(0,15);
							if(ChooseDif == 0 || ChooseDif == 2 || ChooseDif == 4 || ChooseDif == 6){
							 previousShape = 1;
							 firstShape = 1;
							}
							else{
								previousShape = 2;
								firstShape = 2;	
							}
						}
						else{
							previousShape = 1;
							firstShape = 1;	
						}
					}
					else if(previousShape == 1){
						if(possibleshapes == 3){
							int ChooseDif = Random.Range(0,15);
							if(ChooseDif == 0 || ChooseDif == 2 || ChooseDif == 4 || ChooseDif == 6){
							 previousShape = 0;
							 firstShape = 0;
							}
							else{
								previousShape = 2;
								firstShape = 2;	
							}
						}
						else{
							previousShape = 0;
							firstShape = 0;
						}
					}
					else if(previousShape == 2){
						// Shape 2 comes only from a three-shape setting. From it, 0 follows on 4
						// of 15 draws and 1 on the rest.
						int ChooseDif = Random.Range(0,15);
						if(ChooseDif == 0 || ChooseDif == 2 || ChooseDif == 4 || ChooseDif == 6){
						 previousShape = 0;
						 firstShape = 0;
						}
						else{
							previousShape = 1;
							firstShape = 1;	
						}
					}
					// A shape change restarts the count of consecutive color changes.
					changedShapeStep = 0;
				}
				else{
					//create list from where to choose the new color
					List<int> ChoosePossible = new List<int>();
					// Lists every color except the current one. With 3 colors and current color 1,
					// the choices are 0 and 2. possiblecolors must be at least 2 or the list is
					// empty.
					for(int jj = 0; jj < possiblecolors; jj++) {
						if(jj != firstColor){
							ChoosePossible.Add (jj);
						}
					}
					//choose random color to change to
					firstColor = ChoosePossible[Random.Range(0,ChoosePossible.Count)];
					changedShapeStep++;
				}
				// Only empty cells are ever chosen, so earlier cells and the start tile keep their
				// values.
				Map[randomx, randomy].myColor = firstColor;
				Map[randomx, randomy].myShape = firstShape;
				Map[randomx, randomy].StartTile = false;
				Debug.Log("Map "+randomx+" "+ randomy+" is now color "+firstColor+" Shape "+firstShape +" Index is "+i);
			}
		}
		//display the map text at finish, just for debug purposes
		for(int j = 0; j < height; j++) { 
			string output = string.Empty;
			for(int i = 0; i < width; i++) {
				output = output + "| " + Map[i,j].myColor +"" + Map[i,j].myShape +" |";
			}
			Debug.Log(output);
		}
	}
	
	//spawns the Map
	private void SpawnLevel(){
		//populate grid with prefabs
		for(int j = 0; j < height; j++) { 
			// Walks y outer and x inner. Each non-empty cell gets a prefab chosen by shape, with
			// the square as the fallback for any other shape value.
			for(int i = 0; i < width; i++) {
				if(Map[i,j].myColor != 99){
					GameObject toSpawn = SquareTile;
					//initialize prefab as its type of tile
					if(Map[i,j].myShape == 0){
						toSpawn = SquareTile;
					}
					else if(Map[i,j].myShape == 1){
						toSpawn = CircleTile;
					}
					else if(Map[i,j].myShape == 2){
						toSpawn = TriangleTile;
					}
					//_TilePuzzle with prefabs get constructed  1.5f here to give space for the tile animation movement so they don't overlap
					GameObject Spawn = Instantiate(toSpawn,  new Vector3(i*1.5f, 0, j*1.5f), Quaternion.Euler(0, 0, 0)) as GameObject;
					_TilePuzzle Tile = Spawn.GetComponent<_TilePuzzle>();
					Tile.myColor = Map[i,j].myColor;
					Tile.StartingTile = Map[i,j].StartTile;
					Tile.HidingTile = Map[i,j].HidingTile;
					Tile.Initialize();
					// Hidden tiles are deactivated and count as visited from the start. If several
					// exist, the last one spawned is the one kept in HidingTile/HidingTP.
					if(Tile.HidingTile == true){
						HidingTile = Spawn;
						HidingTP = Tile;
						HidingTile.SetActive(false);
						HidingTP.Visited = true;
					}
				}
			}
		}
		//call check possible type after spawn
		CheckPossibleMoves();
		
		// Checked on every spawn, so the time attack achievement is sent whenever a board is
		// created with LevelsPassed at exactly 50. On iOS it also needs isGameCenterInit.
		if(ApplicationModel.LevelsPassed == 50){
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				if(ApplicationModel.isGameCenterInit == true){
					GameCenterManager.submitAchievement(100, TIMEATTACKED_ACHIEVEMENT, true);
				}
			}
			else if(Application.platform == RuntimePlatform.Android){
				Singleton<GooglePlayManager>.instance.reportAchievementById(TIMEATTACKED_ACHIEVEMENT);
			}
		}
		
		
		//set idle anim on player
		if(PlayerObject != null){
			// PlayerObject may be unassigned, so it is checked before forcing the idle animation.
			PlayerObject.GetComponent<_Player>().anim.Play("Idle");
		}
	
		//play sfx
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Reset"));
	}
	
	/// <summary>
	/// ShowText, ShowTextSuccess and ShowTextError all pass text and duration to NotifText and
	/// differ only in color.
	/// </summary>
	public void ShowText(string Show, float ShowTime){
		NotifText.Add(Show, Color.white, ShowTime);
	}
	
	public void ShowTextSuccess(string Show, float ShowTime){
		NotifText.Add(Show, Color.green, ShowTime);
	}
	
	public void ShowTextError(string Show, float ShowTime){
		NotifText.Add(Show, Color.red, ShowTime);
	}
	
	public void TellPlayerToUndo(){
		//can't undo if won
		if(TilesVisited == TilesTotal){
			return;
		}
		
		// Using undo ends the consecutive-win streak that BeatTheLevel counts. The player is found
		// by its clone name, so the spawned object must keep that name.
		ApplicationModel.LevelsBeatInARow = 0;
		_Player playerScript = GameObject.Find ("_Player(Clone)").GetComponent<_Player>();
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Undo"));
		playerScript.UndoLastMove();
	}
	
	
	//refresh move logic
	public void UpdateMoves(){
		// Counts every call as a move, including the one Reset makes.
		ApplicationModel.TotalMovesTA = ApplicationModel.TotalMovesTA + 1;
		if(TilesVisited == TilesTotal){
			if(ApplicationModel.ShowTutorial == true){
				// Winning tutorial level 4 ends the tutorial and resets its level to 0. The main
				// menu is loaded only the first time, while CompletedTutorial is still 0. Winning
				// an earlier level just advances TutorialLevel for the next load.
				if(ApplicationModel.TutorialLevel == 4){
					ApplicationModel.ShowTutorial = false;
					ApplicationModel.TutorialLevel = 0;
					int tut = PlayerPrefs.GetInt ("CompletedTutorial");
					
					if(myCountly != null)
					{
						CountlyEvent beat = new CountlyEvent();
						beat.Key = "TutorialBeat";
						beat.Count = 1;
						myCountly.PostEvent(beat);
					}
					
					if(tut == 0){
						PlayerPrefs.SetInt ("CompletedTutorial", 1);
						PlayerPrefs.Save();
						
						SMGameEnvironment.Instance.SceneManager.LoadScreen("MainMenu", "SMBlindsTransition");
					}

				}
				else{
					//delete first tutorial icon after first move
					if(ApplicationModel.TutorialLevel == 0){
						TapIcon.SetActive(false);
					}
					ApplicationModel.TutorialLevel = ApplicationModel.TutorialLevel + 1;
				}
			}
			// Tutorial wins also go through BeatTheLevel; its own checks keep streaks and
			// analytics out of tutorials and time attack.
			BeatTheLevel();
		}
		// The UndoCant overlay shows while at most one tile is visited.
		if(TilesVisited <= 1){
			UndoCant.SetActive(true);
		}
		else{
			UndoCant.SetActive(false);
		}

	}
	
	/// <summary>
	/// Staggers the win feedback: sound and cheer after 0.43 s, then the victory label pops 0.45 s
	/// later. ScaleWinLoseBack returns it to normal size when the tween finishes.
	/// </summary>
	private IEnumerator ShowWin(){
		yield return new WaitForSeconds(0.43f);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Success"));
		_Player playerScript = GameObject.Find ("_Player(Clone)").GetComponent<_Player>();
		playerScript.anim.Play("Yay");
		
		yield return new WaitForSeconds(.45f);
		
		NGUITools.SetActive(VictoryLabel, true);
		TweenScale VictoryFlash = TweenScale.Begin(VictoryLabel, .2f, new Vector3(1.3f,1.3f,1.3f));
		EventDelegate.Add(VictoryFlash.onFinished, ScaleWinLoseBack);
	}
	/// <summary>
	/// Waits 0.6 s, then shows and pops the no-moves label with the failure sound, and plays the
	/// sad idle again 0.3 s later.
	/// </summary>
	private IEnumerator WaitForNoMoreMoves(){
		yield return new WaitForSeconds(.6f);
		NoMoreMovesLabel.SetActive(true);
		_Player playerScript = GameObject.Find ("_Player(Clone)").GetComponent<_Player>();
		playerScript.anim.Play("IdleSad");
		TweenScale NoMoreMovesFlash = TweenScale.Begin(NoMoreMovesLabel, .2f, new Vector3(1.3f,1.3f,1.3f));
		EventDelegate.Add(NoMoreMovesFlash.onFinished, ScaleWinLoseBack);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Failure"));
		yield return new WaitForSeconds(.3f);
		playerScript.anim.Play("IdleSad");
		
	}
	
	//player wins the level logic
	public void BeatTheLevel(){
		StartCoroutine(ShowWin());
		float random = Random.Range(0.8f,1f);
		// Analytics, the streak and the streak achievements apply only outside the tutorial and
		// time attack. The achievements fire when the streak is exactly 5, for Diff 6 or Diff 0
		// only.
		if(ApplicationModel.ShowTutorial == false && ApplicationModel.TimeAttackStarted == false){
			//increment countly layer
			if(myCountly != null)
			{
				CountlyEvent beat = new CountlyEvent();
				beat.Key = "LevelClear"+ApplicationModel.Diff;
				beat.Count = 1;
				myCountly.PostEvent(beat);
			}
			
			
			ApplicationModel.LevelsBeatInARow = ApplicationModel.LevelsBeatInARow + 1;
			if(ApplicationModel.LevelsBeatInARow == 5){
				if(ApplicationModel.Diff == 6){
					if(Application.platform == RuntimePlatform.IPhonePlayer){
						if(ApplicationModel.isGameCenterInit == true){
							GameCenterManager.submitAchievement(100, HOWDIDYOU_ACHIEVEMENT, true);
						}
					}
					else if(Application.platform == RuntimePlatform.Android){
						Singleton<GooglePlayManager>.instance.reportAchievementById(HOWDIDYOU_ACHIEVEMENT);
					}
				}
				else if(ApplicationModel.Diff == 0){
					if(Application.platform == RuntimePlatform.IPhonePlayer){
						if(ApplicationModel.isGameCenterInit == true){
							GameCenterManager.submitAchievement(100, THATSEASY_ACHIEVEMENT, true);
						}
					}
					else if(Application.platform == RuntimePlatform.Android){
						Singleton<GooglePlayManager>.instance.reportAchievementById(THATSEASY_ACHIEVEMENT);
					}
				}
			}
			
		}
		
		
			// First-win flags for Diff 0, 2, 4 and 6 are each written once. This block and the
			// hard counter below run in every mode, tutorial and time attack included.
			if(ApplicationModel.Diff == 0){
				//beat easy mode at least once
				int EasyCheck = PlayerPrefs.GetInt ("BeatEasy"); 
				if(EasyCheck == 0){
					PlayerPrefs.SetInt ("BeatEasy", 1);
					PlayerPrefs.Save();
				}
			}
			if(ApplicationModel.Diff == 2){
				//beat medium mode at least once
				int MediumCheck = PlayerPrefs.GetInt ("BeatMedium"); 
				if(MediumCheck == 0){
					PlayerPrefs.SetInt ("BeatMedium", 1);
					PlayerPrefs.Save();
				}
				
			}
			if(ApplicationModel.Diff == 4){
				//beat hard once
				int HardCheck = PlayerPrefs.GetInt ("BeatHard"); 
				if(HardCheck == 0){
					PlayerPrefs.SetInt ("BeatHard", 1);
					PlayerPrefs.Save();
				}
			}
			if(ApplicationModel.Diff == 6){
				//beat damn hard once
				int DamnCheck = PlayerPrefs.GetInt ("BeatDamn"); 
				if(DamnCheck == 0){
					PlayerPrefs.SetInt ("BeatDamn", 1);
					PlayerPrefs.Save();
				}
			
			}
			
		if(ApplicationModel.Diff == 6){
			//increment hard beaten
			int HardNumWin = PlayerPrefs.GetInt("HardLevelsBeaten");
			// HardLevelsBeaten counts Diff 6 wins and stops at 11. The achievement is sent on the
			// win that makes it 10: a stored 9 becomes 10 and reports, while a stored 10 becomes
			// 11 and does not.
			if(HardNumWin < 11){
				HardNumWin++;
				if(HardNumWin == 10){
					if(Application.platform == RuntimePlatform.IPhonePlayer){
						if(ApplicationModel.isGameCenterInit == true){
							GameCenterManager.submitAchievement(100, DAMNHARD_ACHIEVEMENT, true);
						}
					}
					else if(Application.platform == RuntimePlatform.Android){
						Singleton<GooglePlayManager>.instance.reportAchievementById(DAMNHARD_ACHIEVEMENT);
					}
					
				}
				PlayerPrefs.SetInt("HardLevelsBeaten",HardNumWin);
				PlayerPrefs.Save();
			}
		}

	
		//handle skipping to next random level
		if(ApplicationModel.TimeAttackStarted == true){
			// In time attack, a win loads a new board only while ApplicationModel.TotalTime is
			// above 1.1. LoadNextLevel waits 1 s before reloading.
			if(ApplicationModel.TotalTime > 1.1f){
				StartCoroutine(LoadNextLevel ()); 
			}
		}
	}
	
	//check if there are possible fitting color or shape tiles to step onto, determines if you "lose" or not
	public void CheckPossibleMoves(){
		// Skipped on a won board, so a finished level never shows the no-moves message.
		if(TilesVisited == TilesTotal){
			return;
		}
		Debug.Log("Ok Lets Check What's Possible");
		// The count is zeroed, and only the tiles' CheckPossibleChoice calls run before it is
		// read, so those calls alone decide whether any move is left.
		ApplicationModel.PossibleTiles = 0;
		GameObject[] Tiles = GameObject.FindGameObjectsWithTag ("Tile");
		foreach(GameObject Tile in Tiles){
			//reset check on all tiles
			Tile.GetComponent<_TilePuzzle>().CheckPossibleChoice();
		}
		//as long as the level is no longer a tutorial
		if(ApplicationModel.PossibleTiles == 0 && Tutorial == false){
			// Tutorial boards never show the no-moves failure.
			PlayerObject.GetComponent<_Player>().anim.Play("IdleSad");
			StartCoroutine(WaitForNoMoreMoves());
		}
		else{
			NoMoreMovesLabel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Both pop tweens use this as their onFinished handler. It rescales both labels, whichever
	/// tween finished.
	/// </summary>
	private void ScaleWinLoseBack(){
		TweenScale.Begin(NoMoreMovesLabel, .1f, new Vector3(1f,1f,1f));
		TweenScale.Begin(VictoryLabel, .1f, new Vector3(1f,1f,1f));
	}
	
	//adjust text for raise step tutorial
	public void ChangeTutorialText(){
		//change tutorial text
		TutorialLabel.text = Language.Get ("JUMP_FAR");
	}
	
	//load level for random timed tasks
	private IEnumerator LoadNextLevel(){
		// Reloading the current scene creates a new manager, whose Start builds a fresh board.
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(Application.loadedLevel);
	}
	
	//reset button functionality
	public void Reset(){
		//don't reset if already done because it messes stuff up and players may take advantage of it
		if(TilesVisited == TilesTotal){
			// A won board cannot be reset.
			return;
		}
	
		GameObject[] Tiles = GameObject.FindGameObjectsWithTag ("Tile");
		// Counters are zeroed and the undo history is cleared before each tile's Restart(false).
		// UpdateMoves and CheckPossibleMoves then refresh the undo and lose state, and the streak
		// is cleared last.
		TilesTotal = 0;
		TilesVisited = 0;
		Debug.Log("WasClicked");
		float random = Random.Range(0.75f,1f);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Reset"));
		_Player playerScript = GameObject.Find ("_Player(Clone)").GetComponent<_Player>();
		playerScript.UndoList.Clear();
		playerScript.anim.Play("Idle");
		foreach(GameObject Tile in Tiles){
			Tile.GetComponent<_TilePuzzle>().Restart(false);
		}
		UpdateMoves();
		CheckPossibleMoves();
		ApplicationModel.LevelsBeatInARow = 0;
	}
	
	//new level button functionality
	public void NewLevel(){
		float random = Random.Range(0.75f,1f);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Click"));
		Application.LoadLevel(Application.loadedLevel);
	}
	
	//easier button functionality
	public void Easier(){
		float random = Random.Range(0.75f,1f);
	
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Click"));
		// Easier and Harder load fixed scene names rather than changing ApplicationModel.Diff
		// here.
		Application.LoadLevel("LevelGeneration");
	}
	
	//harder button functionality
	public void Harder(){
		float random = Random.Range(0.75f,1f);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Click"));
		Application.LoadLevel("LevelGenerationHarder");
	}
	
	//cam shake button
	public void CamShake(){
		// Plays the iTween event named CamShake on myCamera with a deny sound. LilCamShake plays
		// the smaller event without a sound.
		iTweenEvent.GetEvent(myCamera, "CamShake").Play();
		float random = Random.Range(0.75f,1f);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Deny"));
	}
	
	//small cam shake
	public void LilCamShake(){
		iTweenEvent.GetEvent(myCamera, "LilCamShake").Play();
	}
	
	//all the java callbacks
	private void OnAchivmentsLoaded(CEvent e) {
		// Removes itself from both managers before reading the result, so it handles a single
		// load. Start does not register it.
		Singleton<IOSGooglePlayManager>.instance.removeEventListener ("achievements_loaded", new DataEventHandlerFunction (this.OnAchivmentsLoaded));
		
		Debug.Log("OnAchivmentsLoaded...  Total Achivments: " + Singleton<IOSGooglePlayManager>.instance.achievements.Count.ToString());
		
		Singleton<GooglePlayManager>.instance.removeEventListener ("achievements_loaded", new DataEventHandlerFunction (this.OnAchivmentsLoaded));
		GooglePlayResult result = e.data as GooglePlayResult;
		if (result.isSuccess) {
			foreach(string ach in Singleton<GooglePlayManager>.instance.achievements.Keys) {
				GPAchievement achievement =  Singleton<GooglePlayManager>.instance.GetAchievement(ach);
				Debug.Log(achievement.id);
				Debug.Log(achievement.name);
				Debug.Log(achievement.description);
				Debug.Log(achievement.type);
				Debug.Log(achievement.state);
				Debug.Log(achievement.currentSteps);
				Debug.Log(achievement.totalSteps);
			}
			
			AndroidNative.showMessage("Achievments Loaded", "Total Achivments: " + Singleton<GooglePlayManager>.instance.achievements.Count.ToString()); 
		} else {
			AndroidNative.showMessage("Achievments Loaded error: ", result.message);
		}
	}
	
	/// <summary>
	/// Shows a native message with the achievement id and status message from the result.
	/// </summary>
	private void OnAchivmentUpdated(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		AndroidNative.showMessage("Achievment Updated ", "Id: " + result.achievementId + "\n status: " +  result.message); 
	}
	
	
	
	/// <summary>
	/// Logs the iOS-side board, then shows the Google Play board's all-time global score, or a
	/// not-found message when LEADERBOARD_ID is absent from the list.
	/// </summary>
	private void OnLeaderBoardsLoaded(CEvent e) {
		Singleton<IOSGooglePlayManager>.instance.removeEventListener ("leaderboards_loeaded", new DataEventHandlerFunction (this.OnLeaderBoardsLoaded));
		GPLeaderBoard board = Singleton<IOSGooglePlayManager>.instance.GetLeaderBoard (LEADERBOARD_ID);
		
		
		if (board != null) {
			Debug.Log("Getting info for leaderboard.."); 
			Debug.Log ("id: " + LEADERBOARD_ID);
			Debug.Log ("name: " + board.name);
			//try get player score
			Debug.Log ("public score for all time: " + board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL));
		} else {
			Debug.Log ("Something wrong");
		}
		
		Singleton<GooglePlayManager>.instance.removeEventListener ("leaderboards_loeaded", new DataEventHandlerFunction (this.OnLeaderBoardsLoaded));
		GooglePlayResult result = e.data as GooglePlayResult;
		if (result.isSuccess) {
			if(Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID) == null) {
				AndroidNative.showMessage("Leader boards loaded", LEADERBOARD_ID + " not found in leader boards list");
			} else {
				AndroidNative.showMessage("leaderboard_timeattack  score", Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score.ToString());
			}
		} else {
			AndroidNative.showMessage("Leader-Boards Loaded error: ", result.message);
		}
	}
	
	private void OnScoreSubmited(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		AndroidNative.showMessage("Score Submited", result.message);
	}
	
	private void OnPlayerDisconnected() {
	}	
	
	/// <summary>
	/// A connection triggers a player load, whose result arrives in OnPlayerInfoLoaded.
	/// </summary>
	private void OnPlayerConnected() {
		Singleton<IOSGooglePlayManager>.instance.loadPlayer ();
	}
	
	private void OnConnectionResult(CEvent e) {
		GooglePlayConnectionResult result = e.data as GooglePlayConnectionResult;
		Debug.Log(result.code.ToString());
	}
	
	private void OnAchivmentUnlocked(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		Debug.Log("OnAchivmentUnlocked!! Id: " + result.achievementId + "\n status: " +  result.message);
	}
	
	private void OnPlayerInfoLoaded(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		if(result.isSuccess) {
		}
	}
	
	/// <summary>
	/// Checks IsDestroyed on each singleton before removing listeners, since a singleton may
	/// already be gone when the scene unloads.
	/// </summary>
	private void OnDestroy() {
		if(!Singleton<IOSGooglePlayConnection>.IsDestroyed) {
			Singleton<IOSGooglePlayConnection>.instance.removeEventListener ("player_connected", new EventHandlerFunction (this.OnPlayerConnected));
			Singleton<IOSGooglePlayConnection>.instance.removeEventListener ("player_disconnected", new EventHandlerFunction (this.OnPlayerDisconnected));
		}
		
		if(!Singleton<IOSGooglePlayManager>.IsDestroyed) {
			Singleton<IOSGooglePlayManager>.instance.removeEventListener("achievement_updated", new DataEventHandlerFunction (this.OnAchivmentUpdated));			
			Singleton<IOSGooglePlayManager>.instance.removeEventListener("achievement_unlocked", new DataEventHandlerFunction (this.OnAchivmentUnlocked));			
			Singleton<IOSGooglePlayManager>.instance.removeEventListener ("player_loaded", new DataEventHandlerFunction (this.OnPlayerInfoLoaded));
			Singleton<IOSGooglePlayManager>.instance.removeEventListener ("score_submited", new DataEventHandlerFunction (this.OnScoreSubmited));
		}
		
		if(!Singleton<GooglePlayConnection>.IsDestroyed) {
			Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", new EventHandlerFunction (this.OnPlayerConnected));
			Singleton<GooglePlayConnection>.instance.removeEventListener ("player_disconnected", new EventHandlerFunction (this.OnPlayerDisconnected));
		}
		
		if(!Singleton<GooglePlayManager>.IsDestroyed) {	
			Singleton<GooglePlayManager>.instance.removeEventListener("achievement_updated", new DataEventHandlerFunction (this.OnAchivmentUpdated));
			Singleton<GooglePlayManager>.instance.removeEventListener("score_submited", new DataEventHandlerFunction (this.OnScoreSubmited));
		}	
	}
	
}
