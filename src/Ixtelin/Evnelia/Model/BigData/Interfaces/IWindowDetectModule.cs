using System.Threading.Tasks;

namespace Ixtelin.Evnelia.Model.BigData.Interfaces
{
    /// <summary>
    /// Records how the user sizes the main window.
    /// </summary>
    public interface IWindowDetectModule
    {
        void MaximumViaMainUI();

        void NormalSizeViaMainUI();

        /// <summary>
        /// Appends the records not yet written to the module's Avro file; false when that failed.
        /// </summary>
        Task<bool> TrySerializeAvroDataToFileAync();
    }
}
