// Stand-in for the Google Analytics Plugin for Unity (v3): the GoogleAnalyticsV3 tracker and its
// fluent hit builders. Nothing is sent; each session start and hit is written to the log as one
// line starting with "[GA]". getInstance() is never null: with no tracker in the scene it makes
// one on a GameObject of its own.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	static GoogleAnalyticsV3 instance;

	public static GoogleAnalyticsV3 getInstance()
	{
		if (instance == null) {
			new GameObject("GAv3").AddComponent<GoogleAnalyticsV3>();
		}
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	public void StartSession()
	{
		Debug.Log("[GA] session start");
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("[GA] event category=" + builder.GetEventCategory() + " action=" + builder.GetEventAction()
			+ " label=" + builder.GetEventLabel() + " value=" + builder.GetEventValue());
	}

	public void LogScreen(AppViewHitBuilder builder)
	{
		Debug.Log("[GA] screen name=" + builder.GetScreenName() + builder.GetCustoms());
	}

	public void LogSocial(SocialHitBuilder builder)
	{
		Debug.Log("[GA] social network=" + builder.GetSocialNetwork() + " action=" + builder.GetSocialAction()
			+ " target=" + builder.GetSocialTarget());
	}
}

public class EventHitBuilder
{
	string category = "";
	string action = "";
	string label = "";
	long value;

	public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
	public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }

	public string GetEventCategory() { return category; }
	public string GetEventAction() { return action; }
	public string GetEventLabel() { return label; }
	public long GetEventValue() { return value; }
}

public class AppViewHitBuilder
{
	string screenName = "";
	string customs = "";

	public AppViewHitBuilder SetScreenName(string screenName) { this.screenName = screenName; return this; }

	public AppViewHitBuilder SetCustomDimension(int dimensionNumber, string value)
	{
		customs += " dimension" + dimensionNumber + "=" + value;
		return this;
	}

	public AppViewHitBuilder SetCustomMetric(int metricNumber, string value)
	{
		customs += " metric" + metricNumber + "=" + value;
		return this;
	}

	public string GetScreenName() { return screenName; }

	/// <summary>The custom dimensions and metrics as " dimensionN=v metricN=v", in the order set.</summary>
	public string GetCustoms() { return customs; }
}

public class SocialHitBuilder
{
	string network = "";
	string action = "";
	string target = "";

	public SocialHitBuilder SetSocialNetwork(string socialNetwork) { network = socialNetwork; return this; }
	public SocialHitBuilder SetSocialAction(string socialAction) { action = socialAction; return this; }
	public SocialHitBuilder SetSocialTarget(string socialTarget) { target = socialTarget; return this; }

	public string GetSocialNetwork() { return network; }
	public string GetSocialAction() { return action; }
	public string GetSocialTarget() { return target; }
}
