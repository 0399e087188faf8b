using System;
using System.Diagnostics;
using System.Linq;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public static class Settings
    {
        static Settings()
        {
            SessionId = Guid.NewGuid();

            _persistentDesktopId = new PersistentValue<Guid>("desktop_id");

            if (Guid.Empty.Equals(DesktopId))
            {
                CreateDesktopId();
            }

            _cleanShutdown = new PersistentValue<bool>("cleanshutdown");
            NeedCleanup = !CleanShutdown;
            CleanShutdown = false;

            ServiceStore = new ServiceInfoStore("services");
            PersonalSettings = new PersonalSettings("personalsettings");

            // set default service; add it if necessary, update it, otherwise
            if (Config.DefaultService != null)
            {
                ServiceInfo svc;
                string msg;

                if (ServiceStore.TryGet(Config.DefaultService.BaseUri, out svc))
                {
                    // update information on how to start it...
                    if (!svc.Equals(Config.DefaultService))
                    {
                        svc.Name = Config.DefaultService.Name;
                        svc.BaseUri = Config.DefaultService.BaseUri;
                        svc.AutoStart |= Config.DefaultService.AutoStart;
                        if (!ServiceStore.TryUpdate(svc, out msg))
                        {
                            Trace.WriteLine("Failed to update default service to ServiceStore: " + msg, "ERROR");
                            return;
                        }
                    }
                }
                else if (!ServiceStore.TryAdd(Config.DefaultService, out msg))
                {
                    Trace.WriteLine("Failed to add default service to ServiceStore: " + msg, "ERROR");
                }

                // default is set already from app.config, no extra persistence required
            }
        }

        public static void CreateDesktopId()
        {
            _persistentDesktopId.Value = Guid.NewGuid(); // overwrite
        }

        public static Guid SessionId { get; private set; }

        public static Guid DesktopId
        {
            get { return _persistentDesktopId.Value; }
        }


        public static bool NeedCleanup { get; private set; }

        public static bool CleanShutdown
        {
            get { return _cleanShutdown.Value; }
            set { _cleanShutdown.Value = value; }
        }


        public static ServiceInfoStore ServiceStore { get; private set; }

        public static PersonalSettings PersonalSettings { get; private set; }

        public static bool EnableEditServices
        {
            get { return PersonalSettings.EnableEditServices; }
            set { PersonalSettings.EnableEditServices = value; }
        }

        public static bool EnableGetBrowserCookies
        {
            get { return PersonalSettings.EnableGetBrowserCookies; }
            set { PersonalSettings.EnableGetBrowserCookies = value; }
        }

        public static bool EnableSetBrowserCookies
        {
            get { return EnableGetBrowserCookies && PersonalSettings.EnableSetBrowserCookies; }
            set { PersonalSettings.EnableSetBrowserCookies = value; }
        }


        public static MessagingMode MessagingMode
        {
            get
            { return Config.DisableLocalWebsocketServer ? MessagingMode.MessagingService : PersonalSettings.MessagingMode; }
            set { PersonalSettings.MessagingMode = value; }
        }
        
        private static PersistentValue<Guid> _persistentDesktopId;

        private static PersistentValue<bool> _cleanShutdown;
    }
}
