
/*
 * VersionSerializer describes an app release: its number, download URL, whether the update is
 * forced, and an optional file name. ObjectBusinessSerializerV1_6 adds tables and an AppVersion to
 * the business object. AppVersion is filled from domains.AppInfo.VERSION when the object is
 * constructed.
 */
namespace ralvito.Serializer.v1_6;

public class VersionSerializer
{
    public VersionSerializer()
    {

    }
    public int Version { get; set; }
    public string URL { get; set; }
    public bool ForceUpdate { get; set; }
    public string? FileName { get; set; }
}
public class ObjectBusinessSerializerV1_6
       :ObjectBusinessSerializer
{
    public List<BusinessTableSerializer> TableSerializers { get; set; }
    public string AppVersion { get; set; }
    public ObjectBusinessSerializerV1_6()
    {
        this.AppVersion = domains.AppInfo.VERSION;
    }
}
