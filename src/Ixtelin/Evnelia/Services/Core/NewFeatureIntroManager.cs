/*
 * Shared registry of features to introduce. Register replaces any feature with the same ID, so
 * registering ID 3 twice leaves only the second.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtelin.Evnelia.Model.Gamecast;

namespace Ixtelin.Evnelia.Services.Core
{
    /// <summary>
    /// The features to introduce to the user, one a feature ID.
    /// </summary>
    public class NewFeatureIntroManager
    {
        private static readonly NewFeatureIntroManager _default = new NewFeatureIntroManager();
        private readonly List<NewFeature> _features = new List<NewFeature>();

        public static NewFeatureIntroManager Default
        {
            get { return _default; }
        }

        public void Register(NewFeature feature)
        {
            // Removes first, then adds, so a replaced feature moves to the end of the list.
            _features.RemoveAll(f => f.ID == feature.ID);
            _features.Add(feature);
        }
    }
}
