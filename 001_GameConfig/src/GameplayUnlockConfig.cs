/*
 * Holds one row of a feature-unlock table. It ties a GameplayFeatureType to display text, an entry
 * style and the map, neighborhood, guide and hospital values read with it. All fields are
 * read-only and are filled in a fixed order from a Luban ByteBuf.
 */
namespace GameConfig {
using Luban;


public sealed class GameplayUnlockConfig :  Luban.BeanBase 
{
    public GameplayUnlockConfig(Luban.ByteBuf _buf) 
    {
        // The reads must stay in exactly this order, because each one consumes the next bytes of
        // the buffer. Enum values are read as int and cast, so an int with no named member still
        // becomes an enum value and no error is raised.
        Id = (GameConfig.GameplayFeatureType)_buf.ReadInt();
        Icon = _buf.ReadString();
        Name = _buf.ReadString();
        Desc = _buf.ReadString();
        ShowMessageBox = _buf.ReadBool();
        EntryUIStyle = (GameConfig.GameplayEntryStyleType)_buf.ReadInt();
        MapId = _buf.ReadInt();
        NeighborhoodLevel = _buf.ReadInt();
        GuideModule = _buf.ReadInt();
        GuideStepId = _buf.ReadInt();
        HospitalLevel = _buf.ReadInt();
    }

    public static GameplayUnlockConfig DeserializeGameplayUnlockConfig(Luban.ByteBuf _buf)
    {
        return new GameConfig.GameplayUnlockConfig(_buf);
    }

    public readonly GameConfig.GameplayFeatureType Id;
    public readonly string Icon;
    public readonly string Name;
    public readonly string Desc;
    public readonly bool ShowMessageBox;
    public readonly GameConfig.GameplayEntryStyleType EntryUIStyle;
    public readonly int MapId;
    public readonly int NeighborhoodLevel;
    public readonly int GuideModule;
    public readonly int GuideStepId;
    public readonly int HospitalLevel;

    /// <summary>
    /// GetTypeId returns this constant, which identifies this bean type.
    /// </summary>
    public const int __ID__ = 1003018508;
    public override int GetTypeId() => __ID__;

    /// <summary>
    /// The record holds no nested beans, so there is nothing to resolve and the body is empty.
    /// </summary>
    public  void ResolveRef(Tables tables)
    {
    }

    /// <summary>
    /// Every field, including the last one, is followed by a comma before the closing brace.
    /// </summary>
    public override string ToString()
    {
        return "{ "
        + "id:" + Id + ","
        + "icon:" + Icon + ","
        + "name:" + Name + ","
        + "desc:" + Desc + ","
        + "showMessageBox:" + ShowMessageBox + ","
        + "entryUIStyle:" + EntryUIStyle + ","
        + "mapId:" + MapId + ","
        + "neighborhoodLevel:" + NeighborhoodLevel + ","
        + "guideModule:" + GuideModule + ","
        + "guideStepId:" + GuideStepId + ","
        + "hospitalLevel:" + HospitalLevel + ","
        + "}";
    }
}

}
