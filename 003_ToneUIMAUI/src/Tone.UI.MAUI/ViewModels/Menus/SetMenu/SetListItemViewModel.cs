/*
 * A clickable entry for one set that keeps its set and category names; when its command runs, it
 * flips its own selection and then raises Clicked with itself.
 */
using Microsoft.Maui.Controls;
using System;
using System.Runtime.CompilerServices;

namespace Tone.UI.MAUI
{
	public class SetListItemViewModel : BaseViewModel
	{
		public event Action<SetListItemViewModel> Clicked = (set) => { };

		bool _isSelected;
		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				if (_isSelected == value) return;
				_isSelected = value;
				OnPropertyChanged(nameof(IsSelected));
			}
		}
		public string SetName { get; }
		public string CategoryName { get; }
		public Command ClickCommand { get; }
		public SetListItemViewModel(string setName, string categoryName)
		{
			SetName = setName;
			ClickCommand = new Command(ItemClicked);
			CategoryName = categoryName;
		}
		/// <summary>
		/// The selection flips before Clicked fires, so handlers see the new state.
		/// </summary>
		private void ItemClicked()
		{
			IsSelected = !IsSelected;
			Clicked.Invoke(this);
		}
	}
}
