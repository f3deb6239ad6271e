/*
 * String constants naming Unity layers, kept in one place for reuse.
 */
using UnityEngine;

/// <summary>
/// Holds only const members, so values are read through the type name, as in LAYER_NAME.ACTOR.
/// </summary>
public struct LAYER_NAME
{
    public const string DEFAULT = "Default";
    public const string ACTOR = "Actor";
    public const string MAIN_ROLE = "MainRole";
    public const string EFFECT = "Effect";
    public const string OPTIONAL_EFFECT = "OptionalEffect";
    public const string OPTIONAL_EFFECT_FOR_MAINROLE = "OptionalEffectForMainRole";
    public const string SCENE_WALKABLE = "SceneWalkable";
    public const string SCENE_NOTWALKABLE = "SceneNotWalkable";
    /// <summary>
    /// The GUI constant's value is NGUI, not GUI.
    /// </summary>
    public const string GUI = "NGUI";
    public const string AVATAR = "Avatar";
    public const string OBSTRUCT = "Obstruct";		// blocks the view of the camer
    public const string IMPACT = "Impact";
    public const string VOLUME_SHAFT = "VolumeShaft";
    public const string FOOT_STEP_SOUND = "FootStepSound";
    public const string HUD = "HUD";
}
