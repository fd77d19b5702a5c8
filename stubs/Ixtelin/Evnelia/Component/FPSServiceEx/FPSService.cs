// Stand-in for the overlay's video recording component: the encoders it lists are the codec
// libraries found beside the exe (openh264*.dll).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtelin.Evnelia.Component.FPSServiceEx
{
    public class FPSService
    {
        private static readonly FPSService _instance = new FPSService();

        public static FPSService Instance
        {
            get { return _instance; }
        }

        public Task<List<string>> GetEncoderListAsync()
        {
            return Task.Run(() => Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "openh264*.dll")
                .Select(Path.GetFileNameWithoutExtension).ToList());
        }
    }
}
