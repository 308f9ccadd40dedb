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
    /// Kind of log a timing detail is linked to; no member is named by DecodeUtils.
    /// </summary>
    public enum ELogType
    {
    }
}
