/*
 * Wraps an EveSettings object and an AbsenderOnlineversand record so WPF pages can bind to the
 * sender's company number, email and company name. Each Current* setter writes straight through to
 * the wrapped sender and then raises PropertyChanged, so bound controls refresh.
 */
#region ***  using  ***
using System.ComponentModel;
using Quanedex.Entities;
#endregion

namespace QUANEDEX.Olump
{
    public class ConfigData:INotifyPropertyChanged
    {
        #region Events
        public  virtual event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constructor(s)
        public ConfigData()
        { }

        public ConfigData(EveSettings settings, AbsenderOnlineversand absenderOnlineVersand)
        {
            Settings = settings;
            Absender = absenderOnlineVersand;
        }
        #endregion

        #region Props
        /// <summary>
        /// Absender and Settings are plain auto-properties: replacing either raises no
        /// PropertyChanged, so controls bound to the Current* properties are not refreshed by that.
        /// </summary>
        public AbsenderOnlineversand Absender { get; set; }
        public EveSettings Settings { get; set; }

        /// <summary>
        /// Absender must be assigned before any Current* property is read or written, because each
        /// accessor dereferences it and the parameterless constructor leaves it null.
        /// </summary>
        public string CurrentBN
        {
            get { return Absender.Betriebsnummer; }
            set { Absender.Betriebsnummer = value; OnPropertyChanged("CurrentBN"); }
        }

        public string CurrentEmail
        {
            get { return Absender.Email; }
            set { Absender.Email = value; OnPropertyChanged("CurrentEmail"); }
        }

        public string CurrentCompanyName
        {
            get { return Absender.Name1 ; }
            set { Absender.Name1 = value; OnPropertyChanged("CurrentCompanyName"); }
        }
        #endregion

        #region Methods
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Raises the event only when at least one handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
