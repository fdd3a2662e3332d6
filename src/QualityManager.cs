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
	}

	void Awake()
	{
	}

	public void BatterySaveOn()
	{
	}

	public void BatterySaveOff()
	{
	}

}
