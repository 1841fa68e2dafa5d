/*
 * Builds a SortParameter from two stored preferences: the sort type chooses the field and the
 * inverse flag chooses the direction. With nothing stored, the result sorts by "name" in ascending
 * order.
 */
using System;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.Api.Interface.Sorting;
using Brarelio.App.Shopfloor.ViewModel.Enumeration;

namespace Brarelio.App.Shopfloor.Helper
{
    public class SortParametersHelper
	{
		public static SortParameter CreateSortParameters(ISettingsService settingsService)
		{
			var sortByValue = settingsService.GetPreference("KEY_SORT_TYPE", SortType.Alphabetically);
			SortType sortByType;
			// The stored value goes through its string form. If parsing fails, sortByType is left
			// at default(SortType).
			System.Enum.TryParse(sortByValue.ToString(), out sortByType);

			var isSortedDesc = settingsService.GetPreference("KEY_SORT_ORDER_INVERSE", false);

			string field;
			// Example: a stored ProductionState with the inverse flag set gives
			// ("productionStateId", Descending).
			switch (sortByType)
			{
				case SortType.Alphabetically:
					field = "name";
					break;
				case SortType.ProductionState:
					field = "productionStateId";
					break;
				case SortType.OEE:
					field = "oee";
					break;
				default:
					field = "name";
					break;
			}

			var direction = SortDirection.Ascending;
			if (isSortedDesc)
			{
				direction = SortDirection.Descending;
			}

			return new SortParameter(field, direction);
		}
    }
}
