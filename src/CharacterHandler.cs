/*
 * Switches the displayed Live2D character between a built-in default model and externally loaded
 * ones, and points a shared CubicParameter at the active model's parts. LoadChibi hides or
 * destroys the previous model, brings up the chosen one and then calls LoadCharacter, which
 * resolves each part name from a metadata dictionary to a CubismRenderer under the model's
 * "Drawables" child. The default model uses the inline DefualtMeta table, while external models
 * use the Meta of an entry in the static Externals list. CurrentIndex records which model is
 * active so the next switch knows what to tear down.
 */
using System.Collections.Generic;
using Live2D.Cubism.Framework.Json;
using Live2D.Cubism.Rendering;
using UnityEngine;

public class CharacterHandler : MonoBehaviour
{
    public static bool isHidden = false;
    /// <summary>
    /// Receives every renderer reference and the ribbon and wing settings in LoadCharacter, plus
    /// the active CubismModel in LoadChibi; the same object is rewired on each switch.
    /// </summary>
    public FentaVo.CubicParameter cubicParameter;
    /// <summary>
    /// Zero-based position in Externals of the active external model; -1 stands for the default
    /// model and is also the starting value.
    /// </summary>
    public int CurrentIndex = -1;
    /// <summary>
    /// Part names for the default model: each R_ key maps to a child name under its "Drawables"
    /// transform, and an empty value, as for the lower arms, leaves that renderer null. HasRibbon
    /// and HasWings hold text that LoadCharacter parses with Convert.ToBoolean. External metadata
    /// must carry the same keys, since LoadCharacter reads every one by indexer.
    /// </summary>
    public Dictionary<string, string> DefualtMeta = new Dictionary<string, string>
    {
        { "Name", "Awoo" },
        { "R_NormalEyesLeft", "EyeballLeft" },
        { "R_HeartEyeLeft", "HeartEyeLeft" },
        { "R_SquishEyeLeft", "EyeSquintLeft" },
        { "R_StarEyeLeft", "EyeStarLeft" },
        { "R_CalmEyeLeft", "EyeCalmLeft" },
        { "R_EyeLashLeft", "EyeLashLeft" },
        { "R_EyeWhiteLeft", "EyeWhiteLeft" },
        { "R_EyeOverheadLeft", "EyeOverHeadLeft" },
        { "R_NormalEyesRight", "EyeballRight" },
        { "R_HeartEyeRight", "HeartEyeRight" },
        { "R_SquishEyeRight", "EyeSquintRight" },
        { "R_StarEyeRight", "EyeStarRight" },
        { "R_CalmEyeRight", "EyeCalmRight" },
        { "R_EyeLashRight", "EyeLashRight" },
        { "R_EyeWhiteRight", "EyeWhiteRight" },
        { "R_EyeOverheadRight", "EyeOverHeadRight" },
        { "R_HatNormal", "Hat" },
        { "R_HatMaga", "Maga" },
        { "R_HairBack", "HairBack2" },
        { "R_HairFront", "HairFront2" },
        { "R_EarLeft", "EarLeft2" },
        { "R_EarRight", "EarRight2" },
        { "R_Face", "Face" },
        { "R_MouthOWO", "Mouth" },
        { "R_MouthAwoo", "MouthOpenSmall" },
        { "R_MouthPuff", "MouthPuff" },
        { "R_MouthOpen", "MouthOpen" },
        { "R_MouthOpenHalf", "HalfOpenMouthUp" },
        { "R_Outfit", "Outfit" },
        { "R_Hood", "Hood" },
        { "R_Ribbon", "Ribbon" },
        { "R_Tail", "Tail" },
        { "R_WingLeft", "WingLeft" },
        { "R_WingRight", "Wing2" },
        { "R_ArmLeftUpper", "ArmLeft" },
        { "R_ArmLeftLower", "" },
        { "R_ArmRightUpper", "ArmRight" },
        { "R_ArmRightLower", "" },
        { "HasRibbon", "False" },
        { "HasWings", "False" }
    };
    /// <summary>
    /// Built-in model that this class only shows or hides when switching.
    /// </summary>
    public Transform DefualtModel;
    /// <summary>
    /// Transform of the instance built from the current external entry; LoadChibi destroys it and
    /// clears this field before loading another model.
    /// </summary>
    public Transform ExternalModel;
    public static CharacterHandler Instance;
    void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// The index is one-based from the caller's side: 0 selects the default model and n selects
    /// Externals[n - 1]. For example LoadChibi(3) becomes index 2, so Externals[2] is loaded and
    /// CurrentIndex ends at 2.
    /// </summary>
    public void LoadChibi(int index)
    {
        index = index - 1;
        // Reselecting the active model does nothing. Because CurrentIndex starts at -1,
        // LoadChibi(0) before any other switch returns here and does not bind the default model's
        // renderers.
        if (CurrentIndex == index)
        {
            return;
        }
        // Tear down the outgoing model first: the default is only deactivated, while an external
        // one has its scene instance destroyed and its entry's deserialized data released.
        if (CurrentIndex == -1)
        {
            DefualtModel.gameObject.SetActive(false);
        }
        else
        {
            Destroy(ExternalModel.gameObject);
            ExternalModel = null;
            // Uses the old CurrentIndex, which is updated only at the end, so this unloads the
            // entry being left rather than the one being opened.
            Externals[CurrentIndex].UnloadModel();
        }

        if (index == -1)
        {
            DefualtModel.gameObject.SetActive(true);
            // Rebinds the shared parameter object to the default model's parts, because its
            // references still point at the previous model.
            LoadCharacter(DefualtModel, ref DefualtMeta);
            cubicParameter.model = DefualtModel.GetComponent<Live2D.Cubism.Core.CubismModel>();
        }
        else
        {

            // Reads the entry's file and deserializes its model data; Externals[index] must exist,
            // or the list indexer throws after the previous model has already been torn down.
            Externals[index].LoadModel();
            ExternalModel = Externals[index].ChibiModel.ToModel(false).transform;
            ExternalModel.SetParent(transform);
            // Uses the entry's Meta dictionary, which LoadMeta fills from the file, so each model
            // can name its parts differently.
            LoadCharacter(ExternalModel, ref Externals[index].Meta);
            cubicParameter.model = ExternalModel.GetComponent<Live2D.Cubism.Core.CubismModel>();
            
        }
        // Set only after the new model is wired up; the next call compares against and tears down
        // by this value.
        CurrentIndex = index;

    }
    /// <summary>
    /// Looks up each part by name under the model's "Drawables" child and stores its CubismRenderer
    /// on cubicParameter. An empty or null name yields null for that slot, a missing key throws
    /// KeyNotFoundException, and a name with no matching child makes Find return null so the
    /// GetComponent call throws.
    /// </summary>
    void LoadCharacter(Transform Character, ref Dictionary<string, string> Meta)
    {
        //Find Drawables
        Transform draw = Character.Find("Drawables");

        //All Renderers
        cubicParameter.r_NormalEyesLeft = string.IsNullOrEmpty(Meta["R_NormalEyesLeft"]) ? null : draw.Find(Meta["R_NormalEyesLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_HeartEyesLeft = string.IsNullOrEmpty(Meta["R_HeartEyeLeft"]) ? null : draw.Find(Meta["R_HeartEyeLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_SquishEyesLeft = string.IsNullOrEmpty(Meta["R_SquishEyeLeft"]) ? null : draw.Find(Meta["R_SquishEyeLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_StarEyesLeft = string.IsNullOrEmpty(Meta["R_StarEyeLeft"]) ? null : draw.Find(Meta["R_StarEyeLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_CalmEyesLeft = string.IsNullOrEmpty(Meta["R_CalmEyeLeft"]) ? null : draw.Find(Meta["R_CalmEyeLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_EyeLashLeft = string.IsNullOrEmpty(Meta["R_EyeLashLeft"]) ? null : draw.Find(Meta["R_EyeLashLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_EyeWhiteLeft = string.IsNullOrEmpty(Meta["R_EyeWhiteLeft"]) ? null : draw.Find(Meta["R_EyeWhiteLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_EyeOverheadLeft = string.IsNullOrEmpty(Meta["R_EyeOverheadLeft"]) ? null : draw.Find(Meta["R_EyeOverheadLeft"]).GetComponent<CubismRenderer>();

        cubicParameter.r_NormalEyesRight = string.IsNullOrEmpty(Meta["R_NormalEyesRight"]) ? null : draw.Find(Meta["R_NormalEyesRight"]).GetComponent<CubismRenderer>();
        cubicParameter.r_HeartEyesRight = string.IsNullOrEmpty(Meta["R_HeartEyeRight"]) ? null : draw.Find(Meta["R_HeartEyeRight"]).GetComponent<CubismRenderer>();
        cubicParameter.r_SquishEyesRight = string.IsNullOrEmpty(Meta["R_SquishEyeRight"]) ? null : draw.Find(Meta["R_SquishEyeRight"]).GetComponent<CubismRenderer>();
        cubicParameter.r_StarEyesRight = string.IsNullOrEmpty(Meta["R_StarEyeRight"]) ? null : draw.Find(Meta["R_StarEyeRight"]).GetComponent<CubismRenderer>();
        cubicParameter.r_CalmEyesRight = string.IsNullOrEmpty(Meta["R_CalmEyeRight"]) ? null : draw.Find(Meta["R_CalmEyeRight"]).GetComponent<CubismRenderer>();
        cubicParameter.r_EyeLashRight = string.IsNullOrEmpty(Meta["R_EyeLashRight"]) ? null : draw.Find(Meta["R_EyeLashRight"]).GetComponent<CubismRenderer>();
        cubicParameter.r_EyeWhiteRight = string.IsNullOrEmpty(Meta["R_EyeWhiteRight"]) ? null : draw.Find(Meta["R_EyeWhiteRight"]).GetComponent<CubismRenderer>();
        cubicParameter.r_EyeOverheadRight = string.IsNullOrEmpty(Meta["R_EyeOverheadRight"]) ? null : draw.Find(Meta["R_EyeOverheadRight"]).GetComponent<CubismRenderer>();

        cubicParameter.r_NormalHat = string.IsNullOrEmpty(Meta["R_HatNormal"]) ? null : draw.Find(Meta["R_HatNormal"]).GetComponent<CubismRenderer>();
        cubicParameter.r_MagaHat = string.IsNullOrEmpty(Meta["R_HatMaga"]) ? null : draw.Find(Meta["R_HatMaga"]).GetComponent<CubismRenderer>();

        cubicParameter.r_HairBack = string.IsNullOrEmpty(Meta["R_HairBack"]) ? null : draw.Find(Meta["R_HairBack"]).GetComponent<CubismRenderer>();
        cubicParameter.r_HairFront = string.IsNullOrEmpty(Meta["R_HairFront"]) ? null : draw.Find(Meta["R_HairFront"]).GetComponent<CubismRenderer>();
        cubicParameter.r_EarLeft = string.IsNullOrEmpty(Meta["R_EarLeft"]) ? null : draw.Find(Meta["R_EarLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_EarRight = string.IsNullOrEmpty(Meta["R_EarRight"]) ? null : draw.Find(Meta["R_EarRight"]).GetComponent<CubismRenderer>();
        cubicParameter.r_Face = string.IsNullOrEmpty(Meta["R_Face"]) ? null : draw.Find(Meta["R_Face"]).GetComponent<CubismRenderer>();

        cubicParameter.r_MouthOWO = string.IsNullOrEmpty(Meta["R_MouthOWO"]) ? null : draw.Find(Meta["R_MouthOWO"]).GetComponent<CubismRenderer>();
        cubicParameter.r_MouthAwoo = string.IsNullOrEmpty(Meta["R_MouthAwoo"]) ? null : draw.Find(Meta["R_MouthAwoo"]).GetComponent<CubismRenderer>();
        cubicParameter.r_MouthPuff = string.IsNullOrEmpty(Meta["R_MouthPuff"]) ? null : draw.Find(Meta["R_MouthPuff"]).GetComponent<CubismRenderer>();
        cubicParameter.r_MouthOpen = string.IsNullOrEmpty(Meta["R_MouthOpen"]) ? null : draw.Find(Meta["R_MouthOpen"]).GetComponent<CubismRenderer>();
        cubicParameter.r_MouthOpenHalf = string.IsNullOrEmpty(Meta["R_MouthOpenHalf"]) ? null : draw.Find(Meta["R_MouthOpenHalf"]).GetComponent<CubismRenderer>();

        cubicParameter.r_Outfit = string.IsNullOrEmpty(Meta["R_Outfit"]) ? null : draw.Find(Meta["R_Outfit"]).GetComponent<CubismRenderer>();

        cubicParameter.r_Hood = string.IsNullOrEmpty(Meta["R_Hood"]) ? null : draw.Find(Meta["R_Hood"]).GetComponent<CubismRenderer>();

        cubicParameter.r_Ribbon = string.IsNullOrEmpty(Meta["R_Ribbon"]) ? null : draw.Find(Meta["R_Ribbon"]).GetComponent<CubismRenderer>();
        cubicParameter.r_Tail = string.IsNullOrEmpty(Meta["R_Tail"]) ? null : draw.Find(Meta["R_Tail"]).GetComponent<CubismRenderer>();

        cubicParameter.r_WingLeft = string.IsNullOrEmpty(Meta["R_WingLeft"]) ? null : draw.Find(Meta["R_WingLeft"]).GetComponent<CubismRenderer>();
        cubicParameter.r_WingRight = string.IsNullOrEmpty(Meta["R_WingRight"]) ? null : draw.Find(Meta["R_WingRight"]).GetComponent<CubismRenderer>();

        cubicParameter.r_ArmLeftUpper = string.IsNullOrEmpty(Meta["R_ArmLeftUpper"]) ? null : draw.Find(Meta["R_ArmLeftUpper"]).GetComponent<CubismRenderer>();
        // With DefualtMeta the lower arm names are empty, so r_ArmLeftLower and r_ArmRightLower
        // are set to null for the default model.
        cubicParameter.r_ArmLeftLower = string.IsNullOrEmpty(Meta["R_ArmLeftLower"]) ? null : draw.Find(Meta["R_ArmLeftLower"]).GetComponent<CubismRenderer>();

        cubicParameter.r_ArmRightUpper = string.IsNullOrEmpty(Meta["R_ArmRightUpper"]) ? null : draw.Find(Meta["R_ArmRightUpper"]).GetComponent<CubismRenderer>();
        cubicParameter.r_ArmRightLower = string.IsNullOrEmpty(Meta["R_ArmRightLower"]) ? null : draw.Find(Meta["R_ArmRightLower"]).GetComponent<CubismRenderer>();

        //CharacterSettings
        cubicParameter.RibbonType = System.Convert.ToBoolean(Meta["HasRibbon"]) ? FentaVo.CubicParameter.RibbonStyle.Enabled : 0;
        // Like RibbonType above, this uses Convert.ToBoolean, which accepts "True" or "False" in
        // any letter case; DefualtMeta's "False" gives the enum's zero value, and any other text
        // throws FormatException.
        cubicParameter.WingType = System.Convert.ToBoolean(Meta["HasWings"]) ? FentaVo.CubicParameter.WingStyle.Both : 0;

    }
    /// <summary>
    /// Shared by every CharacterHandler; LoadChibi indexes it zero-based after subtracting one, so
    /// entry k is chosen by LoadChibi(k + 1).
    /// </summary>
    public static List<ExternalModelEntry> Externals = new List<ExternalModelEntry>();
}
