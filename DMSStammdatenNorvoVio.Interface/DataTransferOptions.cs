/*
 * Carries every choice the wizard collects for one transfer run: which client is meant, which
 * kinds of master data are enabled, their variant flags, and the list of inclusion and exclusion
 * entries. Each settable property stores its value and then raises PropertyChanged with its own
 * name, so the name strings must keep matching the property names for bound pages to update.
 * CheckAusnahmenListe reads UseMandantZmsdNr and Ausnahmelisten, and providers such as
 * IKontoDataProvider and IKostDataProvider receive the whole object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DMSStammdatenNorvoVio.Interface
{
    [Serializable]
    public class DataTransferOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// Created once with the instance and never replaced. Callers fill and clear it in place
        /// through Ausnahmelisten, and such changes raise no PropertyChanged.
        /// </summary>
        private List<AusnahmeListe> _ausnahmeListen = new List<AusnahmeListe>();
        /// <summary>
        /// Nullable, so an unset client number can be told apart from a real one. MandantGuid works
        /// the same way.
        /// </summary>
        private int? _mandantNr ;
        private Guid? _mandantGuid ;
        /// <summary>
        /// When true, CheckAusnahmenListe ignores the adviser and applies only the first entry of
        /// Ausnahmelisten.
        /// </summary>
        private bool _useMandantZmsdNr ;
        private bool _useMandantRWNr ;
        /// <summary>
        /// The Enabled and Vorjahr flags of each data kind are independent booleans. Nothing here
        /// stops a Vorjahr flag from being true while its Enabled flag is false.
        /// </summary>
        private bool _mandantEnabled ;
        private bool _mandantVorjahr ;
        private bool _geschaeftspartnerEnabled ;
        private bool _geschaeftspartnerKompakt ;
        private bool _geschaeftspartnerDelta ;
        private bool _geschaeftspartnerKanzleiweit ;
        private bool _geschaeftspartnerErweitert ;
        /// <summary>
        /// Starts at 0 and is an int.
        /// </summary>
        private int _geschaeftspartnerKontoNr  = 0;
        private Guid? _geschaeftspartnerGuid ;
        private bool _kundenUebernehmen ;
        private bool _lieferantenUebernehmen ;
        /// <summary>
        /// Nullable, so an unset year stays null instead of reading as 0.
        /// </summary>
        private int? _geschaeftspartnerJahr ;
        private bool _kostenstellenEnabled ;
        private bool _kostenstellenVorjahr ;
        private bool _sachkontenEnabled ;
        private bool _sachkontenVorjahr ;
        private bool _artikelEnabled ;
        private bool _artikelVorjahr ;



        public int? MandantNr
        {
            get { return _mandantNr; }
            // Setters never compare the old and new value, so assigning the same number again
            // still notifies listeners.
            set
            {
                _mandantNr = value;
                NotifyPropertyChanged("MandantNr");
            }
        }

        public Guid? MandantGuid
        {
            get { return _mandantGuid; }
            set
            {
                _mandantGuid = value;
                NotifyPropertyChanged("MandantGuid");
            }
        }


        public bool UseMandantZmsdNr
        {
            get { return _useMandantZmsdNr; }
            set
            {
                _useMandantZmsdNr = value;
                NotifyPropertyChanged("UseMandantZmsdNr");
            }
        }

        public bool UseMandantRWNr
        {
            get { return _useMandantRWNr; }
            set
            {
                _useMandantRWNr = value;
                NotifyPropertyChanged("UseMandantRWNr");
            }
        }

        public bool MandantEnabled
        {
            get { return _mandantEnabled; }
            set
            {
                _mandantEnabled = value;
                NotifyPropertyChanged("MandantEnabled");
            }
        }

        public bool MandantVorjahr
        {
            get { return _mandantVorjahr; }
            set
            {
                _mandantVorjahr = value;
                NotifyPropertyChanged("MandantVorjahr");
            }
        }

        public bool GeschaeftspartnerEnabled
        {
            get { return _geschaeftspartnerEnabled; }
            set
            {
                _geschaeftspartnerEnabled = value;
                NotifyPropertyChanged("GeschaeftspartnerEnabled");
            }
        }

        public bool GeschaeftspartnerKompakt
        {
            get { return _geschaeftspartnerKompakt; }
            set
            {
                _geschaeftspartnerKompakt = value;
                NotifyPropertyChanged("GeschaeftspartnerKompakt");
            }
        }

        public bool GeschaeftspartnerDelta
        {
            get { return _geschaeftspartnerDelta; }
            set
            {
                _geschaeftspartnerDelta = value;
                NotifyPropertyChanged("GeschaeftspartnerDelta");
            }
        }
        
        public bool GeschaeftspartnerKanzleiweit
        {
            get { return _geschaeftspartnerKanzleiweit; }
            set
            {
                _geschaeftspartnerKanzleiweit = value;
                NotifyPropertyChanged("GeschaeftspartnerKanzleiweit");
            }
        }

        public bool GeschaeftspartnerErweitert
        {
            get { return _geschaeftspartnerErweitert; }
            set
            {
                _geschaeftspartnerErweitert = value;
                NotifyPropertyChanged("GeschaeftspartnerErweitert");
            }
        }

        public int GeschaeftspartnerKontoNr
        {
            get { return _geschaeftspartnerKontoNr; }
            set
            {
                _geschaeftspartnerKontoNr = value;
                NotifyPropertyChanged("GeschaeftspartnerKontoNr");
            }
        }

        public Guid? GeschaeftspartnerGuid
        {
            get { return _geschaeftspartnerGuid; }
            set
            {
                _geschaeftspartnerGuid = value;
                NotifyPropertyChanged("GeschaeftspartnerGuid");
            }
        }

        public bool KundenUebernehmen
        {
            get { return _kundenUebernehmen; }
            set
            {
                _kundenUebernehmen = value;
                NotifyPropertyChanged("KundenUebernehmen");
            }
        }

        public bool LieferantenUebernehmen
        {
            get { return _lieferantenUebernehmen; }
            set
            {
                _lieferantenUebernehmen = value;
                NotifyPropertyChanged("LieferantenUebernehmen");
            }
        }

        public int? GeschaeftspartnerJahr
        {
            get { return _geschaeftspartnerJahr; }
            set
            {
                _geschaeftspartnerJahr = value;
                NotifyPropertyChanged("GeschaeftspartnerJahr");
            }
        }

        public bool KostenstellenEnabled
        {
            get { return _kostenstellenEnabled; }
            set
            {
                _kostenstellenEnabled = value;
                NotifyPropertyChanged("KostenstellenEnabled");
            }
        }

        public bool KostenstellenVorjahr
        {
            get { return _kostenstellenVorjahr; }
            set
            {
                _kostenstellenVorjahr = value;
                NotifyPropertyChanged("KostenstellenVorjahr");
            }
        }

        public bool SachkontenEnabled
        {
            get { return _sachkontenEnabled; }
            set
            {
                _sachkontenEnabled = value;
                NotifyPropertyChanged("SachkontenEnabled");
            }
        }
        
        public bool SachkontenVorjahr
        {
            get { return _sachkontenVorjahr; }
            set
            {
                _sachkontenVorjahr = value;
                NotifyPropertyChanged("SachkontenVorjahr");
            }
        }

        public bool ArtikelEnabled
        {
            get { return _artikelEnabled; }
            set
            {
                _artikelEnabled = value;
                NotifyPropertyChanged("ArtikelEnabled");
            }
        }

        public bool ArtikelVorjahr
        {
            get { return _artikelVorjahr; }
            set
            {
                _artikelVorjahr = value;
                NotifyPropertyChanged("ArtikelVorjahr");
            }
        }

        /// <summary>
        /// The reference is read-only, but the contents change freely. Order matters, because the
        /// ZmsdNr mode reads only index 0 and the adviser lookup stops at the first match.
        /// </summary>
        public List<AusnahmeListe> Ausnahmelisten
        {
            get { return _ausnahmeListen; }
 
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is read into a local before the null check, so a subscriber leaving
        /// concurrently cannot leave a null delegate to invoke. With no subscribers nothing
        /// happens.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
