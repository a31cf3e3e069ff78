/// <summary>
/// A serializable pair of a string id and an integer count.
/// </summary>
[System.Serializable]
public class IdNum
{
	public string id;
	public int num;
}
