// Stand-in data for the online services (GameCircle, Game Center): online.txt in the working
// directory, read at each request. Lines: "player ID ALIAS", "friend ID ALIAS",
// "score BOARD ID ALIAS VALUE" (VALUE in hundredths of a second; lower is better).
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class OnlineScore
{
	public string board, id, alias;
	public long value;
	public int rank;
	public bool isFriend;
}

public class OnlineData
{
	public string[] player;
	public List<string[]> friends = new List<string[]>();
	private List<OnlineScore> scores = new List<OnlineScore>();

	public static OnlineData Load()
	{
		OnlineData data = new OnlineData();
		foreach (string line in File.Exists("online.txt") ? File.ReadAllLines("online.txt") : new string[0])
		{
			string[] w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 3 && w[0] == "player")
				data.player = w;
			else if (w.Length == 3 && w[0] == "friend")
				data.friends.Add(w);
			else if (w.Length == 5 && w[0] == "score")
				data.scores.Add(new OnlineScore { board = w[1], id = w[2], alias = w[3], value = long.Parse(w[4]) });
		}
		return data;
	}

	/// <summary>The board's scores, best first, ranked from 1 within the scope: everybody, or the friends and the player.</summary>
	public List<OnlineScore> Ranked(string board, bool friendsOnly)
	{
		HashSet<string> friendIds = new HashSet<string>(friends.Select(f => f[1]));
		List<OnlineScore> ranked = scores.Where(s => s.board == board && (!friendsOnly || friendIds.Contains(s.id) || (player != null && s.id == player[1])))
			.OrderBy(s => s.value).ToList();
		for (int i = 0; i < ranked.Count; i++)
		{
			ranked[i].rank = i + 1;
			ranked[i].isFriend = friendIds.Contains(ranked[i].id);
		}
		return ranked;
	}
}
