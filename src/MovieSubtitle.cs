/// <summary>
/// One subtitle of a movie: its text and when it shows, in seconds.
/// </summary>
public class MovieSubtitle
{
	public float startTime;
	public float endTime;
	public string text = "";
}
