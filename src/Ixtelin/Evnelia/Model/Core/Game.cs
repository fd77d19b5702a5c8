using System;

namespace Ixtelin.Evnelia.Model.Core
{
    public enum GameGroupType
    {
        Game,
        DLC,
    }

    /// <summary>
    /// One entry of the game list (Games.xml in the user's data folder).
    /// </summary>
    public class Game
    {
        public Guid GUID { get; set; }

        public string OriginName { get; set; }

        public GameGroupType Group { get; set; }

        public string ExecutablePath { get; set; }
    }
}
