using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// The user's own options, kept in the settings file of the given name
    /// </summary>
    public class PersonalSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// The stored form of the options
        /// </summary>
        public class Values
        {
            public bool EnableEditServices { get; set; } = true;
            public bool EnableGetBrowserCookies { get; set; }
            public bool EnableSetBrowserCookies { get; set; }
            public MessagingMode MessagingMode { get; set; } = Config.DefaultMessagingMode;
        }

        private readonly PersistentValue<Values> _store;

        public PersonalSettings(string name)
        {
            _store = new PersistentValue<Values>(name, new Values(), SerializationMethods.Xml);
            if (_store.Value == null)
            {
                _store.Value = new Values();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool EnableEditServices
        {
            get { return _store.Value.EnableEditServices; }
            set { _store.Value.EnableEditServices = value; Changed(); }
        }

        public bool EnableGetBrowserCookies
        {
            get { return _store.Value.EnableGetBrowserCookies; }
            set { _store.Value.EnableGetBrowserCookies = value; Changed(); }
        }

        public bool EnableSetBrowserCookies
        {
            get { return _store.Value.EnableSetBrowserCookies; }
            set { _store.Value.EnableSetBrowserCookies = value; Changed(); }
        }

        public MessagingMode MessagingMode
        {
            get { return _store.Value.MessagingMode; }
            set { _store.Value.MessagingMode = value; Changed(); }
        }

        private void Changed([CallerMemberName] string propertyName = null)
        {
            _store.Flush();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
