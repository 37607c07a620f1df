/*
 * Keeps one object of type T per ID in the current ASP.NET session. GetObject returns the stored
 * object, or builds one through Activator with the given constructor arguments and stores it;
 * SaveObject replaces the stored object. Both write paths lock on the session's SyncRoot, so every
 * T and every ID in a session share one lock. Every member goes through HttpContext.Current, so a
 * call needs a request with session state enabled.
 */
using System.Web;
using Allabex.Core.Logging;


namespace Allabex.Revizor.Web.UI.Cache
{
    //General Lock Object for Write Session
    public static class SafeCache<T>
    {
        /// <summary>
        /// This is the same object for every T, because it comes from the session and not from the
        /// generic class.
        /// </summary>
        public static object SyncRoot
        {
            get
            {
                return HttpContext.Current.Session.SyncRoot;
            }
        } // SyncRoot

        public static T GetObject(string ID, params object[] args)
        {
            T mController;
            if (HttpContext.Current.Session[ID] != null)
            {
                Loggers.Main.Info(string.Format("Берем с кэша ID={0}", ID));
                mController = (T)HttpContext.Current.Session[ID];
            }
            else
            {
                // The entry is checked again inside the lock, so if another request stored it
                // while this one waited, it is found here and two requests racing on the same ID
                // do not both construct an object.
                lock (SyncRoot)
                { //only write session in lock, all read in non-lock
                    if (HttpContext.Current.Session[ID] != null)
                    {
                        Loggers.Main.Info(string.Format("Берем с кэша ID={0}", ID));
                        mController = (T)HttpContext.Current.Session[ID];
                    }
                    else
                    {
                        Loggers.Main.Info(string.Format("Создаем объект ID={0}", ID));
                        mController = (T)System.Activator.CreateInstance(typeof(T), args);
                        Loggers.Main.Info(string.Format("Получаем данные объекта ID={0}", ID));

                        Loggers.Main.Info(string.Format("Вводим в кэш объект ID={0}", ID));
                        HttpContext.Current.Session.Add(ID, mController);
                    }
                } // lock

            }

            return mController;
        }

        public static T GetObject(string ID)
        {
            // A null argument array makes Activator use the parameterless constructor.
            return GetObject(ID, null);
        }

        public static bool SaveObject(string ID, T controller)
        {
            lock (SyncRoot)
            {
                try
                {
                    // Remove followed by Add leaves one entry under ID whether or not one existed.
                    // Any exception is logged with the ID alone and reported as false.
                    HttpContext.Current.Session.Remove(ID);
                    HttpContext.Current.Session.Add(ID, controller);
                    return true;
                }
                catch (System.Exception)
                {
                    Loggers.Main.Error(string.Format("Ошибка перезаписи объекта ID={0}", ID));
                    return false;
                }
            }
        }

    }
}
