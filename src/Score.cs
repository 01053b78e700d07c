/// <summary>
/// The bonuses counted in a level and the most that it holds.
/// </summary>
[System.Serializable]
public class Score {

	public int birdscore;
	public int bonescore;
	public int fishscore;
	public int mouseCount;
	public int maxFishCount;
	public int maxMouseCount;
}
