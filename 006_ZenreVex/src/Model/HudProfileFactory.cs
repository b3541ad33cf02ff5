/*
 * Clones HUD profiles: builds a copy with a cloned popup and a fresh id, adds it to the
 * repository, saves it only when asked, then publishes a clone event.
 */
using System.Windows;
using Common;
using Common.ObjectCopier;
using ZenreVex.Common;
using ClientServerCommon;
using System.IO.Compression;

namespace ZenreVex.Model
{
	public class HudProfileFactory : FactoryWithDialogs<HudProfile>
	{
		public HudProfileFactory(IObjectCopier objectCopier, bool toCreateBaseObject)
			: base(objectCopier, toCreateBaseObject)
		{
		}

		public override HudProfile CloneObject(string newName, HudProfile obj2clone, bool toSave)
		{
			// PackId and visibility flags come from the source, but IsBase follows the factory
			// setting.
			HudProfile newObj = new HudProfile()
			{
				Popup = obj2clone.Popup.Clone(),
				Id = IdHelper.GenerateUniqueId(),
				Name = newName,
				IsBase = ToCreateBaseObject,
				PackId = obj2clone.PackId,
				IsHiddenInEditor = obj2clone.IsHiddenInEditor,
				ShouldBeRemovedIfNotPurchased = obj2clone.ShouldBeRemovedIfNotPurchased
			};

			Repository.AddObject(newObj);

			if (toSave)
			{
				Repository.SaveObject(newObj);
			}

			// Subscribers get the source and the copy after the copy is already in the repository.
			Workflow.EventAggregator.GetEvent<MultiEntityCloned<HudProfile>>().Publish(new MultiEntityClonedEventArgs<HudProfile>(obj2clone, newObj));
			return newObj;
		}
	}
}
