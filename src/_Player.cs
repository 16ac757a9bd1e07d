using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controls the piece that hops between tiles. It keeps a stack of visited tiles for undo; the tile
/// that spawned it always sits at the bottom of that stack.
/// </summary>
public class _Player : MonoBehaviour {
	
    public int CurrentColor = 0;  //Red
    //Color code:
    //0 Red
    //1 Blue
    //2 Green
    //3 Yellow
    //4 White

    public int Shape = 0; //Cube
    //Shape code:
    //0 Cube
    //1 Sphere
    //2 Triangle

    public GameObject CurrentTile;


    public GameObject visualCube;
    public GameObject visualSphere;
    public GameObject visualTriangle;
    public GameObject Eye;
    public GameObject core;
    public GameObject mchar;
    public GameObject TrailGreen;
    public GameObject TrailBlue;
    public GameObject TrailRed;
    public GameObject TrailWhite;
    public Animator anim;
    public GameObject JumpEffect;
    public GameObject ChompEffect;
    public GameObject SpawnEffect;

    private _GameManager GM;

    private float PositionY;
    private float lobHeight = 2;
    private float lobTime = .2f;
    [HideInInspector]
    public List<_TilePuzzle> UndoList = new List<_TilePuzzle>();
    public int UndoCount;

    //Touch control
    public bool CanControl = true;

    // Use this for initialization
    void Start () {
        // Found by name, so the scene must contain an object called "_GameManager" or every later
        // GM access throws.
        GM = GameObject.Find("_GameManager").GetComponent<_GameManager>();

        GameObject pe = CFX_SpawnSystem.GetNextObject(SpawnEffect, true);
        pe.transform.position = gameObject.transform.position + new Vector3(0, .2f, 0);

        // Colour must be applied before the shape coroutines run, so the piece never appears in
        // its default tint.
        ChangeColor();
        // The resting height is remembered here and later used to aim the face back at the camera
        // on a level plane.
        PositionY = gameObject.transform.position.y;
        CanControl = true;

        GM.TalkPlane.SetActive(false);
        TurnOffTalkShapes();

        if(Shape == 0){
            GoCube ();
        }
        else if(Shape == 1){
            GoSphere ();
        }
        else if(Shape == 2){
            GoTriangle ();
        }
    }

    public void ComeHere(Vector3 targetPosition){
        // Snapshot of the undo stack size at the moment a jump starts.
        UndoCount = UndoList.Count;
        // Flattening the target to the piece's own height keeps LookTo a pure turn, with no tilt.
        targetPosition.y = gameObject.transform.position.y;
        float pitch = Random.Range(.75f,1f);

        iTween.LookTo(gameObject, targetPosition, .05f);
        anim.Play("JumpingUp");
        StartCoroutine(JumpToPlace(targetPosition));

    }

    /// <summary>
    /// Jump timeline: 0.1s wind-up, a 0.2s lob (core rises then falls while the body slides),
    /// recolour at about 0.235s, chomp at about 0.365s, then a final snap onto the exact tile
    /// position.
    /// </summary>
    IEnumerator JumpToPlace(Vector3 targetPosition){
        // Stopped by string name, which only works because CantEven and CantMoveDiagonal start it
        // by the same string.
        StopCoroutine("turnOffTalk");
        TurnOffTalkShapes();
        GM.TalkPlane.SetActive(false);
        // Input is locked for about 0.135s of the jump and released before the chomp, so a new
        // click can land while the last animation is still finishing.
        CanControl = false;
        // Looking at a point 10 units up tilts the character back for the take-off pose; it is set
        // back to 0 mid-air.
        Vector3 LookToPosition = targetPosition; LookToPosition.y = 10;
        iTween.LookTo(mchar, LookToPosition, (0.18f));
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Jump"));
        yield return new WaitForSeconds(.1f);

        GameObject effect = CFX_SpawnSystem.GetNextObject(JumpEffect, true);
        effect.transform.position = gameObject.transform.position + new Vector3(0,1,0);

        Vector3 EndPosition = targetPosition; EndPosition.y = 0.3f;
        // The two core tweens split lobTime in half: up to 1.8 over 0.1s, then down to 0.5 after a
        // 0.1s delay. Changing lobTime keeps the apex in the middle of the jump.
        iTween.MoveTo(core,iTween.Hash("y",1.8f,"islocal",true,"time",lobTime/2, "easeType", iTween.EaseType.easeOutQuad, "onComplete", "ValidMove"));
        iTween.MoveTo(core,iTween.Hash("y",0.5f,"islocal",true,"time", lobTime/2, "delay",lobTime/2, "easeType", iTween.EaseType.easeInCubic));
        iTween.MoveTo(gameObject, iTween.Hash("position", EndPosition,"time",lobTime, "easeType",iTween.EaseType.linear, "onComplete", "CompletedMove"));

        yield return new WaitForSeconds(.135f);

        // CurrentColor has already been set by the tile by now, so this shows the new colour
        // mid-air.
        ChangeColor();

        LookToPosition.y = 0;

        iTween.LookTo(mchar, LookToPosition, (0.18f));

        // Control returns before the jump coroutine ends; the remaining steps are cosmetic only.
        CanControl = true;
        yield return new WaitForSeconds(.13f);

        GameObject effect2 = CFX_SpawnSystem.GetNextObject(ChompEffect, true);
        effect2.transform.position = gameObject.transform.position;

        //Can't hear the chomp on start?
        if(GM.TilesVisited>1){
            SoundManager.PlaySFX(SoundManager.LoadFromGroup("Chomp"));
        }

        anim.Play("Chomp");

        yield return new WaitForSeconds(.06f);

        // The lob ends at y 0.3; this eases the piece onto the true target, which sits at the
        // height of the piece, over 0.1s.
        iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition, "time", .1, "easeType", iTween.EaseType.linear));


        Vector3 CameraPosition = GM.myCamera.transform.position; CameraPosition.y = PositionY;
        iTween.LookTo(mchar, CameraPosition, 1.5f);
        yield return new WaitForSeconds(.1f);
    }

    public void ValidMove(){
        float pitch = Random.Range(.7f,1f);
    }

    public void CompletedMove(){
        StartCoroutine(delayMakeSureRightY());
    }

    /// <summary>
    /// Runs 0.3s after the lob finishes, to undo any vertical drift left by overlapping tweens. It
    /// forces both the core and the root to y 0.5.
    /// </summary>
    IEnumerator delayMakeSureRightY(){
        yield return new WaitForSeconds(.3f);
        Vector3 NewPosition = gameObject.transform.position;
        NewPosition.y = .5f;
        core.transform.position = NewPosition;

        NewPosition.y = .5f;
        gameObject.transform.position = NewPosition;
    }

    /// <summary>
    /// Tints all three shape meshes, because the hidden ones must already match when a shape swap
    /// shows them. It also turns on exactly one trail. Yellow (3) and white (4) both use the white
    /// trail, and a colour outside 0..4 changes nothing.
    /// </summary>
    public void ChangeColor(){
        switch (CurrentColor)
        {
            case 0:
                iTween.ColorTo(visualCube, iTween.Hash("r",1.2,"g",0.5,"b",0.1, "time", (0.03f))); //Red
                iTween.ColorTo(visualSphere, iTween.Hash("r",1.2,"g",0.5,"b",0.1, "time", (0.03f))); //Red
                iTween.ColorTo(visualTriangle, iTween.Hash("r",1.2,"g",0.5,"b",0.1, "time", (0.03f))); //Red

                ParticleSystem TrailPS1 = (ParticleSystem) TrailBlue.GetComponent("ParticleSystem");
                TrailPS1.enableEmission = false; 

                ParticleSystem TrailPS2 = (ParticleSystem) TrailGreen.GetComponent("ParticleSystem");
                TrailPS2.enableEmission = false; 

                ParticleSystem TrailPS3 = (ParticleSystem) TrailRed.GetComponent("ParticleSystem");
                TrailPS3.enableEmission = true; 	
                ParticleSystem TrailPS4 = (ParticleSystem) TrailWhite.GetComponent("ParticleSystem");
                TrailPS4.enableEmission = false;
                break;
            case 1:
                iTween.ColorTo(visualCube, iTween.Hash("r",0.1,"g",0.5,"b",1, "time", (0.03f))); //Blue
                iTween.ColorTo(visualSphere, iTween.Hash("r",0.1,"g",0.5,"b",1, "time", (0.03f))); //Blue
                iTween.ColorTo(visualTriangle, iTween.Hash("r",0.1,"g",0.5,"b",1, "time", (0.03f))); //Blue

                ParticleSystem TrailPS5 = (ParticleSystem) TrailBlue.GetComponent("ParticleSystem");
                TrailPS5.enableEmission = true; 

                ParticleSystem TrailPS6 = (ParticleSystem) TrailGreen.GetComponent("ParticleSystem");
                TrailPS6.enableEmission = false; 

                ParticleSystem TrailPS7 = (ParticleSystem) TrailRed.GetComponent("ParticleSystem");
                TrailPS7.enableEmission = false; 	

                ParticleSystem TrailPS8 = (ParticleSystem) TrailWhite.GetComponent("ParticleSystem");
                TrailPS8.enableEmission = false;
                break;
            case 2:

                iTween.ColorTo(visualCube, iTween.Hash("r",0.1,"g",1f,"b",0.4, "time", (0.03f))); //Green
                iTween.ColorTo(visualSphere, iTween.Hash("r",0.1,"g",1f,"b",0.4, "time", (0.03f))); //Green
                iTween.ColorTo(visualTriangle, iTween.Hash("r",0.1,"g",1f,"b",0.4, "time", (0.03f))); //Green

                ParticleSystem TrailPS9 = (ParticleSystem) TrailBlue.GetComponent("ParticleSystem");
                TrailPS9.enableEmission = false; 

                ParticleSystem TrailPS10 = (ParticleSystem) TrailGreen.GetComponent("ParticleSystem");
                TrailPS10.enableEmission = true; 	

                ParticleSystem TrailPS11 = (ParticleSystem) TrailRed.GetComponent("ParticleSystem");
                TrailPS11.enableEmission = false; 	

                ParticleSystem TrailPS12 = (ParticleSystem) TrailWhite.GetComponent("ParticleSystem");
                TrailPS12.enableEmission = false;
                break;
            case 3:


                iTween.ColorTo(visualCube, iTween.Hash("r",0.8f,"g",0.7f,"b",0d, "time", (0.03f))); //yellow
                iTween.ColorTo(visualSphere, iTween.Hash("r",0.8f,"g",0.7f,"b",0d, "time", (0.03f))); //yellow
                iTween.ColorTo(visualTriangle, iTween.Hash("r",0.8f,"g",0.7f,"b",0d, "time", (0.03f))); //yellow

                ParticleSystem TrailPS13 = (ParticleSystem) TrailBlue.GetComponent("ParticleSystem");
                TrailPS13.enableEmission = false; 

                ParticleSystem TrailPS14 = (ParticleSystem) TrailGreen.GetComponent("ParticleSystem");
                TrailPS14.enableEmission = false; 

                ParticleSystem TrailPS15 = (ParticleSystem) TrailRed.GetComponent("ParticleSystem");
                TrailPS15.enableEmission = false; 	

                ParticleSystem TrailPS16 = (ParticleSystem) TrailWhite.GetComponent("ParticleSystem");
                TrailPS16.enableEmission = true; 	
                break;
            case 4:
                iTween.ColorTo(visualCube, iTween.Hash("r",0.9,"g",0.9,"b",0.9, "time", (0.03f))); //white
                iTween.ColorTo(visualSphere, iTween.Hash("r",0.9,"g",0.9,"b",0.9, "time", (0.03f))); //white
                iTween.ColorTo(visualTriangle, iTween.Hash("r",0.9,"g",0.9,"b",0.9, "time", (0.03f))); //white

                ParticleSystem TrailPS17 = (ParticleSystem) TrailBlue.GetComponent("ParticleSystem");
                TrailPS17.enableEmission = false; 

                ParticleSystem TrailPS18 = (ParticleSystem) TrailGreen.GetComponent("ParticleSystem");
                TrailPS18.enableEmission = false; 

                ParticleSystem TrailPS19 = (ParticleSystem) TrailRed.GetComponent("ParticleSystem");
                TrailPS19.enableEmission = false; 	

                ParticleSystem TrailPS20 = (ParticleSystem) TrailWhite.GetComponent("ParticleSystem");
                TrailPS20.enableEmission = true; 	
                break;
        }
    }

    public void GoCube(){
        StartCoroutine(delayGoCube());
    }
    /// <summary>
    /// The 0.15s delay lets the shape swap happen mid-jump instead of at take-off.
    /// </summary>
    IEnumerator delayGoCube(){
        yield return new WaitForSeconds(.15f);
        visualSphere.SetActive(false);
        visualCube.SetActive(true);
        visualTriangle.SetActive(false);}
	
    public void GoSphere(){
        StartCoroutine(delayGoSphere());
    }
    IEnumerator delayGoSphere(){
        yield return new WaitForSeconds(.15f);
        visualSphere.SetActive(true);
        visualCube.SetActive(false);
        visualTriangle.SetActive(false);
    }

    public void GoTriangle(){
        Debug.Log ("Go TRIANGLE");
        StartCoroutine(delayGoTriangle());
    }
    IEnumerator delayGoTriangle(){
        yield return new WaitForSeconds(.15f);
        visualTriangle.SetActive(true);
        visualSphere.SetActive(false);
        visualCube.SetActive(false);
    }
	
    /// <summary>
    /// Shows why a jump was refused. A parameter of -1 means that attribute did match, so its
    /// bubble stays hidden. Colour 4 maps to the NotBlack object.
    /// </summary>
    public void CantEven(int shape, int color){
        // If a tile is being hidden, it is revealed again and marked unvisited before the bubble
        // appears.
        if(GM.HidingTile != null)
        {
            GM.HidingTP.Visited = false;
            GM.HidingTile.SetActive(true);

            GameObject effect = CFX_SpawnSystem.GetNextObject(JumpEffect, true);
            effect.transform.position = GM.HidingTile.transform.position;

            // The camera position for tutorial step 2 is hard-set here and must match that
            // tutorial's layout.
            if((GM.TutorialLevelTest==2)||(ApplicationModel.TutorialLevel == 2)){
                Camera.main.transform.position = new Vector3(1.5f, 6f, -3f);
                GM.ChangeTutorialText();
            }


        }


        GM.TalkPlane.SetActive(true);

        TurnOffTalkShapes();
        if(color == 0){
            GM.NotRed.SetActive(true);
        }
        if(color == 1){
            GM.NotBlue.SetActive(true);
        }
        if(color == 2){
            GM.NotGreen.SetActive(true);
        }
        if(color == 3){
            GM.NotYellow.SetActive(true);
        }
        if(color == 4){
            GM.NotBlack.SetActive(true);
        }

        // The square and circle bubbles come in variants chosen by possiblecolors, 2 to 5. Any
        // other count shows no shape bubble; the triangle has a single variant.
        if(shape == 0){

            if(GM.possiblecolors == 2)
            {
                GM.NotSquare2.SetActive(true);
            }
            else if(GM.possiblecolors == 3)
            {
                GM.NotSquare3.SetActive(true);
            }
            else if(GM.possiblecolors == 4)
            {
                GM.NotSquare4.SetActive(true);
            }
            else if(GM.possiblecolors == 5)
            {
                GM.NotSquare5.SetActive(true);
            }
        }
        if(shape == 1){

            if(GM.possiblecolors == 2)
            {
                GM.NotCircle2.SetActive(true);
            }
            else if(GM.possiblecolors == 3)
            {
                GM.NotCircle3.SetActive(true);
            }
            else if(GM.possiblecolors == 4)
            {
                GM.NotCircle4.SetActive(true);
            }
            else if(GM.possiblecolors == 5)
            {
                GM.NotCircle5.SetActive(true);
            }

        }
        if(shape == 2){
            GM.NotTriangle.SetActive(true);
        }

        // Started by name so that JumpToPlace, CantMoveDiagonal and the next refusal can stop it;
        // a typed StartCoroutine could not be stopped by string.
        StopCoroutine("turnOffTalk");
        StartCoroutine("turnOffTalk");

    }

    public void CantMoveDiagonal(){

        if(GM.HidingTile != null)
        {
            GM.HidingTP.Visited = false;
            GM.HidingTile.SetActive(true);
            GameObject effect = CFX_SpawnSystem.GetNextObject(JumpEffect, true);
            effect.transform.position = GM.HidingTile.transform.position;

            if((GM.TutorialLevelTest==3)||(ApplicationModel.TutorialLevel==3)){
                Camera.main.transform.position = new Vector3(1.58f, 6.01f, -1.08f);
            }

        }

        // Restarts the 2s hide timer, so repeated refusals keep the bubble up for a full 2s after
        // the last one.
        StopCoroutine("turnOffTalk");
        GM.TalkPlane.SetActive(true);

        TurnOffTalkShapes();
        GM.NoDiagonal.SetActive(true);
        GM.YesHorizontal.SetActive(true);

        StartCoroutine("turnOffTalk");
    }

    private IEnumerator turnOffTalk(){
        yield return new WaitForSeconds(2f);
        TurnOffTalkShapes();
        GM.TalkPlane.SetActive(false);
    }

    /// <summary>
    /// Hides every object tagged "CanCannot". FindGameObjectsWithTag only sees active objects, so
    /// anything already hidden is left alone.
    /// </summary>
    public void TurnOffTalkShapes(){
        GameObject[] go2 = GameObject.FindGameObjectsWithTag("CanCannot");
        foreach(GameObject go in go2) go.SetActive(false);
    }


    /// <summary>
    /// The top entry is the tile being undone. It is restored (counted back as unvisited), popped,
    /// and then the piece jumps to the new top. If the top is the starting tile, nothing happens,
    /// which also keeps the stack from emptying.
    /// </summary>
    public void UndoLastMove(){

        if( (UndoList[UndoList.Count-1].StartingTile)){return;}

        UndoList[UndoList.Count-1].Restart(true);

        UndoList.RemoveAt(UndoList.Count-1);

        UndoList[UndoList.Count-1].UndoToThisTile();


    }

}
