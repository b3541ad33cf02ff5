/*
 * Editable view-model mirror of ConfigLogging. SetModel copies the four logging flags from a model
 * into properties that raise change notifications. GetModel writes them back into the given model
 * and returns that same instance. Each flag is held twice, so edits reach ConfigLogging only when
 * GetModel is called.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	public class ConfigLogginViewModel : ConfigViewModelBase<ConfigLogging>
	{
		public ConfigLogginViewModel(ConfigLogging model, bool setModel = true, object parent = null) :
			base(model, setModel, parent)
		{

		}

		public override void SetModel(ConfigLogging model)
		{
			EnableHudLogging = model.EnableHudLogging;
			EnableAutoImportLogging = model.EnableAutoImportLogging;
			EnableDatabaseLogging = model.EnableDatabaseLogging;
			IsPokerMasterLoggingEnabled = model.IsPokerMasterLoggingEnabled;
		}

		/// <summary>
		/// Changes and returns the passed instance rather than building a new one, so any caller
		/// holding that object sees the edited flags.
		/// </summary>
		public override ConfigLogging GetModel(ConfigLogging model)
		{
			model.EnableHudLogging = EnableHudLogging; 
			model.EnableAutoImportLogging = EnableAutoImportLogging;
			model.EnableDatabaseLogging = EnableDatabaseLogging;
			model.IsPokerMasterLoggingEnabled = IsPokerMasterLoggingEnabled;

			return model;
		}

		/// <summary>
		/// Like the other three flags, this setter raises PropertyChanged even when the value does
		/// not change.
		/// </summary>
		private bool enableHudLogging;
		public bool EnableHudLogging
		{
			get { return enableHudLogging; }
			set
			{
				enableHudLogging = value;
				RaisePropertyChanged(nameof(EnableHudLogging));
			}
		}

		private bool enableAutoImportLogging;
		public bool EnableAutoImportLogging
		{
			get { return enableAutoImportLogging; }
			set
			{
				enableAutoImportLogging = value;
				RaisePropertyChanged(nameof(EnableAutoImportLogging));
			}
		}

		private bool enableDatabaseLogging;
		public bool EnableDatabaseLogging
		{
			get { return enableDatabaseLogging; }
			set
			{
				enableDatabaseLogging = value;
				RaisePropertyChanged(nameof(EnableDatabaseLogging));
			}
		}

		private bool isPokerMasterLoggingEnabled;
		public bool IsPokerMasterLoggingEnabled
		{
			get { return isPokerMasterLoggingEnabled; }
			set
			{
				isPokerMasterLoggingEnabled = value;
				RaisePropertyChanged(nameof(IsPokerMasterLoggingEnabled));
			}
		}
	}
}
