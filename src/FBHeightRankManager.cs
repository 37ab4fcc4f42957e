/*
 * Builds the ranking's height markers: each call first destroys the markers from its previous
 * call, then makes one playerBox copy per cached score and hands it that score.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBHeightRankManager : MonoBehaviour
{
	[SerializeField]
	GameObject playerBox;
	List<GameObject> rankBoxes;

	FBRanking storedRanking;


	void OnEnable ()
	{
		storedRanking = GetComponent<FBRanking> ();
		rankBoxes = new List<GameObject> ();
	}

	public void SetupPlayerBoxes ()
	{
		ClearBoxes ();

		// With no cached scores the old markers are still removed and none are made.
		if (FBRanking.fbScores != null)
		{
			for (int i = 0; i < FBRanking.fbScores.Count; i++)
			{
				GameObject o = Instantiate<GameObject>(playerBox);
				FBPlayerHeight fbPlayerHeight = o.GetComponent<FBPlayerHeight>();
				fbPlayerHeight.FbScore = FBRanking.fbScores[i];
				rankBoxes.Add(o);
			}
		}
	}

	void ClearBoxes ()
	{
		for (int i = 0; i < rankBoxes.Count; i++)
		{
			Destroy(rankBoxes[i]);
		}
		rankBoxes.Clear ();
	}
}
