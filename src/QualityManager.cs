using UnityEngine;
using UnityEngine.PostProcessing;

public class QualityManager : MonoBehaviour
{
	private static QualityManager instance;

	public PostProcessingProfile ppProfile;

	private Light[] lights;

	public bool leavePerPixelLight;

	public bool isHighQuality;

	private float originalDirectionalLightIntensity;

	private DirectionalLightMain light;

	public static QualityManager Get()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<QualityManager>();
		}

		return instance;
	}

	void Start ()
	{
		light = FindObjectOfType<DirectionalLightMain>();
		originalDirectionalLightIntensity = light.intensity;

		// Level 0 is the first entry in Unity's quality list. Only that level dims the light to
		// 0.9; other levels keep the scene's intensity.
		if (QualitySettings.GetQualityLevel() == 0)
		{
			light.intensity = 0.9f;
		}

		// The saved saver state, 1 for on, applies as the level starts.
		if (PlayerPrefs.GetInt("battery_save_state", 0) == 1)
		{
			BatterySaveOn();
		}
	}

	void Awake()
	{
		lights = FindObjectsOfType<Light>();
	}

	/// <summary>
	/// Lowers the quality: bloom off, the lights other than the main directional one off (unless
	/// leavePerPixelLight is set), and the main light dimmed as quality level 0 dims it.
	/// </summary>
	public void BatterySaveOn()
	{
		isHighQuality = false;
		ppProfile.bloom.enabled = false;
		if (!leavePerPixelLight)
		{
			SetOtherLightsEnabled(false);
		}
		light.intensity = 0.9f;
	}

	public void BatterySaveOff()
	{
		isHighQuality = true;
		ppProfile.bloom.enabled = true;
		SetOtherLightsEnabled(true);
		light.intensity = originalDirectionalLightIntensity;
	}

	void SetOtherLightsEnabled(bool state)
	{
		for (int i = 0; i < lights.Length; i++)
		{
			if (lights[i].GetComponent<DirectionalLightMain>() == null)
			{
				lights[i].enabled = state;
			}
		}
	}

}
