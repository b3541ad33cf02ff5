/*
 * View model for a database entry, shown by its name, with an edit-mode flag and an optional size
 * text.
 */
using Common;
using System;

namespace ZenreVex.Config
{
	public class DatabaseViewModel : ObservableObject
	{
		string _name;
		bool _isInEditMode;
		string _sizeString;

		public DatabaseViewModel(string name, string sizeString = null)
		{
			_name = name;
			_sizeString = sizeString;
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged(nameof(Name));
			}
		}

		public bool IsInEditMode
		{
			get { return _isInEditMode; }
			set
			{
				_isInEditMode = value;
				RaisePropertyChanged(nameof(IsInEditMode));
			}
		}

		// between parenthesis, example: 'DatabaseName (14 MB)'
		public string SizeString
		{
			get { return _sizeString; }
			// Unlike Name and IsInEditMode, this setter raises no change notification.
			set { _sizeString = value; }
		}

		public override string ToString()
		{
			// Without size text, only the name is returned, for example 'Main' rather than 'Main
			// ()'.
			if (SizeString == null)
				return Name;

			return String.Format("{0} ({1})", Name, SizeString);
		}
	}
}
