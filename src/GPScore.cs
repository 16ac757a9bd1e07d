/*
 * Holds one player's score and rank on one leaderboard for one time span and collection;
 * GPLeaderBoard keeps one per pair.
 */
using UnityEngine;

public class GPScore {

	public int score;
	public int rank;
	public GPBoardTimeSpan timeSpan;
	public GPCollectionType collection;
	public string leaderboardId;
	public string playerId;

	public GPScore(int vScore, int vRank, GPBoardTimeSpan vTimeSpan, GPCollectionType sCollection, string lbId, string pId) {
		score = vScore;
		rank = vRank;
		timeSpan = vTimeSpan;
		collection = sCollection;
		leaderboardId = lbId;
		playerId = pId;
	}
}
