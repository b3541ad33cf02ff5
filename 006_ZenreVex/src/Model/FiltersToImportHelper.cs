/*
 * Lazily collects filter ids used by an assigned popup, marking visited ids in a caller-supplied
 * set as enumeration proceeds.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Model
{
	public class FiltersToImportHelper
	{
		public static IEnumerable<int> GetFiltersToImportFromAssignedPopup(int assignedPopupId, HashSet<int> importedFiltersIds)
		{
			// An id of 0 yields nothing.
			if (assignedPopupId != 0)
			{
				var popupProfile = assignedPopupId.GetEntity<PopupProfile>();
				if (popupProfile != null)
				{
					importedFiltersIds.Add(assignedPopupId);
					foreach (var id in popupProfile.Popup.GetFiltersToImport(importedFiltersIds))
						yield return id;
				}
				else 
				{
					// When no popup profile has this id, it is treated as a stat page id searched
					// across every profile's popup; an unknown id yields nothing.
					var defaultPopup = Workflow.Get<Repository<PopupProfile>>().ListObjects.SelectMany(x => x.Popup?.StatPages ?? Enumerable.Empty<StatPage>()).FirstOrDefault(x => x.Id == assignedPopupId);
					if (defaultPopup == null)
						yield break;
					// The shared set marks pages already walked, so each page is expanded at most
					// once per set.
					if (importedFiltersIds.Contains(defaultPopup.Id))
						yield break;
					importedFiltersIds.Add(defaultPopup.Id);
					foreach (var id in defaultPopup.StatPageItems.SelectMany(x => x.GetFiltersToImport(importedFiltersIds)))
						yield return id;
				}
			}
		}
	}
}
