/*
 * Status code meaning a store request succeeded.
 */
using UnityEngine;



public class IOSStoreResultCode  {
	public const int STATUS_OK = 0;
	
}
