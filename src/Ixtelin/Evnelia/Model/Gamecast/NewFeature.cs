using System;
using System.Windows;

namespace Ixtelin.Evnelia.Model.Gamecast
{
    /// <summary>
    /// A feature introduced to the user: its texts are string resource keys, its screenshots are
    /// created on demand.
    /// </summary>
    public class NewFeature
    {
        public int ID { get; set; }

        public string TitleKey { get; set; }

        public string IntroKey { get; set; }

        public string LinkKey { get; set; }

        public Func<UIElement> CreateSimpleScreenshotAction { get; set; }

        public Func<UIElement> CreateDetailScreenshotAction { get; set; }

        public Action NavigateToIntroAction { get; set; }
    }
}
