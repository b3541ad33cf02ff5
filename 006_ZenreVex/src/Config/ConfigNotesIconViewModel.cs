/*
 * Exposes the notes-icon settings, a showdown-only flag and a minimum pot size, as bindable
 * properties. SetModel copies them from a ConfigNotesIcon, and GetModel writes them back with no
 * range check on the pot size and returns the same model instance.
 */
namespace ZenreVex.Config
{
	public class ConfigNotesIconViewModel : ConfigViewModelBase< ConfigNotesIcon >
	{
		private bool _toShowOnlyWithShowdown;
		private double _minPotSizeToShowInBB;

		public ConfigNotesIconViewModel( ConfigNotesIcon model, bool setModel = true, object parent = null ) : base( model, setModel, parent )
		{
		}

		public bool ToShowOnlyWithShowdown
		{
			get { return _toShowOnlyWithShowdown; }
			set
			{
				_toShowOnlyWithShowdown = value;
				RaisePropertyChanged( "ToShowOnlyWithShowdown" );
			}
		}

		public double MinPotSizeToShowInBB
		{
			get { return _minPotSizeToShowInBB; }
			set
			{
				_minPotSizeToShowInBB = value;
				RaisePropertyChanged( "MinPotSizeToShowInBB" );
			}
		}

		public override void SetModel( ConfigNotesIcon model )
		{
			ToShowOnlyWithShowdown = model.ToShowOnlyWithShowdown;
			MinPotSizeToShowInBB = model.MinPotSizeToShowInBB;
		}

		public override ConfigNotesIcon GetModel( ConfigNotesIcon model )
		{
			model.ToShowOnlyWithShowdown = ToShowOnlyWithShowdown;
			model.MinPotSizeToShowInBB = MinPotSizeToShowInBB;

			return model;
		}
	}
}
