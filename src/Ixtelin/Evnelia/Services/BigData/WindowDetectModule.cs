/*
 * Queues window-sizing events in memory and writes them as Avro records on request.
 * MaximumViaMainUI and NormalSizeViaMainUI add a record under a lock.
 * TrySerializeAvroDataToFileAync runs on the thread pool, takes the same lock, appends every
 * queued record to the file and empties the queue only after the writer has closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avro;
using Avro.File;
using Avro.Generic;
using Ixtelin.Evnelia.Model.BigData.Interfaces;

namespace Ixtelin.Evnelia.Services.BigData
{
    /// <summary>
    /// Records each maximize and normal-size of the main window with its UTC time, and appends the
    /// records to BigData\WindowDetect.avro in the user's data folder.
    /// </summary>
    public class WindowDetectModule : IWindowDetectModule
    {
        /// <summary>
        /// Each record holds an Action string and a TimeUtc long; the schema is parsed once and
        /// shared by the writer and every record.
        /// </summary>
        private static readonly RecordSchema Schema = (RecordSchema)Avro.Schema.Parse(
            "{\"type\":\"record\",\"name\":\"WindowDetect\",\"namespace\":\"Ixtelin.Evnelia.BigData\",\"fields\":[" +
            "{\"name\":\"Action\",\"type\":\"string\"},{\"name\":\"TimeUtc\",\"type\":\"long\"}]}");

        /// <summary>
        /// Records not yet written; every access locks it, since recording and writing may run on
        /// different threads.
        /// </summary>
        private readonly List<GenericRecord> _pending = new List<GenericRecord>();

        private static readonly string FilePath = Path.Combine(ConstantResource.UserDataDirectory, "BigData", "WindowDetect.avro");

        public void MaximumViaMainUI()
        {
            Record("Maximum");
        }

        public void NormalSizeViaMainUI()
        {
            Record("Normal");
        }

        private void Record(string action)
        {
            var record = new GenericRecord(Schema);
            record.Add("Action", action);
            // Ticks count 100-nanosecond intervals from the DateTime epoch, not Unix milliseconds.
            record.Add("TimeUtc", DateTime.UtcNow.Ticks);
            lock (_pending)
            {
                _pending.Add(record);
            }
        }

        public Task<bool> TrySerializeAvroDataToFileAync()
        {
            return Task.Run(() =>
            {
                lock (_pending)
                {
                    try
                    {
                        // Creates the BigData folder on first use; it does nothing when the folder
                        // already exists.
                        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                        var datumWriter = new GenericDatumWriter<GenericRecord>(Schema);
                        // An existing file is appended to, keeping its earlier records and header;
                        // otherwise a new file is written with the schema.
                        using (IFileWriter<GenericRecord> writer = File.Exists(FilePath)
                            ? DataFileWriter<GenericRecord>.OpenAppendWriter(datumWriter, FilePath)
                            : DataFileWriter<GenericRecord>.OpenWriter(datumWriter, FilePath))
                        {
                            foreach (GenericRecord record in _pending)
                            {
                                writer.Append(record);
                            }
                        }
                        // Clearing comes after the using block, so when a write throws, the
                        // records stay queued for the next call.
                        _pending.Clear();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged and reported as false instead of being thrown.
                        UtilityHelper.PrintLog(string.Format("[WindowDetectModule] writing {0} failed.\r\n{1}", FilePath, ex), null, true);
                        return false;
                    }
                }
            });
        }
    }
}
