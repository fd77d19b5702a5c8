/*
 * Plays a sound for a control. GetSoundType gives ControlClick for every element, and
 * PlaySoundAsync builds the wav path from the enum name and plays it on a pool thread.
 */
using System;
using System.IO;
using System.Media;
using System.Threading.Tasks;
using System.Windows;
using Ixtelin.Evnelia.Model.System;

namespace Ixtelin.Evnelia.Services
{
    /// <summary>
    /// Plays the control sounds shipped in Resources\Sounds beside the exe, one wav a SoundType.
    /// </summary>
    public static class PlaySoundService
    {
        public static SoundType GetSoundType(DependencyObject element)
        {
            return SoundType.ControlClick;
        }

        public static Task PlaySoundAsync(SoundType soundType)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds", soundType + ".wav");
            return Task.Run(() =>
            {
                using (var player = new SoundPlayer(path))
                {
                    // PlaySync blocks until the sound ends, so the task completes when playback
                    // does and the player is disposed only then.
                    player.PlaySync();
                }
            });
        }
    }
}
