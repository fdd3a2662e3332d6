/*
 * Holds shared scene assets (materials, prefabs, a layer mask and color property names) and the
 * current colour set, reached through a singleton that is found on first use. It saves and loads
 * lighting settings for each colour set as binary files under the application data path. It reads
 * values from, and writes values to, three scene lights found by their marker components.
 * RefreshMaterials pushes the configured materials onto matching objects in the scene and chooses
 * each inner cube's material by its colour index.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class AssetsHolder : MonoBehaviour {

    public static string FRONT_COLOR = "_FrontColor";
    public static string TOP_COLOR = "_TopColor";
    public static string RIGHT_COLOR = "_RightColor";
    public static string RIM_COLOR = "_RimColor";

    /// <summary>
    /// Filled by Get; stays null until Get finds an AssetsHolder in the scene.
    /// </summary>
    static AssetsHolder instance;

    public LayerMask collidersLayer;

    /// <summary>
    /// Serialized but hidden in the inspector; within this class only SetColorSet assigns it, and
    /// it selects which lights data file is saved or loaded.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    EColorSet colorSet;

    [SerializeField]
    public Material levelBGMaterial;

    [SerializeField]
    public Material levelKlockiMaterial;

    [SerializeField]
    public Material levelKlockiMaterialLight;

    [SerializeField]
    public Material levelKlockiMaterialDark;

    [SerializeField]
    public Material levelKlockiMaterialVeryDark;

    [SerializeField]
    public Material innerCubeMaterial0;

    [SerializeField]
    public Material innerCubeMaterial1;

    [SerializeField]
    public Material innerCubeMaterial2;

    [SerializeField]
    public Material innerCubeMaterial3;


    public Material materialMiniKlocekNormal;
    public Material materialMiniKlocekSelected;

    public Transform outerShellConnectorPrefab;
    public Transform arrowsHelperGroupPrefab;
    public Transform appearAnimationParticlePrefab;
    public Transform disappearAnimationParticlePrefab;
    public Transform touchHighlightSpritePrefab;
    public Transform kostkaBlinkPrefab;
    public Transform revertKlocekButtonPrefab;
    public Transform collisionSignPrefab;

    public Color innerPillarSpriteColor;

    /// <summary>
    /// Limits deserialization to types from the assembly that defines LightsData, primitive types
    /// and string. Any other type name, or one that cannot be resolved, throws
    /// SerializationException, which stops the read.
    /// </summary>
    sealed class LightsDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != null && (type.Assembly == typeof(LightsData).Assembly || type.IsPrimitive || type == typeof(string)))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in lights data: " + typeName);
        }
    }

    /// <summary>
    /// The first call searches the scene with FindObjectOfType and caches the result; if none is
    /// found it returns null and searches again on the next call.
    /// </summary>
    public static AssetsHolder Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<AssetsHolder>();
        }
        return instance;
    }

    public EColorSet GetColorSet()
    {
        return colorSet;
    }

    public void SetColorSet(EColorSet setIn)
    {
        colorSet = setIn;
    }

    public void ChangeColorSetInEditor()
    {
    }

    /// <summary>
    /// DirectionalLightMain, ExtraLightInner and MovingPointLightScript must each be present in the
    /// scene with a Light component, or the lookups throw. Colours and rotations are copied into
    /// LightsData serializer wrappers through Fill before writing.
    /// </summary>
    public void SaveLightsData()
    {
        Light directionalLightMain = FindObjectOfType<DirectionalLightMain>().GetComponent<Light>();
        Light extraLightInner = FindObjectOfType<ExtraLightInner>().GetComponent<Light>();
        Light movingPointLight = FindObjectOfType<MovingPointLightScript>().GetComponent<Light>();
        LightsData data = new LightsData();
        data.colorSet = colorSet;
        data.directionalLightMainColor = new LightsData.ColorSerializer();
        data.directionalLightMainColor.Fill(directionalLightMain.color);
        data.directionalLightMainIntensity = directionalLightMain.intensity;
        data.directionalLightMainRotation = new LightsData.QuaternionSerializer();
        data.directionalLightMainRotation.Fill(directionalLightMain.transform.rotation);
        data.extraInnerLightColor = new LightsData.ColorSerializer();
        data.extraInnerLightColor.Fill(extraLightInner.color);
        data.extraInnerLightIntensity = extraLightInner.intensity;

        data.extraInnerLightRotation = new LightsData.QuaternionSerializer();
        data.extraInnerLightRotation.Fill(extraLightInner.transform.rotation);

        data.movingPointLightIntensity = movingPointLight.intensity;
        data.movingPointLightMainColor = new LightsData.ColorSerializer();
        data.movingPointLightMainColor.Fill(movingPointLight.color);

        data.movingPointLightRange = movingPointLight.range;

        BinaryFormatter bf = new BinaryFormatter();
        // One file per colour set, named data_set_ followed by the enum name; File.Create replaces
        // any existing file of that name.
        FileStream file = File.Create(Application.dataPath + "/Resources/LightsData/data_set_" + data.colorSet.ToString());
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Reads the file for the current colour set and applies colour, intensity, rotation and range
    /// to the three scene lights; if the file is missing it only logs a message.
    /// </summary>
    public void LoadLightsData()
    {
        if (File.Exists(Application.dataPath + "/Resources/LightsData/data_set_" + colorSet.ToString()))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder must be set before Deserialize so that every type named in the stream is
            // checked.
            bf.Binder = new LightsDataBinder();
            using FileStream file = File.Open(Application.dataPath + "/Resources/LightsData/data_set_" + colorSet.ToString(), FileMode.Open);
            LightsData data = (LightsData)bf.Deserialize(file);
            file.Close();

            Light directionalLightMain = FindObjectOfType<DirectionalLightMain>().GetComponent<Light>();
            Light extraLightInner = FindObjectOfType<ExtraLightInner>().GetComponent<Light>();
            Light movingPointLight = FindObjectOfType<MovingPointLightScript>().GetComponent<Light>();


            data.colorSet = colorSet;

            directionalLightMain.color = data.directionalLightMainColor.CLR;
            directionalLightMain.intensity = data.directionalLightMainIntensity;
                        
            directionalLightMain.transform.rotation = data.directionalLightMainRotation.QTR;

            extraLightInner.color = data.extraInnerLightColor.CLR;
            extraLightInner.intensity = data.extraInnerLightIntensity;
            extraLightInner.transform.rotation = data.extraInnerLightRotation.QTR;

            movingPointLight.intensity = data.movingPointLightIntensity;
            movingPointLight.color = data.movingPointLightMainColor.CLR;


            movingPointLight.range = data.movingPointLightRange;

        }
        else
        {
            Debug.Log("File doesn't exist at path");
        }
    }

    /// <summary>
    /// Returns early when levelKlockiMaterial is null, so every block below runs with it set. Each
    /// block finds all objects with one marker component and assigns sharedMaterial, which sets the
    /// renderer's material without making a copy for that renderer.
    /// </summary>
    public void RefreshMaterials()
    {
        if (levelKlockiMaterial == null)
        { return; }

        if (levelBGMaterial != null)
        {
            // When levelBGMaterial is set, a BGScript with a MeshRenderer must exist in the scene
            // or this line throws.
            BGScript boxPrefab = GameObject.FindObjectOfType<BGScript>();
            boxPrefab.transform.GetComponent<MeshRenderer>().sharedMaterial = levelBGMaterial;
        }

        if (levelKlockiMaterial != null)
        {
            MiniCubeOnBoxScript[] minicubePrefabs = GameObject.FindObjectsOfType<MiniCubeOnBoxScript>();
            for (int m = 0; m < minicubePrefabs.Length; m++)
            {
                minicubePrefabs[m].transform.GetComponent<MeshRenderer>().sharedMaterial = levelKlockiMaterial;
            }
        }

        if (levelKlockiMaterial != null)
        {
            NadKlocekScript[] klocekPrefabs = GameObject.FindObjectsOfType<NadKlocekScript>();
            for (int k = 0; k < klocekPrefabs.Length; k++)
            {
                // Klocek objects apply their materials through their own
                // ChangeKlockiMaterialInEditor instead of a direct assignment here.
                klocekPrefabs[k].ChangeKlockiMaterialInEditor();
            }
        }

        if (levelKlockiMaterial != null)
        {
            KostkaEdgeScript[] edgePrefabs = GameObject.FindObjectsOfType<KostkaEdgeScript>();
            for (int e = 0; e < edgePrefabs.Length; e++)
            {
                edgePrefabs[e].transform.GetComponent<MeshRenderer>().sharedMaterial = levelKlockiMaterial;
            }
        }

        if (levelKlockiMaterial != null)
        {
            KostkaCornerScript[] cornerPrefabs = GameObject.FindObjectsOfType<KostkaCornerScript>();
            for (int e = 0; e < cornerPrefabs.Length; e++)
            {
                cornerPrefabs[e].transform.GetComponent<MeshRenderer>().sharedMaterial = levelKlockiMaterial;
            }
        }


        if (levelKlockiMaterial != null)
        {
            EdgePartScript[] edgePrefabs = GameObject.FindObjectsOfType<EdgePartScript>();
            for (int e = 0; e < edgePrefabs.Length; e++)
            {
                edgePrefabs[e].transform.GetComponent<MeshRenderer>().sharedMaterial = levelKlockiMaterial;
            }
        }


        // Chooses a material by colour index 0 to 3, so index 2 gets innerCubeMaterial2; any other
        // index leaves the cube's material unchanged.
        InnerCubeScript[] innerCubes = GameObject.FindObjectsOfType<InnerCubeScript>();
        for (int i = 0; i < innerCubes.Length; i++)
        {
            if (innerCubes[i].GetColor() == 0)
            {
                innerCubes[i].transform.GetComponent<MeshRenderer>().sharedMaterial = innerCubeMaterial0;
            }
            else if (innerCubes[i].GetColor() == 1)
            {
                innerCubes[i].transform.GetComponent<MeshRenderer>().sharedMaterial = innerCubeMaterial1;
            }
            else if (innerCubes[i].GetColor() == 2)
            {
                innerCubes[i].transform.GetComponent<MeshRenderer>().sharedMaterial = innerCubeMaterial2;
            }
            else if (innerCubes[i].GetColor() == 3)
            {
                innerCubes[i].transform.GetComponent<MeshRenderer>().sharedMaterial = innerCubeMaterial3;
            }
        }
    }

    void Awake()
    {
    }


}
