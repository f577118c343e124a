namespace CALLEMEX.Gears
{
    /// <summary>
    /// A value object written and read by its <see cref="CALLEMEX.SerializedMemberAttribute"/> fields.
    /// </summary>
    public interface ISerializableObject
    {
    }
}
