/*
 * Holds one map entry: its caption, coordinate, shop type, visibility flag and the command to run
 * for it.
 */
using System;
using SELTARIX.Core.ViewModels.StoreViewModels;
using SELTARIX.Core.Models;
using System.Windows.Input;

namespace SELTARIX.Core.Services {
	public class MapItem
    {
		public ICommand Command { get; set; }
		public string Caption { get; set; }
		public GeoPoint Coordinate { get; set; }
		public StoreItemViewModel.TypeShop Type { get; set; }
		public bool IsVisible { get; set; }
	}
}
