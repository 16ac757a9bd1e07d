/*
 * Forwards a button callback to the assigned tile's ClickedHere method.
 */
using UnityEngine;

public class myButton : MonoBehaviour {
	
	public _TilePuzzle myTile;

	public void CallTile(){
		myTile.ClickedHere();
	}
}
