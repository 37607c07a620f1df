using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Allabex.WCF.Common.Configuration
{
    public delegate void SettingsErrorEventHandler(object sender, SettingsErrorEventArgs e);

    public class SettingsErrorEventArgs : EventArgs
    {
        public SettingsErrorEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }

    /// <summary>
    /// Настройки, хранимые в XML-файле.
    /// </summary>
    [Serializable]
    public abstract class XmlSettings
    {
        [NonSerialized]
        private EventHandler changed;
        [NonSerialized]
        private SettingsErrorEventHandler saveError;

        /// <summary>
        /// Raised after a successful Save or Refresh.
        /// </summary>
        public event EventHandler Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        public event SettingsErrorEventHandler SaveError
        {
            add { saveError += value; }
            remove { saveError -= value; }
        }

        /// <summary>
        /// Файл настроек.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public string FileName { get; set; }

        /// <summary>
        /// Reads the settings from the file, or returns the defaults of a new T when the file is
        /// missing.
        /// </summary>
        public static T Load<T>(string fileName) where T : XmlSettings, new()
        {
            T result;
            if (File.Exists(fileName))
                result = (T)Read(typeof(T), fileName);
            else
                result = new T();
            result.FileName = fileName;
            return result;
        }

        private static XmlSettings Read(Type type, string fileName)
        {
            using (FileStream fs = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                return (XmlSettings)new XmlSerializer(type).Deserialize(reader);
            }
        }

        public void Save()
        {
            XmlSerializer serializer = new XmlSerializer(GetType());
            using (FileStream fs = File.Create(FileName))
            {
                serializer.Serialize(fs, this);
            }
            OnChanged();
        }

        /// <summary>
        /// Reads the file again into this instance.
        /// </summary>
        public void Refresh()
        {
            if (File.Exists(FileName))
            {
                Read(GetType(), FileName).CopyTo(this);
                OnChanged();
            }
        }

        /// <summary>
        /// A deep copy (through XML), with the same file name.
        /// </summary>
        public XmlSettings Copy()
        {
            XmlSerializer serializer = new XmlSerializer(GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                serializer.Serialize(ms, this);
                ms.Position = 0;
                XmlSettings result = (XmlSettings)serializer.Deserialize(ms);
                result.FileName = FileName;
                return result;
            }
        }

        /// <summary>
        /// Copies every serialized property into the target; the target keeps its file name and
        /// its event handlers.
        /// </summary>
        public void CopyTo(XmlSettings target)
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && !property.IsDefined(typeof(XmlIgnoreAttribute), true))
                    property.SetValue(target, property.GetValue(this, null), null);
            }
        }

        protected void OnChanged()
        {
            if (changed != null)
                changed(this, EventArgs.Empty);
        }

        protected internal void OnSaveError(Exception error)
        {
            if (saveError != null)
                saveError(this, new SettingsErrorEventArgs(error));
        }
    }
}
