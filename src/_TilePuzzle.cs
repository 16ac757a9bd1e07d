using UnityEngine;
using System.Collections;

/// <summary>
/// One board tile. Its colour and shape decide whether the piece may land on it; visiting it hides
/// the candy and dims the tile.
/// </summary>
public class _TilePuzzle : MonoBehaviour {
    public int myColor = 0;  //Red
    //Color code:
    //0 Red
    //1 Blue
    //2 Green 
    //3 Yellow
    //4 White

    public int Shape = 0;
    //Shape code:
    //0 Cube
    //1 Sphere
    //2 Triangle

    public GameObject HUDprefab;
    /// <summary>
    /// The starting tile spawns the piece on the first Initialize and counts as visited from the
    /// start.
    /// </summary>
    public bool StartingTile;
    public bool HidingTile;

    private GameObject nguiButton;
    public GameObject Candy;
    private _Player p;
    private _GameManager GM;
    public GameObject PossibleTileHelper;

    public bool Visited = false;
    /// <summary>
    /// Guards against a second piece being spawned if Initialize runs again.
    /// </summary>
    private bool firstStart = true;
    BoxCollider ButtonBoxCollider;

    void Start(){
        GM = GameObject.Find("_GameManager").GetComponent<_GameManager>();
        // On premade boards tiles initialise themselves; otherwise some other code must call
        // Initialize, since TilesTotal is only counted there.
        if(GM.Premade)
        {
            Initialize();
        }
    }

    public void Initialize(){

        if(GM == null){
            GM = GameObject.Find("_GameManager").GetComponent<_GameManager>();
        }

        //all tiles counted
        GM.TilesTotal++;
		
        //if Starting Tile, show player
        if(StartingTile == true){
            if(firstStart == true){
                // The spawn height of 0.5 matches the resting y that delayMakeSureRightY enforces.
                GameObject newPlayer = Instantiate (GM.PlayerObject, new Vector3(gameObject.transform.position.x,.5f,gameObject.transform.position.z), transform.rotation) as GameObject;

                _Player scriptNewPlayer = newPlayer.GetComponent<_Player>(); //Now we have the script

                scriptNewPlayer.Shape = Shape;
                scriptNewPlayer.CurrentColor = myColor;

                scriptNewPlayer.CurrentTile = gameObject;

                if(Shape == 0){
                    scriptNewPlayer.GoCube();
                }
                else if(Shape == 1){
                    scriptNewPlayer.GoSphere();
                }
                else if(Shape == 2){
                    scriptNewPlayer.GoTriangle();
                }

                // The starting tile becomes the bottom of the undo stack, which UndoLastMove
                // relies on to stop.
                scriptNewPlayer.UndoList.Add(this);

                firstStart = false;

                Vector3 CameraPosition = GM.myCamera.transform.position; CameraPosition.y = 0.5f;
                iTween.LookTo(scriptNewPlayer.mchar, CameraPosition, 0.5f);
            }
            TurnOffTile();
            GM.TilesVisited++;
        }

        //make it pretty
        ColorTile();

        PossibleTileHelper.SetActive(false);

        //finally create nguibutton and make tile's collider too big? for instance in medium

        Debug.Log("Hudroot " + HUDRoot.go);
        // Without the HUD root there is no click target, so only this component is removed; the
        // tile itself stays, already counted and coloured.
        if(HUDRoot.go == null)
        {
            Debug.Log("Did not find, destroying");
            //If HUD root is not found, destroy this scrip
            Destroy (this);
            return;
        }


        nguiButton = NGUITools.AddChild(HUDRoot.go, HUDprefab);
        nguiButton.AddComponent<UIFollowTarget>().target = gameObject.transform;
        nguiButton.GetComponent<myButton>().myTile = this;
        // On difficulty 6 and above the click area is enlarged to 70x70.
        if(ApplicationModel.Diff>=6)
        {
            ButtonBoxCollider = nguiButton.GetComponent<BoxCollider>();
            ButtonBoxCollider.size = new Vector3(70f,70f,0f);
        }

        Debug.Log(nguiButton);
    }

    /// <summary>
    /// With Undo, the visited count drops by one (the starting tile is excluded, since it stays
    /// counted). Without Undo, the tile is added to TilesTotal again and the starting tile re-counted.
    /// </summary>
    public void Restart(bool Undo){
        Visited = false;
        if(Undo==true){
            if(!StartingTile){
                GM.TilesVisited--;
            }
        }
        else{
            GM.TilesTotal++;
        }
        Candy.renderer.enabled = true;
        PossibleTileHelper.SetActive(false);

        if(StartingTile == true){
            if(p==null){p = GameObject.Find("_Player(Clone)").GetComponent<_Player>();}
            p.ComeHere(gameObject.transform.position);
            p.CurrentTile = gameObject;

            p.UndoList.Add(this);

            if(p.Shape != Shape){
                if(Shape == 0){
                    p.GoCube();
                }
                else if(Shape == 1){
                    p.GoSphere();}
                else if(Shape == 2){
                    p.GoTriangle();}
            }
            p.Shape = Shape;
            p.CurrentColor = myColor;




            TurnOffTile();

            if(Undo==false){GM.TilesVisited++;}
        }
        ColorTile();


    }

    /// <summary>
    /// Counts and, on difficulty 0, highlights legal targets. The rule matches ClickedHere: same x
    /// or same z as the current tile, and a shared shape or colour. The distance does not matter,
    /// and the check uses exact float equality, so tiles must sit on exact grid values.
    /// </summary>
    public void CheckPossibleChoice (){
        if(p == null){
            p = GameObject.Find ("_Player(Clone)").GetComponent<_Player>();
        }
        if(Visited==true){
            SetImpossible();
            return;
        }

        if(((p.CurrentTile.transform.position.x == gameObject.transform.position.x))||
           ((p.CurrentTile.transform.position.z == gameObject.transform.position.z))){
            if((p.Shape == Shape)||(p.CurrentColor==myColor)){
                SetPossible();
                Debug.Log("I'm Possible");
            }
            else{
                SetImpossible();
            }
        }
        else{
            SetImpossible();
        }
    }
	
    public void SetPossible (){
        // A shared counter that every tile adds to on each check; it must be reset elsewhere
        // before a round of checks.
        ApplicationModel.PossibleTiles = ApplicationModel.PossibleTiles+1;

        if(ApplicationModel.Diff == 0){
            PossibleTileHelper.SetActive(true);
        }
    }
	
    public void SetImpossible (){
        if(ApplicationModel.Diff == 0){
            PossibleTileHelper.SetActive(false);
        }
    }
	
    public void ClickedHere(){

        Debug.Log("I've been pressed");

        // A global click lock, set for 0.15s after each move, so two tiles cannot both accept one
        // tap.
        if(!ApplicationModel.CanClick){return;}

        if (p == null){
            p = GameObject.Find ("_Player(Clone)").GetComponent<_Player>();
        }
        if(!p.CanControl){
            return;
        }


        if(Visited==true){return;}

        if(((p.CurrentTile.transform.position.x == gameObject.transform.position.x))||
           ((p.CurrentTile.transform.position.z == gameObject.transform.position.z))){
            if((p.Shape == Shape)||(p.CurrentColor==myColor)){
                p.ComeHere(gameObject.transform.position);
                p.CurrentTile = gameObject;
                if(p.Shape != Shape){
                    if(Shape == 0){
                        p.GoCube();
                    }
                    else if(Shape == 1){
                        p.GoSphere();
                    }
                    else if(Shape == 2){
                        p.GoTriangle();
                    }
                }
                // Shape and colour are updated only after ComeHere starts; JumpToPlace recolours
                // at 0.135s, by which time these values are set.
                p.Shape = Shape;
                p.CurrentColor = myColor;

                TurnOffTile();

                // Pushed onto the undo stack after the tile is marked visited, so undo always
                // returns it to unvisited.
                p.UndoList.Add(this);

                GM.TilesVisited++;
                GM.UpdateMoves();
                Debug.Log("Player can come here");

                ApplicationModel.CanClick = false;
                StartCoroutine(ReactivateClick());
            }
            else{
                GM.ShowTextError("Can't move here", 0.2f);
                // -1 marks an attribute that matches; CantEven then shows bubbles only for the
                // ones that differ.
                int calcShape = -1;
                int calcColor= -1;
                if(p.Shape != Shape){calcShape = Shape;}
                if(p.CurrentColor!= myColor){calcColor = myColor;}
                p.CantEven(calcShape, calcColor);
                p.anim.Play("Nonono");
                GM.CamShake();

                Debug.Log ("Nope player, go away! Shape: " + calcShape + " Color: " + calcColor);
            }
        }
        else{ //Player can only go in the straight up direction
            p.CantMoveDiagonal();
            p.anim.Play("Nonono");
            GM.CamShake();
        }

    }

    /// <summary>
    /// Moves the piece back onto this tile without marking it visited or changing counts, because
    /// the tile was already counted when first entered.
    /// </summary>
    public void UndoToThisTile(){
        if(p == null){
            p = GameObject.Find ("_Player(Clone)").GetComponent<_Player>();
        }
        p.ComeHere(gameObject.transform.position);
        p.CurrentTile = gameObject;
        if(p.Shape != Shape){
            if(Shape == 0){
                p.GoCube();
            }
            else if(Shape == 1){
                p.GoSphere();
            }
            else if(Shape == 2){
                p.GoTriangle();
            }
        }
        p.Shape = Shape;
        p.CurrentColor = myColor;

        GM.UpdateMoves();

        ApplicationModel.CanClick = false;
        StartCoroutine(ReactivateClick());
    }

    IEnumerator ReactivateClick(){
        yield return new WaitForSeconds(0.15f);
        ApplicationModel.CanClick = true;
        // Legal moves are rechecked only after the lock lifts, so highlights reflect the piece's
        // new tile.
        GM.CheckPossibleMoves();
    }

    private void ColorTile(){
        // Visited tiles keep their dimmed colour; only unvisited ones are re-tinted.
        if(Visited == false){
            if(myColor == 0){
                iTween.ColorTo(gameObject, iTween.Hash("r",0.7,"g",0.2,"b",0, "time", (0.3f))); //red
                iTween.ColorTo(Candy, iTween.Hash("r",1.8,"g",0.6,"b",0, "time", (0.3f))); //red
            }
            else if(myColor == 1){
                iTween.ColorTo(gameObject, iTween.Hash("r",0.0f,"g",0.2f,"b",0.7, "time", (0.3f))); //blue
                iTween.ColorTo(Candy, iTween.Hash("r",0.0f,"g",0.75f,"b",1.9, "time", (0.3f))); //blue
            }
            else if(myColor == 2){
                iTween.ColorTo(gameObject, iTween.Hash("r",0,"g",0.7,"b",0.2, "time", (0.3f))); //Green
                iTween.ColorTo(Candy, iTween.Hash("r",0.5,"g",1.5,"b",0, "time", (0.3f))); //Green
            }
            else if(myColor == 3){
                iTween.ColorTo(gameObject, iTween.Hash("r",0.99,"g",0.9,"b",0d, "time", (0.3f))); //yellow
                iTween.ColorTo(Candy, iTween.Hash("r",1.5,"g",1.1,"b",0d, "time", (0.3f))); //yellow
            }
            else if(myColor == 4){
                iTween.ColorTo(gameObject, iTween.Hash("r",0.9,"g",0.9,"b",0.9, "time", (0.3f))); //white
                iTween.ColorTo(Candy, iTween.Hash("r",1.2,"g",1.2,"b",1.2, "time", (0.3f))); //white
            }

        }
    }

    private void TurnOffTile(){
        Visited = true;
        Candy.renderer.enabled = false;
        if(myColor == 0){
            iTween.ColorTo(gameObject, iTween.Hash("r",0.2,"g",0,"b",0, "time", (0.3f))); //red
        }
        else if(myColor == 1){
            iTween.ColorTo(gameObject, iTween.Hash("r",0,"g",0,"b",0.2, "time", (0.3f))); //blue
        }
        else if(myColor == 2){
            iTween.ColorTo(gameObject, iTween.Hash("r",0,"g",0.2,"b",0, "time", (0.3f))); //Green
        }
        else if(myColor == 3){
            iTween.ColorTo(gameObject, iTween.Hash("r",0.2,"g",0.2,"b",0, "time", (0.3f))); //yellow
        }
        else if(myColor == 4){
            iTween.ColorTo(gameObject, iTween.Hash("r",0.1f,"g",0.1f,"b",0.1f, "time", (0.3f))); //white
        }


    }
}
