// Stand-in for the maker's MPModel library, written from DecodeUtils' calls.
namespace MPModel.Enums
{
    /// <summary>
    /// What starts a trigger.
    /// </summary>
    public enum ETriggerCondition
    {
        Byte,
        Error,
        Field,
        DetectionFrame
    }

    /// <summary>
    /// Kind of log a timing detail is linked to. No member is named by DecodeUtils; the default one
    /// lets XmlSerializer write a new CEventTimingDetailLinkedObject.
    /// </summary>
    public enum ELogType
    {
        Unknown
    }
}
