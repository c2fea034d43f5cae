/// <summary>
/// A set of tip ids handed out in turn, starting over after the last.
/// </summary>
public class ShowTipInfo
{
	string[] m_tips;
	int m_next;

	public ShowTipInfo(params string[] tips)
	{
		m_tips = tips;
	}

	public string GetNext()
	{
		string tip = m_tips[m_next];
		m_next = (m_next + 1) % m_tips.Length;
		return tip;
	}
}
