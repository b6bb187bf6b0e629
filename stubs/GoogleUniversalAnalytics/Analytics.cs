// Stand-in for the Google Universal Analytics plug-in (an outside service): nothing is sent.
public class Analytics
{
	/// <summary>Null until something creates the tracker.</summary>
	public static GoogleUniversalAnalytics gua;
}

public class GoogleUniversalAnalytics
{
	public void sendEventHit(string category, string action, string label, int value = 0) { }
}
