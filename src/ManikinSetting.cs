/*
 * Holds per-body-part physics data in an asset that static accessors load lazily from Resources.
 * The first access loads every ManikinSetting under Resources, keeps the first, and later calls
 * reuse it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(fileName = "Assets/Resources/ManikinSettingsAsset", menuName = "GameConfigs/Base/ManikinSettingsAsset", order = 1)]
public class ManikinSetting : ScriptableObject
{
  #region singleton
  private static ManikinSetting _current;

  private static ManikinSetting current => _current ?? Init();

  private static ManikinSetting Init()
  {
    // With no such asset, indexing [0] throws.
    _current = Resources.LoadAll<ManikinSetting>(string.Empty)[0];
    return _current;
  }
  #endregion
  [System.Serializable]
  public struct HitSettings
  {
    public float cost;
    public float minForceHit;
    public float maxForceHit;
  }

  [System.Serializable]
  public struct PartBody
  {
    public string part;
    public float mass;
    public MyVector3 centerOfMass;
    public HitSettings hit;
  }

  public List<PartBody> All;

  public static PartBody Get(int id) => current.All[id];

  public static PartBody Get(string part)
  {
    // For an unknown name, Find returns the default struct, with a null part and all zero values,
    // rather than throwing.
    return current.All.Find(x => x.part == part);
  }

  public static List<string> AllParts => current.All.Select(x => x.part).ToList();

}
