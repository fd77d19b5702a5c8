using System.IO;
using log4net;
using log4net.Config;

namespace Ixtelin.WPF.Library.Logging
{
    public class Log4netLogger
    {
        private ILog _logger;

        public void Configure(string configFilePath)
        {
            XmlConfigurator.Configure(LogManager.GetRepository(typeof(Log4netLogger).Assembly), new FileInfo(configFilePath));
        }

        public void CreateLogger(string name)
        {
            _logger = LogManager.GetLogger(typeof(Log4netLogger).Assembly, name);
        }

        public void LogError(string format, params object[] args)
        {
            // A message without arguments is logged as it is, so braces in an exception text
            // are not read as format items.
            _logger?.Error(args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
