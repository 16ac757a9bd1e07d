/*
 * Holds a player's id, display name and the small and high-resolution profile image URLs, as
 * given.
 */
using UnityEngine;

public class GooglePlayerTemplate {

	public string playerId;
	public string name;
	public string iconImageUrl;
	public string hiResImageUrl;

	public GooglePlayerTemplate(string pId, string pName, string iconUrl, string imageUrl) {
		playerId = pId;
		name = pName;
		iconImageUrl = iconUrl;
		hiResImageUrl = imageUrl;
	}
}
