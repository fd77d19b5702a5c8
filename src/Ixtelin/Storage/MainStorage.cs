using System;

namespace Ixtelin.Storage
{
    public class MainStorage
    {
        private IxtelinUser _currentUser;

        /// <summary>
        /// Raised when a signed-in user is set.
        /// </summary>
        public event Action<IxtelinUser> LoginComplete;

        public IxtelinUser CurrentUser
        {
            get { return _currentUser; }
            set
            {
                _currentUser = value;
                if (value != null)
                {
                    LoginComplete?.Invoke(value);
                }
            }
        }
    }
}
