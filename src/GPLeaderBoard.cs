using UnityEngine;
using System.Collections.Generic;

public class GPLeaderBoard {

	public string id;
	public string name;

	// The current player's score, one for each time span and collection.
	private List<GPScore> _scores = new List<GPScore>();

	public GPLeaderBoard(string lId, string lName) {
		id = lId;
		name = lName;
	}

	/// <summary>
	/// Replaces the score kept for the same time span and collection.
	/// </summary>
	public void UpdateScore(GPScore score) {
		GPScore old = GetCurrentPlayerScore(score.timeSpan, score.collection);
		if(old != null) {
			_scores.Remove(old);
		}

		_scores.Add(score);
	}

	public void UpdateCurrentPlayerRank(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection) {
		GPScore score = GetCurrentPlayerScore(timeSpan, collection);
		if(score != null) {
			score.rank = rank;
		}
	}

	/// <summary>
	/// Returns null when no score was loaded for that time span and collection.
	/// </summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection) {
		return _scores.Find(s => s.timeSpan == timeSpan && s.collection == collection);
	}
}
