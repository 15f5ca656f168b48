/*
 * Holds one inclusion or exclusion entry: the adviser number it applies to, a type text that
 * CheckAusnahmenListe compares with "Einschlussliste", and a semicolon-separated string of client
 * numbers. Every setter stores its value and then raises PropertyChanged with the property's name,
 * so bound views refresh after each assignment, even when the value did not change.
 */
using System.ComponentModel;

namespace DMSStammdatenNorvoVio.Interface
{
    public class AusnahmeListe : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty string rather than null, so WertPrüfen can split it before anything
        /// has been assigned.
        /// </summary>
        private string _werte = "";
        private string _berater;
        private string _typ;


        public string Berater
        {
            get
            {
                return _berater;
            }
            set
            {
                _berater = value; 
                NotifyPropertyChanged("Berater");
            }
        }

        public string Werte
        {
            get 
            { 
                return _werte; 
            }
            set
            {
                _werte = value;
                NotifyPropertyChanged("Werte");
            }
        }

        public string Typ
        {
            get { return _typ; }
            set
            {
                _typ = value;
                NotifyPropertyChanged("Typ");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // null check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
