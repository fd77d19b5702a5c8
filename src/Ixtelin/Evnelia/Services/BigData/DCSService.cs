using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtelin.Evnelia.Model.BigData.Interfaces;

namespace Ixtelin.Evnelia.Services.BigData
{
    /// <summary>
    /// The usage data collection: its detect modules record what the user does, each into its own
    /// Avro file in the user's data folder.
    /// </summary>
    public static class DCSService
    {
        private static readonly List<IWindowDetectModule> _modules = new List<IWindowDetectModule> { new WindowDetectModule() };

        /// <summary>
        /// The running module of type T, or null once the service has stopped.
        /// </summary>
        public static T GetDetectModule<T>() where T : class
        {
            lock (_modules)
            {
                return _modules.OfType<T>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Writes what the modules still hold and stops them.
        /// </summary>
        public static async Task Stop()
        {
            IWindowDetectModule[] modules;
            lock (_modules)
            {
                modules = _modules.ToArray();
                _modules.Clear();
            }
            foreach (IWindowDetectModule module in modules)
            {
                await module.TrySerializeAvroDataToFileAync();
            }
        }
    }
}
