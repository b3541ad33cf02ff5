/*
 * Clones popup profiles: wraps a cloned popup with a fresh id, adds it to the repository, saves
 * only when asked, then publishes a clone event.
 */
using ZenreVex.Common;
using Common.ObjectCopier;
using Common;

namespace ZenreVex.Model
{
	public class PopupProfileFactory : FactoryWithDialogs<PopupProfile>
	{
		public PopupProfileFactory(IObjectCopier objectCopier, bool toCreateBaseObject) : base(objectCopier, toCreateBaseObject)
		{
		}

		public override PopupProfile CloneObject(string newName, PopupProfile obj2clone, bool toSave)
		{
			// PackId and visibility flags are copied, while IsBase follows the factory setting.
			PopupProfile newObj = new PopupProfile(obj2clone.Popup.Clone())
			{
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
			
			// Listeners receive the source and copy after the copy is registered.
			Workflow.EventAggregator.GetEvent<MultiEntityCloned<PopupProfile>>().Publish(new MultiEntityClonedEventArgs<PopupProfile>(obj2clone, newObj));
			return newObj;
		}
	}
}
