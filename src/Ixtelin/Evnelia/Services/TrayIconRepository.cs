using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixtelin.Evnelia.Services
{
    /// <summary>
    /// The tray images of each tray state, from Resources\TrayIcons.
    /// </summary>
    public class TrayIconRepository
    {
        public ImageSource NormalStateIcon { get; } = Load("Normal");

        public ImageSource OfflineStateIcon { get; } = Load("Offline");

        public ImageSource SyncingGameSavesIcon { get; } = Load("SyncingGameSaves");

        public ImageSource BoostedStateIcon { get; } = Load("Boosted");

        private static ImageSource Load(string name)
        {
            return new BitmapImage(new Uri(string.Format("pack://application:,,,/MelraZo;component/Resources/TrayIcons/{0}.png", name)));
        }
    }
}
