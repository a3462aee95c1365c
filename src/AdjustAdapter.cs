/*
 * Wraps the Adjust SDK: Start configures it for the production environment with info-level
 * logging, and TrackEvent reports a named event.
 */
using com.adjust.sdk;

public class AdjustAdapter
{
	private const string ADJUST_APP_TOKEN = "YOUR_ADJUST_APP_TOKEN";
	public AdjustAdapter ()
	{
	}
	
	public static void Start ()
	{
		AdjustConfig config = new AdjustConfig (ADJUST_APP_TOKEN, AdjustEnvironment.Production);
		config.setLogLevel (AdjustLogLevel.Info);
		Adjust.start (config);
	}
	
	public void Destroy ()
	{

	}

	public static void TrackEvent(string eventName)
	{
		Adjust.trackEvent(new AdjustEvent(eventName));
	}
}
