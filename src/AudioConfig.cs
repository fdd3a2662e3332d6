/*
 * Defines static string keys for sound effects, read as AudioConfig.NAME without an instance. Each
 * key's value equals its field name, except ZENGE_3. The class has no methods. Because the fields
 * are public and not readonly, any code can reassign them at runtime.
 */
using UnityEngine;

public class AudioConfig : MonoBehaviour {

    public static string ON_TARGET_C = "ON_TARGET_C";
    public static string ON_TARGET_A = "ON_TARGET_A";
    public static string ON_TARGET_G = "ON_TARGET_G";
    public static string ON_TARGET_E = "ON_TARGET_E";
    public static string ON_TARGET_D = "ON_TARGET_D";
    public static string ON_TARGET_C2 = "ON_TARGET_C2";

    public static string ROTATE = "ROTATE";

    public static string ROTATE_1 = "ROTATE_1";
    public static string ROTATE_3 = "ROTATE_3";

    public static string ZENGE_1 = "ZENGE_1";
    public static string ZENGE_2 = "ZENGE_2";
    /// <summary>
    /// Its value is MOVE rather than ZENGE_3, so it equals any key written as the string MOVE.
    /// </summary>
    public static string ZENGE_3 = "MOVE";

    public static string MOVE_1_SIDE = "MOVE_1_SIDE";

    public static string ANIMATE_LEVEL_IN_LONG = "ANIMATE_LEVEL_IN_LONG";
    public static string ANIMATE_LEVEL_IN_SHORT = "ANIMATE_LEVEL_IN_SHORT";
    public static string ANIMATE_LEVEL_OUT = "ANIMATE_LEVEL_OUT";
    public static string ANIMATE_LEVEL_OUT_2 = "ANIMATE_LEVEL_OUT_2";
    public static string ANIMATE_LEVEL_VICTORY = "ANIMATE_LEVEL_VICTORY";

    public static string PAIR_CONNECTORS_SFX_1 = "PAIR_CONNECTORS_SFX_1";
    public static string PAIR_CONNECTORS_SFX_2 = "PAIR_CONNECTORS_SFX_2";

    public static string CLICK = "CLICK";

    public static string LIFT_UP = "LIFT_UP";

    public static string LIFT_DOWN = "LIFT_DOWN";

    public static string KLOCEK_DENY_MOVE = "KLOCEK_DENY_MOVE";

    public static string BEAM_LIGHT_UP = "BEAM_LIGHT_UP";
    public static string BEAM_LIGHT_LOOP = "BEAM_LIGHT_LOOP";


    public static string PILLAR_SIGN_PAIR = "PILLAR_SIGN_PAIR";

}
