/*
 * Runs a master-data transfer in a fixed order of sections: clients, business partners, cost
 * centres and cost units, ledger accounts, articles and posting keys. Every section walks the same
 * client list, which is sorted by year, and mostly handles only current-year and previous-year
 * entries. Any section result of Error returns from the whole run at once, so later sections are
 * skipped. Providers and writers are resolved lazily from the work item's services and cached in
 * fields, so one instance reuses them across runs. Business partner transfers store a timestamp
 * per client (a single-partner transfer per partner), and later delta runs read the client's back
 * to limit what is fetched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torderel.Framework.Diagnostics;
using Torderel.Framework.PlugInModel;
using Torderel.Framework.ServiceModel;
using Torderel.Framework.WorkItemModel;
using DMSStammdatenNorvoVio.Interface;
using Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface;
using Geschaeftspartner = Torderel.Irw.BusinessComponents.Common.External.Stammdaten.Interface.Geschaeftspartner;

namespace DMSStammdatenNorvoVio.Business
{
	/// <summary>
	/// Exposed as the IDataTransferManager service. Its fields hold state across calls, including
	/// the last chosen business partner type.
	/// </summary>
	[Service(typeof(IDataTransferManager))]
	public class DataTransferManager : IDataTransferManager
	{
		private WorkItem _workItem;
        /// <summary>
        /// Set for each run: the chosen type when exactly one of customers or suppliers is chosen,
        /// otherwise null, which reads partners of both types.
        /// </summary>
        private GeschaeftspartnerTyp? _geschaeftspartnerTyp;

		private IMandantDataProvider _mandantDataProvider;
        private IMandantWriter _mandantWriter;
		private IGeschaeftspartnerWriter _geschaeftspartnerWriter; 
		private IGeschaeftspartnerDataProvider _geschaeftspartnerDataProvider;
		private IKostDataProvider _kostDataProvider;
		private IKostWriter _kostWriter;
		private IKontoDataProvider _kontoDataProvider;
		private IKontoWriter _kontoWriter;
	    private IBuSchluesselDataProvider _buSchluesselDataProvider;
	    private IBuSchluesselWriter _buSchluesselWriter;
		private IAusnahmelistenDataProvider _ausnahmelistenDataProvider;

		private ITimestampManager _timestampManager;
        private ISddManager _sddManager;
		private IArtikelWriter _artikelWriter;

		/// <summary>
		/// Only the work item is stored here. Every other dependency is fetched from its services
		/// on first use by the properties below.
		/// </summary>
		public DataTransferManager([ServiceDependency] WorkItem workItem)
		{
            _workItem = workItem;
		}

		#region Properties

		/// <summary>
		/// Each property below resolves its service on first access and caches it in the backing
		/// field. Services for sections that are never enabled are therefore never requested.
		/// </summary>
		private IMandantDataProvider MandantDataProvider
		{
			get { return _mandantDataProvider ?? (_mandantDataProvider = _workItem.Services.Get<IMandantDataProvider>(true)); }
		}
        
        private IMandantWriter MandantWriter
        {
            get { return _mandantWriter ?? (_mandantWriter = _workItem.Services.Get<IMandantWriter>(true)); }
        }

		private IGeschaeftspartnerWriter GeschaeftspartnerWriter
		{
			get { return _geschaeftspartnerWriter ?? (_geschaeftspartnerWriter = _workItem.Services.Get<IGeschaeftspartnerWriter>(true)); }
		}

		private IGeschaeftspartnerDataProvider GeschaeftspartnerDataProvider
		{
			get { return _geschaeftspartnerDataProvider ?? (_geschaeftspartnerDataProvider = _workItem.Services.Get<IGeschaeftspartnerDataProvider>(true)); }
		}

		private IKostDataProvider KostDataProvider
		{
			get { return _kostDataProvider ?? (_kostDataProvider = _workItem.Services.Get<IKostDataProvider>(true)); }
		}

		private IKostWriter KostWriter
		{
			get { return _kostWriter ?? (_kostWriter = _workItem.Services.Get<IKostWriter>(true)); }
		}

		private IKontoDataProvider KontoDataProvider
		{
			get { return _kontoDataProvider ?? (_kontoDataProvider = _workItem.Services.Get<IKontoDataProvider>(true)); }
		}

		private IKontoWriter KontoWriter
		{
			get { return _kontoWriter ?? (_kontoWriter = _workItem.Services.Get<IKontoWriter>(true)); }
		}

        private IBuSchluesselDataProvider BuSchluesselDataProvider
	    {
            get { return _buSchluesselDataProvider ?? (_buSchluesselDataProvider = _workItem.Services.Get<IBuSchluesselDataProvider>(true)); }
	    }

	    private IBuSchluesselWriter BuSchluesselWriter
	    {
            get { return _buSchluesselWriter ?? (_buSchluesselWriter = _workItem.Services.Get<IBuSchluesselWriter>(true)); }
	    }

		private IAusnahmelistenDataProvider AusnahmelistenDataProvider
		{
			get { return _ausnahmelistenDataProvider ?? (_ausnahmelistenDataProvider = _workItem.Services.Get<IAusnahmelistenDataProvider>(true)); }
		}

		private ITimestampManager TimestampManager
		{
			get { return _timestampManager ?? (_timestampManager = _workItem.Services.Get<ITimestampManager>(true)); }
		}

        /// <summary>
        /// The lookup happens only after the SDD client plugin has been loaded and activated, and
        /// it runs once per instance because the result is cached.
        /// </summary>
        private ISddManager SddManager
        {
            get
            {
                if (_sddManager == null) 
                {
                    var pluginManager = _workItem.Services.Get<IPlugInManager>();
                    pluginManager.LoadPlugIn("Torderel.Sdd.Data.ClientPlugIn");
                    pluginManager.ActivatePlugIns();

                    _sddManager = _workItem.Services.Get<ISddManager>(true);
                }
                
                return _sddManager;
            }
        }

		private IArtikelWriter ArtikelWriter
		{
			get { return _artikelWriter ?? (_artikelWriter = _workItem.Services.Get<IArtikelWriter>(true)); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Every section returns early on a result of Error, so a failure in one section skips all
		/// sections after it. Per-section result lists are built up here, but only the client
		/// result is written into dataTransferResult.
		/// </summary>
		public void ExecuteMasterDataTransfer(IWaitDialog waitingDialog, DataTransferOptions dataTransferOptions, 
			DataTransferResult dataTransferResult)
		{
			using (Tracer.TraceMethod(Level.Verbose, Namespace.TraceCategory, this, dataTransferOptions))
			{
				List<IMandant> mandanten = new List<IMandant>();
				TransferResult mandantTransferResult = new TransferResult();
				int gespeicherteMandanten = 0;

			    // The list is sorted ascending by year, so a client that appears for both the
			    // previous and the current year is met in its previous-year entry first.
			    mandanten = MandantDataProvider.GetMandanten(dataTransferOptions).OrderBy(i => i.Jahr).ToList();

			    if (dataTransferOptions.MandantEnabled || dataTransferOptions.MandantVorjahr)
			    {
			        // CountSuccessful is the number the writer reports, and CountTotal is the
			        // number of entries read. For example, 5 entries read with 4 saved gives
			        // counts 4 of 5.
			        gespeicherteMandanten = MandantWriter.SaveMandanten(waitingDialog, mandanten);
            
			        mandantTransferResult.CountSuccessful = gespeicherteMandanten;
			        mandantTransferResult.CountTotal = mandanten.Count();
			        mandantTransferResult.SetCounts(mandantTransferResult.CountTotal.Value, mandantTransferResult.CountSuccessful.Value);

			        dataTransferResult.MandantenResult = mandantTransferResult;
			    }

				#region Geschäftspartner
				if (dataTransferOptions.GeschaeftspartnerEnabled)
				{
                    // The time is captured before any partner is read, so the stored delta mark is
                    // never later than the start of the read.
                    var jetzt = DateTime.Now;
					// If both customers and suppliers are selected, or neither is, this branch is
					// skipped and _geschaeftspartnerTyp stays null.
					_geschaeftspartnerTyp = null;
					if (dataTransferOptions.KundenUebernehmen != dataTransferOptions.LieferantenUebernehmen)
					{
						if (dataTransferOptions.KundenUebernehmen)
						{
							_geschaeftspartnerTyp = GeschaeftspartnerTyp.Kunde;
						}
						else
						{
							_geschaeftspartnerTyp = GeschaeftspartnerTyp.Kreditor;
						}
					}

					TransferResult geschaeftspartnerTransferResult = new TransferResult();
					List<TransferResult> geschaeftspartnerTransferResultListe = new List<TransferResult>();

					// Single-partner mode transfers one partner for the client given in the
					// options, instead of iterating all clients.
					if (dataTransferOptions.GeschaeftspartnerGuid != null)
					{
						int laengeSachKtoNr = -1;

						// Looks up the selected client to get its number and ledger account
						// length. If no entry matches, the length stays -1 and MandantNr keeps the
						// value passed in.
						foreach (IMandant mandant in mandanten)
						{
							if (mandant.MandantGuid == dataTransferOptions.MandantGuid)
							{
								dataTransferOptions.MandantNr = int.Parse(mandant.MandantNr);
								laengeSachKtoNr = mandant.LaengeSachKtoNr;
								break;
							}
						}

						// Casting MandantGuid throws if it is null, so single-partner mode needs a
						// client GUID as well as a partner GUID.
						geschaeftspartnerTransferResult = EinzeluebernahmeGeschaeftspartner((Guid)dataTransferOptions.MandantGuid, dataTransferOptions.MandantNr, laengeSachKtoNr, 
							dataTransferOptions, waitingDialog);

						geschaeftspartnerTransferResultListe.Add(geschaeftspartnerTransferResult);

						if (geschaeftspartnerTransferResult.ResultCode == ResultCode.Error)
						{
							return;
						}

						// The timestamp is kept under the partner's GUID, only when it was saved; the
						// client's delta timestamp stays, so its other changed partners are still
						// read by the next delta run.
						if (geschaeftspartnerTransferResult.CountSuccessful > 0)
						{
							TimestampManager.SaveTimestamp("Geschaeftspartner", dataTransferOptions.GeschaeftspartnerGuid.ToString(), jetzt);
						}

					}                   
                    else
                    {
                        List<String> geleseneMandanten = new List<string>();
                        
                        foreach (IMandant mandant in mandanten)
                        {
                            // The year is read from the clock on every iteration and compared with
                            // each client's year. Only entries for the current or previous year
                            // are transferred.
                            if (mandant.Jahr != DateTime.Now.Year && mandant.Jahr != DateTime.Now.Year - 1)
                            {
                                continue;
                            }

                            // Business partners are transferred once per client GUID, even when
                            // the client has entries for two years. Because of the sort, the
                            // previous-year entry is the one used. For example, with GUID A listed
                            // for years N-1 and N, only the N-1 entry is processed.
                            if(geleseneMandanten.IndexOf(mandant.MandantGuid.ToString()) != -1)
                            {
                                continue;
                            }
                            
                            geschaeftspartnerTransferResult = EinzeluebernahmeGeschaeftspartner(mandant.MandantGuid, int.Parse(mandant.MandantNr), mandant.LaengeSachKtoNr, dataTransferOptions, waitingDialog);
                            
                            geleseneMandanten.Add(mandant.MandantGuid.ToString());

                            geschaeftspartnerTransferResultListe.Add(geschaeftspartnerTransferResult);

                            if (geschaeftspartnerTransferResult.ResultCode == ResultCode.Error)
                            {
                                return;
                            }                            

                            if (geschaeftspartnerTransferResult.CountSuccessful > 0)
                            {
                                TimestampManager.SaveTimestamp("Geschaeftspartner", mandant.MandantGuid.ToString(), jetzt);
                            }
                        }
                    }
				}
				#endregion

				#region Kostenstellen MandantNeu
				// The current-year client is always included. The previous year is added only when
				// KostenstellenVorjahr is set, even if the section was enabled through
				// KostenstellenEnabled.
				if (dataTransferOptions.KostenstellenEnabled || dataTransferOptions.KostenstellenVorjahr)
				{
					TransferResult kostenstellenTransferResult = new TransferResult();
					List<TransferResult> kostenstellenTransferResultListe = new List<TransferResult>();
					foreach (IMandant mandant in mandanten)
					{
						if (!(mandant.Jahr == DateTime.Now.Year || (mandant.Jahr == DateTime.Now.Year - 1 && dataTransferOptions.KostenstellenVorjahr)))
						{
							continue;
						}

						kostenstellenTransferResult = EinzeluebernahmeKostenstellen(mandant, waitingDialog, dataTransferOptions);
                        kostenstellenTransferResultListe.Add(kostenstellenTransferResult);
                        
                        // EinzeluebernahmeKostenstellen reports exceptions as Warning, so a
                        // failing client is logged and does not end the run here.
                        if(kostenstellenTransferResult.ResultCode == ResultCode.Error)
                        {
                            return;
                        }
					}
				}
				#endregion

				#region Sachkonten MandantNeu
				// Uses the same year rule as cost centres, with SachkontenVorjahr controlling
				// whether previous-year clients are included.
				if (dataTransferOptions.SachkontenEnabled || dataTransferOptions.SachkontenVorjahr)
				{
					List<TransferResult> sachkontenTransferResultListe = new List<TransferResult>();
					foreach (IMandant mandant in mandanten)
					{
						TransferResult sachkontenTransferResult = new TransferResult();
						if (!(mandant.Jahr == DateTime.Now.Year || (mandant.Jahr == DateTime.Now.Year - 1 && dataTransferOptions.SachkontenVorjahr)))
						{
							continue;
						}

						sachkontenTransferResult = EinzeluebernahmeSachkonten(mandant, waitingDialog, dataTransferOptions);
						sachkontenTransferResultListe.Add(sachkontenTransferResult);
						if (sachkontenTransferResult.ResultCode == ResultCode.Error)
						{
							return;
						}
					}
				}
				#endregion

				#region Artikel
				if (dataTransferOptions.ArtikelEnabled || dataTransferOptions.ArtikelVorjahr)
				{
					foreach (IMandant mandant in mandanten)
					{
                        // Articles are transferred for both current-year and previous-year clients
                        // whenever either article option is set.
                        if (!(mandant.Jahr == DateTime.Now.Year || (mandant.Jahr == DateTime.Now.Year - 1)))
                        {
                            continue;
                        }

					    TransferResult artikelTransferResult = EinzeluebernahmeArtikel(mandant, waitingDialog);
						if (artikelTransferResult.ResultCode == ResultCode.Error)
						{
							return;
						}
					}
				}
				#endregion

				#region BuSchluessel
                // Posting keys depend on an application setting rather than on the transfer
                // options. The setting defaults to "false" and is compared case-insensitively.
                // Because this return is the last step, skipping posting keys skips nothing else.
                if (TORDEREL.DMS.Saperion.DMS.Application.ReadString("RPClassic.Stammdaten", "BuSchluessel", "false").ToLower() != "true")
                {
                    return;
                }

				foreach (IMandant mandant in mandanten)
				{
					if (!(mandant.Jahr == DateTime.Now.Year || (mandant.Jahr == DateTime.Now.Year - 1)))
					{
						continue;
					}

					TransferResult buSchluesselTransferResult = EinzeluebernahmeBuSchluessel(mandant, waitingDialog);

                    if (buSchluesselTransferResult.ResultCode == ResultCode.Error)
                    {
                        return;
                    }
				}
				#endregion
			}
		}
        
		/// <summary>
		/// With GeschaeftspartnerDelta, only partners changed since the stored timestamp are
		/// requested. Otherwise the timestamp stays null and the full set is read.
		/// </summary>
		private TransferResult EinzeluebernahmeGeschaeftspartner(Guid mandantGuid, int? mandantNr, int sachKtoLaenge, 
			DataTransferOptions dataTransferOptions, IWaitDialog waitingDialog)
		{
			TransferResult geschaeftspartnerTransferResult = new TransferResult();
			DateTime? timestamp = null;

			if (dataTransferOptions.GeschaeftspartnerDelta)
			{
				timestamp = TimestampManager.GetTimestamp("Geschaeftspartner", mandantGuid.ToString());
			}

		    // Single mode reads the partner using the GUIDs from the options, not the mandantGuid
		    // parameter. It is saved under the number given in mandantNr.
		    if (dataTransferOptions.GeschaeftspartnerGuid != null &&
                dataTransferOptions.MandantGuid != null)
		    {
		        var geschaeftspartner = GeschaeftspartnerDataProvider.GetSingleGeschaeftspartner(waitingDialog, 
                    (Guid)dataTransferOptions.MandantGuid, (Guid)dataTransferOptions.GeschaeftspartnerGuid);

		        List<Geschaeftspartner> list = new List<Geschaeftspartner>();
		        list.Add(geschaeftspartner);

		        geschaeftspartnerTransferResult = GeschaeftspartnerWriter.SaveSingleGeschaeftspartner(waitingDialog, mandantNr.ToString(), geschaeftspartner);

		        return geschaeftspartnerTransferResult;
		    }
		    else
		    {
		        // The compact variant reads and saves GeschaeftspartnerKompakt items. Both
		        // variants filter by _geschaeftspartnerTyp, when set, and the delta timestamp.
		        if (dataTransferOptions.GeschaeftspartnerKompakt)
		        {
		            IEnumerable<GeschaeftspartnerKompakt> geschaeftspartner = 
                                GeschaeftspartnerDataProvider.GetGeschaeftspartnerKompakt(waitingDialog, 
                                                                mandantGuid, _geschaeftspartnerTyp, timestamp);

					geschaeftspartnerTransferResult = 
                        GeschaeftspartnerWriter.SaveGeschaeftspartnerKompakt(waitingDialog, mandantNr.ToString(), geschaeftspartner);

		            return geschaeftspartnerTransferResult;
		        }
		        else
		        {
		            IEnumerable<Geschaeftspartner> geschaeftspartner =
                                GeschaeftspartnerDataProvider.GetGeschaeftspartner(waitingDialog, mandantGuid, _geschaeftspartnerTyp, timestamp);
                    
                    geschaeftspartnerTransferResult.CountTotal = geschaeftspartner.Count();

					geschaeftspartnerTransferResult = GeschaeftspartnerWriter.SaveGeschaeftspartner(waitingDialog, mandantNr.ToString(), geschaeftspartner);

                    return geschaeftspartnerTransferResult;
		        }
		    }
		}

		/// <summary>
		/// Cost centres and cost units are read and saved one after the other. An exception after
		/// the first save still leaves the cost centres stored while the cost units are not.
		/// </summary>
		private TransferResult EinzeluebernahmeKostenstellen(IMandant mandant,
			IWaitDialog waitingDialog, DataTransferOptions dataTransferOptions)
		{
			TransferResult kostenstellenTransferResult = new TransferResult();
			
			try
			{
				var kostenstellen = KostDataProvider.GetKostInformationen(waitingDialog, "1", mandant, dataTransferOptions);
				KostWriter.SaveKostDaten(kostenstellen, waitingDialog);
			
				var kostentraeger = KostDataProvider.GetKostInformationen(waitingDialog, "2", mandant, dataTransferOptions);
				KostWriter.SaveKostDaten(kostentraeger, waitingDialog);

				kostenstellenTransferResult.ResultCode = ResultCode.Success;
			}
			catch (Exception exception)
			{
				Tracer.ErrorException(Namespace.TraceCategory, exception);
				kostenstellenTransferResult.ResultCode = ResultCode.Warning;
			}
            
            return kostenstellenTransferResult;
		}

		/// <summary>
		/// Accounts and the chart of accounts are trimmed to the client's ledger account number
		/// length before saving. This method has no catch, so exceptions propagate to the caller.
		/// </summary>
		private TransferResult EinzeluebernahmeSachkonten(IMandant mandant, 
			IWaitDialog waitingDialog, DataTransferOptions dataTransferOptions)
		{
			var sachkonten = KontoDataProvider.GetKontoInformationen(waitingDialog, "", mandant, dataTransferOptions);
			sachkonten.TrimSachkonten(mandant.LaengeSachKtoNr);
			sachkonten.TrimKontenplan(mandant.LaengeSachKtoNr);

			return KontoWriter.SaveKontoDaten(sachkonten, waitingDialog);
		}

		private TransferResult EinzeluebernahmeArtikel(IMandant mandant, IWaitDialog waitingDialog)
		{
            SetWaitingSubText(waitingDialog, String.Format("Artikel lesen für Unternehmen {0}", mandant.MandantNr));
            
            // Accessing SddManager here loads the SDD plugin on the first article transfer.
            var sddObjectCollection = SddManager.GetSddObjectCollection(Globals.GlobalConsts.Artikel, mandant.MandantGuid.ToString());
            return ArtikelWriter.SaveArtikelDaten(mandant.MandantNr, sddObjectCollection, waitingDialog);
		}

		private TransferResult EinzeluebernahmeBuSchluessel(IMandant mandant, IWaitDialog waitingDialog)
		{
			// Posting keys are read with the client's adviser number, accounting client number and
			// fiscal-year start, but saved under MandantNr.
			var buSchluesselListe = BuSchluesselDataProvider.GetBuSchluessel(waitingDialog, "", 
                mandant.BeraterNr, mandant.MandantNrRewe, mandant.WjBeginn);
                
            return BuSchluesselWriter.SaveBuSchluessel(mandant.MandantNr, buSchluesselListe, waitingDialog);
		}

        /// <summary>
        /// A null dialog is allowed, so runs without a visible wait dialog skip the status update.
        /// </summary>
        private void SetWaitingSubText(IWaitDialog waitDialog, string subText)
        {
            if (waitDialog == null)
            {
                return;
            }

            waitDialog.SubStatusText = subText;
        }

		#endregion Methods
	}

	sealed class Namespace
	{
		/// <summary>
		/// Holds the namespace name of this class, which serves as the category for all trace calls
		/// in this file.
		/// </summary>
		public static string TraceCategory = typeof(Namespace).Namespace;
	}
}
