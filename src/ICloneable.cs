/*
 * Covariant contract whose Clone returns a new object of type T.
 */
namespace DecodeUtils
{
    public interface ICloneable<out T>
    {
        T Clone();
    }
}
