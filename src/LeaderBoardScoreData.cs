/*
 * Holds a leaderboard entry as strings and converts score and rank to numbers on request.
 */
using System;

public class LeaderBoardScoreData {
	public string leaderBoardId;
	public string rank;
	
	public string leaderBoardScore;
	
	public float GetFloatScore() {
		// Convert.ToSingle parses with the current culture's number format.
		return Convert.ToSingle(leaderBoardScore);
	}
	
	public int GetIntScore() {
		// Convert.ToInt32 returns 0 for null and throws FormatException for non-numeric text.
		return Convert.ToInt32(leaderBoardScore);
	}
	
	public int GetRank() {
		return Convert.ToInt32(rank);
	}
}
