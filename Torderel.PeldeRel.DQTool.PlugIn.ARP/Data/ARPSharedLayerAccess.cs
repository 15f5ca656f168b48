/*
 * Answers lookup and consistency questions about a three-level hierarchy of areas, folders and
 * registers. Each folder points to one area through Area, and each register points to one folder
 * through Folder. The three collections are read from the data model access service on first use
 * and then kept for the life of the instance, so every later query runs in memory with LINQ over
 * the same snapshot. Each public method wraps its work in a recorder scope tagged with an op code
 * and its arguments, and methods that call other public methods open nested scopes. Single-id
 * queries return 0 for "none or ambiguous", and name lookups return an empty string or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torderel.PeldeRel.DQTool.PlugIn.ARP.OpCodes;
using Torderel.PeldeRel.DQTool.PlugIn.Interface.Helper;
using Torderel.PeldeRel.Shared.Interfaces.DomainModel;
using Torderel.PeldeRel.Shared.Interfaces.Recorder.Implementation;
using Torderel.PeldeRel.Shared.Interfaces.Services.Data;
using Torderel.Framework.WorkItemModel;

namespace Torderel.PeldeRel.DQTool.PlugIn.ARP.Data
{
	/// <summary>
	/// in and out datas for sharedlayer ARPAccess.
	/// </summary>
	public class ARPSharedLayerAccess
	{
		/// <summary>
		/// The data model access service.
		/// </summary>
		private IDmsDataModelAccessService _dmsDataModelAccessService;

		/// <summary>
		/// List of all found Bereiche.
		/// </summary>
		private IEnumerable<IArea> _bereiche;

		/// <summary>
		/// List of all found Ordner.
		/// </summary>
		private IEnumerable<IFolder> _ordner;

		/// <summary>
		/// List of all found Register.
		/// </summary>
		private IEnumerable<IRegister> _register;

		/// <summary>
		/// Gets the data model access service from the work item.
		/// </summary>
		/// <value>
		/// The data model access service.
		/// </value>
		private IDmsDataModelAccessService DmsDataModelAccessService
		{
			get
			{
				// The service is resolved from the work item's service collection on the first
				// read, not at construction. The work item given to the constructor must therefore
				// be able to supply the service by the time any collection is first touched.
				if (_dmsDataModelAccessService == null)
				{
					_dmsDataModelAccessService = WorkItem.Services.Get<IDmsDataModelAccessService>();
				}

				return _dmsDataModelAccessService;
			}
		}

		/// <summary>
		/// Gets or sets the Workitem.
		/// </summary>
		/// <value>
		/// The Workitem.
		/// </value>
		private WorkItem WorkItem { get; set; }

		/// <summary>
		/// Gets the bereiche.
		/// </summary>
		/// <value>
		/// The bereiche.
		/// </value>
		private IEnumerable<IArea> Bereiche
		{
			// The first access reads all areas, and later accesses reuse the stored result. If the
			// read throws, nothing is stored and the next access reads again. A null result is
			// also not stored, so every access would then read anew.
			get { return _bereiche ?? (_bereiche = GetArpBereicheFromSharedLayer()); }
		}

		/// <summary>
		/// Gets the ordner.
		/// </summary>
		/// <value>
		/// The ordner.
		/// </value>
		private IEnumerable<IFolder> Ordner
		{
			// Same lazy read-once rule as Bereiche, applied to folders.
			get { return _ordner ?? (_ordner = GetArpOrdnerFromSharedLayer()); }
		}

		/// <summary>
		/// Gets the register.
		/// </summary>
		/// <value>
		/// The register.
		/// </value>
		private IEnumerable<IRegister> Register
		{
			// Same lazy read-once rule as Bereiche, applied to registers.
			get { return _register ?? (_register = GetArpRegisterFromSharedLayer()); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ARPSharedLayerAccess"/> class.
		/// </summary>
		/// <param name="workItem">The workItem.</param>
		public ARPSharedLayerAccess(WorkItem workItem)
		{
			// Only the work item is kept here; no data is read until a query touches one of the
			// collections.
			WorkItem = workItem;
		}

		/// <summary>
		/// Determines whether the Id is available.
		/// </summary>
		/// <param name="id">Bereich Id.</param>>
		/// <returns><c>true</c> if the Id is available; otherwise <c>false</c></returns>
		public bool ExistBereichId(int id)
		{
			// The scope object is disposed when the using block ends, on a normal return as well
			// as on an exception, so the recording brackets the whole lookup.
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistBereichId, id.ToString()))
			{
				var found = false;

				// Exactly one area must carry the id. If two areas have Identifier 5, the count is
				// 2 and the result is false, the same as for an absent id.
				if (Bereiche.Where(bereich => bereich.Identifier == id).ToList().Count == 1)
				{
					found = true;
				}

				return found;
			}
		}

		/// <summary>
		/// Determines whether the Id is available.
		/// </summary>
		/// <param name="id">Ordner Id.</param>>
		/// <returns><c>true</c> if the Id is available; otherwise <c>false</c></returns>
		public bool ExistOrdnerId(int id)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistOrdnerId, id.ToString()))
			{
				var found = false;

				// As in ExistBereichId, a folder id that appears twice counts as not found.
				if (Ordner.Where(ordner => ordner.Identifier == id).ToList().Count == 1)
				{
					found = true;
				}

				return found;
			}
		}

		/// <summary>
		/// Determines whether the Id is available.
		/// </summary>
		/// <param name="id">Register Id.</param>>
		/// <returns><c>true</c> if the Id is available; otherwise <c>false</c></returns>
		public bool ExistRegisterId(int id)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistRegisterId, id.ToString()))
			{
				var found = false;

				// As in ExistBereichId, a register id that appears twice counts as not found.
				if (Register.Where(register => register.Identifier == id).ToList().Count == 1)
				{
					found = true;
				}

				return found;
			}
		}

		/// <summary>
		/// Determines whether the ordner of the register is available.
		/// </summary>
		/// <param name="id">Register Id.</param>>
		/// <returns><c>true</c> if the ordner is available; otherwise <c>false</c></returns>
		public bool ExistsOrdnerByRegisterId(int id)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistsOrdnerByRegisterId, id.ToString()))
			{
				// Starts true and is cleared by any failing check. The result is true only if at
				// least one register has this id and every such register's folder id is also in
				// the folder list.
				var found = true;

				var ordnerList = Register.Where(reg => reg.Identifier == id).Select(reg => reg.Folder).ToList();
				// No register with the id means no folder can be confirmed.
				if (ordnerList.Count == 0)
				{
					found = false;
				}

				foreach (var folder in ordnerList)
				{
					// Compares by identifier against the folder list, not by reference. Example:
					// registers with id 3 point to folders 7 and 9, but only folder 7 was read;
					// the check fails for 9, so the result is false.
					if (Ordner.Where(ord => ord.Identifier == folder.Identifier).ToList().Count == 0)
					{
						found = false;
					}
				}

				return found;
			}
		}

		/// <summary>
		/// Determines whether the bereich of the ordner is available.
		/// </summary>
		/// <param name="id">Ordner Id.</param>>
		/// <returns><c>true</c> if the bereich is available; otherwise <c>false</c></returns>
		public bool ExistsBereichByOrdnerId(int id)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistsBereichByOrdnerId, id.ToString()))
			{
				var found = true;

				// Collects the area of every folder with this id. There is usually one, but each
				// duplicate is checked separately.
				var bereichList = Ordner.Where(ord => ord.Identifier == id).Select(ord => ord.Area).ToList();
				if (bereichList.Count == 0)
				{
					found = false;
				}

				foreach (var area in bereichList)
				{
					// Any folder pointing to an area id that is absent from the area list makes
					// the result false.
					if (Bereiche.Where(ber => ber.Identifier == area.Identifier).ToList().Count == 0)
					{
						found = false;
					}
				}

				return found;
			}
		}

		/// <summary>
		/// Determines whether the ordner of the registers with the given name are available.
		/// </summary>
		/// <param name="description">Register name.</param>>
		/// <returns><c>true</c> if the ordner are available; otherwise <c>false</c></returns>
		public bool ExistsOrdnerByRegisterBez(string description)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistsOrdnerByRegisterBez, description))
			{
				var found = true;

				// Exact, case-sensitive name matching can find several registers in different
				// folders. All of their folders must exist for a true result, and no match at all
				// gives false.
				var ordnerList = Register.Where(reg => reg.Name == description).Select(reg => reg.Folder).ToList();
				if (ordnerList.Count == 0)
				{
					found = false;
				}

				foreach (var folder in ordnerList)
				{
					if (Ordner.Where(ord => ord.Identifier == folder.Identifier).ToList().Count == 0)
					{
						found = false;
					}
				}

				return found;
			}
		}

		/// <summary>
		/// Determines whether the bereiche of the ordner with the given name are available.
		/// </summary>
		/// <param name="description">Ordner name.</param>>
		/// <returns><c>true</c> if the bereiche are available; otherwise <c>false</c></returns>
		public bool ExistsBereichByOrdnerBez(string description)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistsBereichByOrdnerBez, description))
			{
				var found = true;

				// Same rule one level up: every folder with this name must point to an area that
				// is present in the area list.
				var bereichList = Ordner.Where(ord => ord.Name == description).Select(ord => ord.Area).ToList();
				if (bereichList.Count == 0)
				{
					found = false;
				}

				foreach (var area in bereichList)
				{
					if (Bereiche.Where(ber => ber.Identifier == area.Identifier).ToList().Count == 0)
					{
						found = false;
					}
				}

				return found;
			}
		}

		/// <summary>
		/// Determines whether a beschreibung of a Bereich is available.
		/// </summary>
		/// <param name="description">Bereich description.</param>>
		/// <returns><c>true</c> if the description is available; otherwise <c>false</c></returns>
		public bool ExistsBereichBez(string description)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistsBereichBez, description))
			{
				var found = false;

				// Areas are matched on Description, which plays the part that Name plays for
				// folders and registers. A description used by two areas gives false.
				if (Bereiche.Where(bereich => bereich.Description == description).ToList().Count == 1)
				{
					found = true;
				}

				return found;
			}
		}

		/// <summary>
		/// Get a bereichs description by  bereichs id.
		/// </summary>
		/// <param name="id">Bereichs id.</param>>
		/// <returns>Bereichs description</returns>>
		public string GetBereichBezById(string id)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetBereichBezById, id))
			{
				var returnValue = string.Empty;

				// Only a null read result skips this block, and the method then returns the empty
				// string, just as it does for an unknown id.
				if (Bereiche != null)
				{
					// The id arrives as a string and is compared with the integer's ToString text.
					// So "12" matches Identifier 12, while " 12" or "012" do not. When several
					// areas share the id, the first one in read order wins.
					var returnValues = Bereiche.Where(bereich => bereich.Identifier.ToString() == id)
						.Select(bereich => bereich.Description).ToList();

					if (returnValues.Count > 0)
					{
						returnValue = returnValues[0];
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a ordners description by  ordners id.
		/// </summary>
		/// <param name="id">Ordners id.</param>>
		/// <returns>Ordners description</returns>>
		public string GetOrdnerBezById(string id)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerBezById, id))
			{
				var returnValue = string.Empty;

				if (Ordner != null)
				{
					// Same text comparison as GetBereichBezById, returning the folder's Name; an
					// unknown id gives an empty string.
					var returnValues = Ordner.Where(ordner => ordner.Identifier.ToString() == id)
						.Select(ordner => ordner.Name).ToList();

					if (returnValues.Count > 0)
					{
						returnValue = returnValues[0];
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a registers description by  registers id.
		/// </summary>
		/// <param name="id">Registers id.</param>>
		/// <returns>Registers description</returns>>
		public string GetRegisterBezById(string id)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetRegisterBezById, id))
			{
				var returnValue = string.Empty;

				if (Register != null)
				{
					// Same text comparison, returning the register's Name; an unknown id gives an
					// empty string.
					var returnValues = Register.Where(register => register.Identifier.ToString() == id)
						.Select(register => register.Name).ToList();

					if (returnValues.Count > 0)
					{
						returnValue = returnValues[0];
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a bereichs id by  bereichs description.
		/// </summary>
		/// <param name="description">Bereichs description.</param>>
		/// <returns>Bereichs id</returns>>
		public int GetBereichIdByBez(string description)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetBereichIdByBez, description))
			{
				// 0 stands both for "no area with this description" and for "several areas with
				// it", so callers cannot tell the two apart.
				var returnValue = 0;
				if (Bereiche != null)
				{
					var returnValues = Bereiche.Where(ber => ber.Description == description)
						.Select(ber => ber.Identifier).ToList();

					// Exactly one match is required. Example: two areas described "Archiv" give a
					// count of 2, and the result stays 0.
					if (returnValues.Count == 1)
					{
						returnValue = returnValues[0];
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a ordners id by  ordners description.
		/// </summary>
		/// <param name="description">Ordners description.</param>>
		/// <param name="bereichLink">Bereich link.</param>>
		/// <returns>Ordners id</returns>>
		public int GetOrdnerIdByBez(string description, int bereichLink)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerIdByBez, description))
			{
				var returnValue = 0;
				if (Ordner != null)
				{
					// The name must pick out exactly one folder, within the area link when one is
					// given, so the same name in another area does not interfere; with link 0 the
					// name is searched across all areas.
					var returnValues = Ordner.Where(ord => ord.Name == description && (bereichLink == 0 || ord.Area.Identifier == bereichLink))
						.Select(ord => ord.Identifier).ToList();

					if (returnValues.Count == 1)
					{
						returnValue = returnValues[0];
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a register id by the register name and ordner link.
		/// </summary>
		/// <param name="description">The register name.</param>>
		/// <param name="ordnerLink">The ordner link.</param>>
		/// <returns>register id</returns>>
		public int GetRegisterIdByBezAndFolderLink(string description, int ordnerLink)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetRegisterIdByBez, description))
			{
				var returnValue = 0;
				if (Register != null)
				{
					// The name and the parent folder id together must pick out exactly one
					// register, so the same name in another folder does not interfere. Example:
					// "Belege" exists in folders 4 and 8; with ordnerLink 8 one register matches
					// and its id is returned.
					var returnValues = Register.Where(reg => reg.Name == description && reg.Folder.Identifier == ordnerLink)
						.Select(reg => reg.Identifier).ToList();

					if (returnValues.Count == 1)
					{
						returnValue = returnValues[0];
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a folder link by register id, register and folder description.
		/// </summary>
		/// <param name="id">register id</param>>
		/// <param name="registerDescription">register description</param>>
		/// <param name="folderDescription">folder description</param>>
		/// <returns>folder link</returns>>
		public int GetOrdnerLinkByRegisterIdRegisterDescriptionAndFolderDescription(int id, string registerDescription, string folderDescription)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerLinkByRegisterIdAndDescription, "{0}-{1}-{2}", id, registerDescription, folderDescription))
			{
				var returnValue = 0;
				if (null != Register)
				{
					// A non-zero id selects the register by id and name. The folder id is then
					// taken straight from that register, without consulting the folder list or
					// folderDescription.
					if (id != 0)
					{
						var returnValues = Register.Where(reg => reg.Name == registerDescription && reg.Identifier == id)
							.Select(reg => reg.Folder).ToList();

						if (returnValues.Count == 1)
						{
							returnValue = returnValues[0].Identifier;
						}
					}
					if (returnValue == 0)
					{
						// With id 0, or an id that picks out no register of that name, the register
						// is found by name only, and the folder name settles the choice. Each
						// candidate register's folder is looked up in the folder list, and the first
						// folder whose Name equals folderDescription wins.
						var returnValues = Register.Where(reg => reg.Name == registerDescription)
							.Select(reg => reg.Folder).ToList();

						foreach (var folder in returnValues)
						{
							foreach (var o in Ordner)
							{
								if (folder.Identifier == o.Identifier && folderDescription == o.Name)
								{
									returnValue = o.Identifier;
									// This break only leaves the inner loop over folders; the
									// non-zero check below stops the outer loop too. Example:
									// "Belege" registers sit in folders 4 and 8, folder 8 is named
									// "Steuer", and folderDescription is "Steuer". Folder 4 finds
									// no match, folder 8 sets the result to 8, and both loops
									// stop.
									break;
								}
							}

							if (returnValue != 0)
							{
								break;
							}
						}
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a bereich link by folder id and folder description.
		/// </summary>
		/// <param name="id">folder id</param>>
		/// <param name="description">folder description</param>>
		/// <returns>bereich link</returns>>
		public int GetBereichLinkByOrdnerIdAndDescription(int id, string description)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetBereichLinkByOrdnerIdAndDescription, string.Format("{0}-{1}", id, description)))
			{
				var returnValue = 0;

				if (Ordner != null)
				{
					// Both the folder id and its name must match, and exactly one folder may do
					// so. Its area's identifier is read from the Area reference without checking
					// the area list.
					var bereiche = Ordner.Where(ord => ord.Name == description && ord.Identifier == id)
						.Select(ord => ord.Area).ToList();

					if (bereiche.Count == 1)
					{
						returnValue = bereiche[0].Identifier;
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Gets a dictionary with all available Bereich descriptions.
		/// </summary>
		/// <returns>Dictionary with Bereich name (value) and id (key)</returns>
		public IDictionary<int, string> GetBereichDescriptions()
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetBereichDescriptions, string.Empty))
			{
				// Sorting by description happens before the dictionary is built, and the
				// dictionary is keyed by identifier. Two areas with the same identifier make
				// ToDictionary throw an ArgumentException, while repeated descriptions are
				// allowed. An empty area list gives an empty dictionary.
				var returnValue = Bereiche.OrderBy(b => b.Description).ToDictionary(b => b.Identifier, b => b.Description);

				return returnValue;
			}
		}

		/// <summary>
		/// Gets a dictionary with all available Ordner descriptions.
		/// </summary>
		/// <returns>Dictionary with Ordner name (value) and id (key)</returns>
		public IDictionary<int, string> GetOrdnerDescriptions()
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerDescriptions, string.Empty))
			{
				// Same construction for folders, keyed by identifier: a duplicated folder id makes
				// ToDictionary throw.
				var returnValue = Ordner.OrderBy(o => o.Name).ToDictionary(o => o.Identifier, o => o.Name);

				return returnValue;
			}
		}

		/// <summary>
		/// Gets a dictionary with all available Register descriptions.
		/// </summary>
		/// <returns>Dictionary with Register name (value) and id (key)</returns>
		public IDictionary<int, string> GetRegisterDescriptions()
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetRegisterDescriptions, string.Empty))
			{
				// Same construction for registers, keyed by identifier: a duplicated register id
				// makes ToDictionary throw.
				var returnValue = Register.OrderBy(r => r.Name).ToDictionary(r => r.Identifier, r => r.Name);

				return returnValue;
			}
		}

		/// <summary>
		/// Gets a dictionary with all available Ordner descriptions in the corresponding bereich.
		/// </summary>
		/// <param name="bereichId">The id of bereich in which ordner are searched</param>
		/// <returns>Dictionary with ordner name (value) and id (key)</returns>
		public IDictionary<int, string> GetOrdnerDescriptionsRelatedByBereichId(string bereichId)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerDescriptionsRelatedByBereichId, string.Format("{0}", bereichId)))
			{
				// The area id is compared as text, as in GetBereichBezById. An id that no folder
				// points to gives an empty dictionary.
				var returnValue = Ordner.Where(o => o.Area.Identifier.ToString() == bereichId)
				.OrderBy(o => o.Name).ToDictionary(o => o.Identifier, o => o.Name);

				return returnValue;
			}
		}

		/// <summary>
		/// Gets a dictionary with all available Register descriptions in the corresponding Ordner.
		/// </summary>
		/// <param name="ordnerId">The id of ordner in which register are searched</param>
		/// <returns>Dictionary with register name (value) and id (key)</returns>
		public IDictionary<int, string> GetRegisterDescriptionsRelatedByOrdnerId(string ordnerId)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetRegisterDescriptionsRelatedByOrdnerId, string.Format("{0}", ordnerId)))
			{
				// The parent folder id is compared as text, so only registers whose Folder
				// identifier prints exactly as ordnerId are kept.
				var returnValue = Register.Where(r => r.Folder.Identifier.ToString() == ordnerId)
				.OrderBy(r => r.Name).ToDictionary(r => r.Identifier, r => r.Name);

				return returnValue;
			}
		}

		/// <summary>
		/// Gets a dictionary with all available Register descriptions in the corresponding bereich.
		/// </summary>
		/// <param name="bereichId">The id of bereich in which register are searched</param>
		/// <returns>Dictionary with register name (value) and id (key)</returns>
		public IDictionary<int, string> GetRegisterDescriptionsRelatedByBereichId(string bereichId)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetRegisterDescriptionsRelatedByBereichId, string.Format("{0}", bereichId)))
			{
				// This query is deferred, so the Contains call below re-runs the folder filter for
				// each register. Example: bereichId "2" with folders 10 and 11 in area 2 keeps the
				// registers whose folder is 10 or 11.
				var ordnerIds = Ordner.Where(o => bereichId == o.Area.Identifier.ToString()).Select(o => o.Identifier);
				var returnValue = Register.Where(r => ordnerIds.Contains(r.Folder.Identifier))
					.OrderBy(r => r.Name).ToDictionary(r => r.Identifier, r => r.Name);

				return returnValue;
			}
		}

		/// <summary>
		/// Get a ordners id by bereichs description and register description.
		/// </summary>
		/// <param name="bereichBez">Bereichs description.</param>>
		/// <param name="registerBez">Register description.</param>>
		/// <returns>Ordners id</returns>>
		public int GetOrdnerIdByBereichBezAndRegisterBez(string bereichBez, string registerBez)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerIdByBereichBezAndRegisterBez, string.Format("{0}-{1}", bereichBez, registerBez)))
			{
				var returnValue = 0;

				// Several areas may share the description, so all of their ids are kept.
				IList<int> bereichIds = Bereiche.Where(b => bereichBez == b.Description).Select(b => b.Identifier).ToList();
				IList<int> ordnerIds = Ordner.Where(o => bereichIds.Contains(o.Area.Identifier)).Select(o => o.Identifier).ToList();
				// This list holds the parent folder ids of registers with the given name, not
				// register ids.
				IList<int> registerFolderIds = Register.Where(r => registerBez == r.Name).Select(r => r.Folder.Identifier).ToList();
				// Intersect yields distinct values, so two like-named registers in the same folder
				// count once. Example: area "Finanzen" has id 1, folders 10 and 11 lie in it, and
				// "Belege" registers sit in folders 11 and 20. The intersection is {11}, so 11 is
				// returned. If folders 10 and 11 both held one, the result would be 0.
				IList<int> folderIds = ordnerIds.Intersect(registerFolderIds).ToList();

				if (folderIds.Count == 1)
				{
					returnValue = folderIds[0];
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Determines whether the bereich of the ordner given by ordner and register description exists.
		/// </summary>
		/// <param name="ordnerBez">Ordners description.</param>>
		/// <param name="registerBez">Register description.</param>>
		/// <returns><c>true</c> if the bereich exists; otherwise <c>false</c></returns>>
		public bool ExistBereichByOrdnerBezAndRegisterBez(string ordnerBez, string registerBez)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.ExistBereichByOrdnerBezAndRegisterBez, string.Format("{0}-{1}", ordnerBez, registerBez)))
			{
				var returnValue = false;

				IList<int> ordnerIds = Ordner.Where(o => o.Name.Equals(ordnerBez)).Select(o => o.Identifier).ToList();
				IList<int> registerFolderIds = Register.Where(r => r.Name.Equals(registerBez)).Select(r => r.Folder.Identifier).ToList();
				// The chosen folder must carry the given name and also contain a register with the
				// given name. Only one such folder may exist for the check to go on.
				IList<int> folderIds = ordnerIds.Intersect(registerFolderIds).ToList();

				if (folderIds.Count == 1)
				{
					// Delegates the parent check to ExistsBereichByOrdnerId, which opens its own
					// nested recorder scope.
					returnValue = ExistsBereichByOrdnerId(folderIds[0]);
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a bereichs id by ordners description and register description.
		/// </summary>
		/// <param name="ordnerBez">Ordners description.</param>>
		/// <param name="registerBez">Register description.</param>>
		/// <returns>Bereichs id</returns>>
		public int GetBereichIdByOrdnerBezAndRegisterBez(string ordnerBez, string registerBez)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetBereichIdByOrdnerBezAndRegisterBez, string.Format("{0}-{1}", ordnerBez, registerBez)))
			{
				var returnValue = 0;

				IList<int> ordnerIds = Ordner.Where(o => o.Name.Equals(ordnerBez)).Select(o => o.Identifier).ToList();
				IList<int> registerFolderIds = Register.Where(r => r.Name.Equals(registerBez)).Select(r => r.Folder.Identifier).ToList();
				IList<int> folderIds = ordnerIds.Intersect(registerFolderIds).ToList();

				if (folderIds.Count == 1)
				{
					// Delegates to GetBereichIdByOrdnerId, so a folder id that appears twice in
					// the folder list still yields 0.
					returnValue = GetBereichIdByOrdnerId(folderIds[0]);
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Get a bereichs id by ordners id.
		/// </summary>
		/// <param name="ordnerId">Ordners id.</param>>
		/// <returns>Bereichs id</returns>>
		public int GetBereichIdByOrdnerId(int ordnerId)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetBereichIdByOrdnerId, string.Format("{0}", ordnerId)))
			{
				var returnValue = 0;
				// The area id comes from the folder's Area reference, so the area need not be
				// present in the area list. Exactly one folder with the id is required; otherwise
				// the result is 0.
				IList<int> bereichIds = Ordner.Where(o => o.Identifier == ordnerId).Select(o => o.Area.Identifier).ToList();

				if (bereichIds.Count == 1)
				{
					returnValue = bereichIds[0];
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Determines whether the id and name of the ordner is valid.
		/// </summary>
		/// <param name="id">The id of ordner</param>
		/// <param name="name">The name of ordner</param>>
		/// <returns><c>true</c> the id and name of the ordner is valid; otherwise <c>false</c></returns>
		public bool IsOrdnerValid(int id, string name)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.IsOrdnerValid, string.Empty))
			{
				var returnValue = false;
				// Id and name must both match on the same folder, and exactly one folder may do
				// so.
				if (Ordner.Where(o => o.Identifier == id && o.Name == name).Count() == 1)
				{
					returnValue = true;
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Determines whether the relation between the ordner and the register id is valid.
		/// </summary>
		/// <param name="ordnerId">The id of ordner</param>
		/// <param name="ordnerBez">The name of ordner</param>
		/// <param name="registerId">The id of register</param>
		/// <param name="registerBez">The name of register</param>
		/// <returns><c>true</c> the relation between the ordner and the register id is valid; otherwise <c>false</c></returns>
		public bool IsOrdnerRegisterValid(int ordnerId, string ordnerBez, int registerId, string registerBez)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.IsOrdnerRegisterValid, "{0}-{1}-{2}-{3}", ordnerId, ordnerBez, registerId, registerBez))
			{
				var returnValue = false;
				IList<IFolder> ordner = Register.Where(r => r.Identifier == registerId).Select(r => r.Folder).ToList();

				// A single register with registerId decides the case. Zero matches or a duplicated
				// id fall through to the search by name below.
				if (ordner.Count == 1)
				{
					// A match on either the folder's name or its id is enough. GetOrdnerBezById
					// returns an empty string, not null, for a folder missing from the list, so
					// Equals never runs on null. Example: register 42 sits in folder 7, named
					// "Akten". Called with ordnerId 99 and ordnerBez "Akten", the name matches and
					// the result is true.
					if (GetOrdnerBezById(ordner[0].Identifier.ToString()).Equals(ordnerBez) || ordner[0].Identifier == ordnerId)
					{
						returnValue = true;
					}
				}
				else
				{
					// Fallback: every register with the given name is a candidate, and one
					// candidate whose folder matches by name or id is enough. The loop keeps
					// running, but it can never turn true back to false.
					ordner = Register.Where(r => r.Name == registerBez).Select(r => r.Folder).ToList();

					foreach (var o in ordner)
					{
						if (GetOrdnerBezById(o.Identifier.ToString()).Equals(ordnerBez) || o.Identifier == ordnerId)
						{
							returnValue = true;
						}
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Determines whether the relation between the bereich and ordner id is valid.
		/// </summary>
		/// <param name="bereichId">The id of bereich.</param>
		/// <param name="bereichBez">The name of bereich.</param>
		/// <param name="ordnerId">The id of ordner.</param>
		/// <param name="ordnerBez">The name of ordner.</param>
		/// <returns><c>true</c> the relation between the bereich and ordner id is valid; otherwise <c>false</c></returns>
		public bool IsBereichOrdnerValid(int bereichId, string bereichBez, int ordnerId, string ordnerBez)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.IsBereichOrdnerValid, "{0}-{1}-{2}-{3}", bereichId, bereichBez, ordnerId, ordnerBez))
			{
				var returnValue = false;
				IList<IArea> areas = Ordner.Where(o => o.Identifier == ordnerId).Select(o => o.Area).ToList();

				// Same scheme one level up: exactly one folder with ordnerId decides; otherwise
				// folders are searched by ordnerBez.
				if (areas.Count == 1)
				{
					// A match on either the area's name or its id suffices. As with folders, a
					// missing area yields an empty string rather than null.
					if (GetBereichBezById(areas[0].Identifier.ToString()).Equals(bereichBez) || areas[0].Identifier == bereichId)
					{
						returnValue = true;
					}
				}
				else
				{
					areas = Ordner.Where(o => o.Name == ordnerBez).Select(o => o.Area).ToList();

					foreach (var area in areas)
					{
						// Any one folder with the given name whose area matches by description or
						// id makes the result true.
						if (GetBereichBezById(area.Identifier.ToString()).Equals(bereichBez) || area.Identifier == bereichId)
						{
							returnValue = true;
						}
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Gets the bereich description of the corresponding ordner.
		/// </summary>
		/// <param name="ordnerId">The id of ordner</param>
		/// <returns>bereich name or null</returns>
		public string GetBereichBezByOrdnerId(string ordnerId)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetBereichBezByOrdnerId, string.Format("{0}", ordnerId)))
			{
				string returnValueAsString = null;
				// Returns null when no folder has the id. It returns an empty string when the
				// folder exists but its area is missing from the area list, so callers can tell
				// the two cases apart.
				var ordner = Ordner.FirstOrDefault(o => o.Identifier.ToString() == ordnerId);
				if (ordner != null)
				{
					returnValueAsString = GetBereichBezById(ordner.Area.Identifier.ToString());
				}

				return returnValueAsString;
			}
		}

		/// <summary>
		/// Gets the ordner description of the corresponding register.
		/// </summary>
		/// <param name="registerId">The id of register</param>
		/// <returns>ordner name or null</returns>
		public string GetOrdnerBezByRegisterId(string registerId)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerBezByRegisterBez, string.Format("{0}", registerId)))
			{
				string returnValueAsString = null;
				// Same distinction between null and the empty string, applied to a register and
				// its folder. The first register with the id is used, even if that id appears
				// twice.
				var register = Register.FirstOrDefault(r => r.Identifier.ToString() == registerId);
				if (register != null)
				{
					returnValueAsString = GetOrdnerBezById(register.Folder.Identifier.ToString());
				}

				return returnValueAsString;
			}
		}

		/// <summary>
		/// Gets the ordner id of the corresponding register.
		/// </summary>
		/// <param name="registerId">The id of register</param>
		/// <returns>ordner id or 0</returns>
		public int GetOrdnerIdByRegisterId(string registerId)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerIdByRegisterId, string.Format("{0}", registerId)))
			{
				var returnValue = 0;
				// Holds the first register with the id. The folder id comes from its
				// Folder reference without checking the folder list, and 0 is returned when no
				// register matches.
				var register = Register.FirstOrDefault(r => r.Identifier.ToString() == registerId);
				if (register != null)
				{
					returnValue = register.Folder.Identifier;
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Gets a list with all available Register name in the corresponding bereich.
		/// </summary>
		/// <param name="bereichBez">The name of bereich containing ordner containing the register</param>
		/// <returns>list with register name </returns>
		public IList<string> GetRegisterDescriptionsRelatedByBereich(string bereichBez)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetRegisterDescriptionsRelatedByBereich, string.Format("{0}", bereichBez)))
			{
				// Get BereichId
				var bereichIds = Bereiche.Where(b => bereichBez == b.Description).Select(b => b.Identifier).ToList();

				// Only the first area id is used below, so when several areas share the
				// description, the folders of the others are left out. An unknown description
				// returns an empty list.
				if (bereichIds.Count == 0)
				{
					return new List<string>();
				}

				// Get all Ordner with matching BereichId
				var ordnerIds = Ordner.Where(o => bereichIds[0] == o.Area.Identifier).Select(o => o.Identifier);

				// Get all Register in Ordner with matching BereichId
				IList<string> returnValue = Register.Where(r => ordnerIds.Contains(r.Folder.Identifier)).Select(r => r.Name).ToList();

				// Names are returned in read order, unsorted, and may repeat, since registers in
				// different folders can share a name.
				return returnValue;
			}
		}

		/// <summary>
		/// Gets a list with all available Ordner name in the corresponding bereich.
		/// </summary>
		/// <param name="bereichBez">The name of bereich containing the ordner</param>
		/// <returns>list with ordner name </returns>
		public IList<string> GetOrdnerDescriptionsRelatedByBereich(string bereichBez)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetOrdnerDescriptionsRelatedByBereich, string.Format("{0}", bereichBez)))
			{
				// Get BereichId
				var bereichIds = Bereiche.Where(b => bereichBez == b.Description).Select(b => b.Identifier).ToList();

				// Same first-area rule as GetRegisterDescriptionsRelatedByBereich; an unknown
				// description returns an empty list.
				if (bereichIds.Count == 0)
				{
					return new List<string>();
				}

				// Get all Ordner with matching BereichId
				IList<string> returnValue = Ordner.Where(o => o.Area.Identifier == bereichIds[0]).Select(o => o.Name).ToList();

				return returnValue;
			}
		}

		/// <summary>
		/// Gets a list with all available Register name in the corresponding bereich and ordner.
		/// </summary>
		/// <param name="bereichBez">The name of bereich containing ordner containing the register</param>
		/// <param name="ordnerBez">The name of ordner containing the register</param>
		/// <returns>list with register name </returns>
		public IList<string> GetRegisterDescriptionsRelatedByBereichAndOrdner(string bereichBez, string ordnerBez)
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetRegisterDescriptionsRelatedByBereichAndOrdner, string.Format("{0}-{1}", bereichBez, ordnerBez)))
			{
				// Get BereichId
				IList<int> bereichIds = Bereiche.Where(b => bereichBez == b.Description).Select(b => b.Identifier).ToList();

				// An unknown area description returns an empty list before any folder is examined.
				if (bereichIds.Count == 0)
				{
					return new List<string>();
				}

				// Get all Ordner with matching name and BereichId
				IList<int> ordnerIds = Ordner.Where(o => ordnerBez == o.Name && bereichIds[0] == o.Area.Identifier).Select(o => o.Identifier).ToList();

				// The folder must have the given name and lie in the first matching area. If
				// several such folders exist, only the registers of the first one are listed.
				if (ordnerIds.Count == 0)
				{
					return new List<string>();
				}

				// Get all Register in the first matching Ordner
				IList<string> returnValue = Register.Where(r => r.Folder.Identifier == ordnerIds[0]).Select(r => r.Name).ToList();

				return returnValue;
			}
		}

		/// <summary>
		/// Reads all Bereiche.
		/// </summary>
		/// <returns>All Bereiche</returns>
		private IEnumerable<IArea> GetArpBereicheFromSharedLayer()
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetArpBereicheFromSharedLayer, "Read Areas"))
			{
				try
				{
					// Reads all areas through the service's generic access with a null argument.
					// Whatever Read returns is handed back as is for the Bereiche getter to store.
					return DmsDataModelAccessService.AsDataModelAccess<IArea>(null).Read();
				}
				catch (Exception exception)
				{
					// The failure is recorded with its message first. It is then rethrown as a
					// DQPlugInException with a resource message and the original exception as the
					// inner exception, so the cause stays available to the caller.
					DmsRecorder.RecordError(ARPSharedLayerAccessModule.GetArpBereicheFromSharedLayer, exception.Message);
					throw new DQPlugInException(Resources.Exc00003, exception);
				}
			}
		}

		/// <summary>
		/// Reads all Ordner.
		/// </summary>
		/// <returns>All Ordner</returns>
		private IEnumerable<IFolder> GetArpOrdnerFromSharedLayer()
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetArpOrdnerFromSharedLayer, "Read Folders"))
			{
				try
				{
					// Reads all folders the same way as areas; the result is stored by the Ordner
					// getter.
					return DmsDataModelAccessService.AsDataModelAccess<IFolder>(null).Read();
				}
				catch (Exception exception)
				{
					// Recorded, then wrapped with the folder-specific resource message; the
					// original exception is kept as the inner exception.
					DmsRecorder.RecordError(ARPSharedLayerAccessModule.GetArpOrdnerFromSharedLayer, exception.Message);
					throw new DQPlugInException(Resources.Exc00004, exception);
				}
			}
		}

		/// <summary>
		/// Reads all Register.
		/// </summary>
		/// <returns>All Register</returns>
		private IEnumerable<IRegister> GetArpRegisterFromSharedLayer()
		{
			using (DmsRecorder.RecordScope(Reasons.Action, ARPSharedLayerAccessModule.GetArpRegisterFromSharedLayer, "Read Register"))
			{
				try
				{
					// Reads all registers the same way as areas; the result is stored by the
					// Register getter.
					return DmsDataModelAccessService.AsDataModelAccess<IRegister>(null).Read();
				}
				catch (Exception exception)
				{
					// Recorded, then wrapped with the register-specific resource message, so a
					// failed read surfaces at whichever query first touched Register.
					DmsRecorder.RecordError(ARPSharedLayerAccessModule.GetArpRegisterFromSharedLayer, exception.Message);
					throw new DQPlugInException(Resources.Exc00005, exception);
				}
			}
		}
	}
}
