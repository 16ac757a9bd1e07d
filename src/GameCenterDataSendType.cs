/*
 * Integer codes for the reliable and unreliable modes of sending data.
 */
using UnityEngine;





public class GameCenterDataSendType  { 
	public const int RELIABLE   = 0;
	public const int UNRELIABLE = 1;

}
