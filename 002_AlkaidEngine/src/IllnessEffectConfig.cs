/*
 * A ScriptableObject asset that holds an ID and a name for an illness effect.
 */
using GameConfig;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 疾病特效
/// </summary>
public class IllnessEffectConfig : ScriptableObject
{
    [SerializeField] public int ID;
    [SerializeField] public string Name;
}
