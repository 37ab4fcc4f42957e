/*
 * A friend-list entry that shows a rank and a score; setting either property also rewrites its
 * label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendScoreObject : FriendObject
{

	[SerializeField]
	private Text txtRank;
	[SerializeField]
	private Text txtScore;

	private int rank;
	private long score;

	public int Rank {
		get {
			return rank;
		}
		set {
			rank = value;
			// Rank 3 shows as "3°"; a score of 1200 as "1200m".
			txtRank.text = value.ToString ()+"°";
		}
	}

	public long Score {
		get {
			return score;
		}
		set {
			score = value;
			txtScore.text = value.ToString ()+"m";
		}
	}
}
