/*
 * Checks that the window-detect module from DCSService records window sizing and writes it to an
 * Avro file in the BigData folder under the user data directory. Each flush appends to the file
 * rather than overwriting it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avro.File;
using Avro.Generic;
using Ixtelin.Evnelia.Model.BigData.Interfaces;
using Ixtelin.Evnelia.Services;
using Ixtelin.Evnelia.Services.BigData;
using Xunit;

namespace MelraZo.Tests
{
    public class WindowDetectModuleTests
    {
        /// <summary>
        /// As MainWindow records a maximize and a normal size: each flush appends to the Avro file.
        /// </summary>
        [Fact]
        public async Task WindowSizingIsAppendedToTheAvroFile()
        {
            string path = Path.Combine(ConstantResource.UserDataDirectory, "BigData", "WindowDetect.avro");
            // Starts from no file, so the reader sees only this test's records.
            File.Delete(path);
            IWindowDetectModule module = DCSService.GetDetectModule<IWindowDetectModule>();

            module.MaximumViaMainUI();
            Assert.True(await module.TrySerializeAvroDataToFileAync());
            module.NormalSizeViaMainUI();
            Assert.True(await module.TrySerializeAvroDataToFileAync());

            var actions = new List<string>();
            using (IFileReader<GenericRecord> reader = DataFileReader<GenericRecord>.OpenReader(path))
            {
                // Records come back in file order, so the expected sequence is Maximum then
                // Normal.
                actions.AddRange(reader.NextEntries.Select(r => (string)r["Action"]));
            }
            // Deleted before asserting, so a failure still leaves no file behind.
            File.Delete(path);
            Assert.Equal(new[] { "Maximum", "Normal" }, actions);
        }
    }
}
