/*
 * A settings store indexed by property name, with Save to persist changes.
 */
namespace Ixtelin.Evnelia.Api
{
    public interface ISettings
    {
        object this[string propertyName] { get; set; }

        void Save();
    }
}
