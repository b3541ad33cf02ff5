/*
 * Extension methods that find, add and remove adorners on a UIElement through the adorner layer
 * WPF finds for it. Each method does nothing, or returns null or default, when the element has no
 * adorner layer or no adorners. Matching compares the exact runtime type, so subclasses of the
 * requested adorner type are neither found nor removed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Collections.Generic;
using System;

namespace Common {
	public static class AdornerExtensions {

		public static void RemoveAdornersByType(this UIElement el, Type adornerType) {
			var aLayer = AdornerLayer.GetAdornerLayer(el);
			if (aLayer == null) return;
			var adorners = aLayer.GetAdorners(el);
			if (adorners == null) return;
			foreach (var adorner in adorners.Where(a => a.GetType() == adornerType)) aLayer.Remove(adorner);
		}

		public static void AddAdorner(this UIElement el, Adorner adorner) {
			var aLayer = AdornerLayer.GetAdornerLayer(el);
			if (aLayer != null) aLayer.Add(adorner);
		}

		public static T GetAdorner<T>(this UIElement el) where T : Adorner {
			var adornerLayer = AdornerLayer.GetAdornerLayer(el);
			if (adornerLayer == null) return default(T);
			var adorners = adornerLayer.GetAdorners(el);
			return (adorners == null) ? default(T) : (T)adorners.FirstOrDefault(x => x.GetType() == typeof(T));
		}
		public static IEnumerable<T> GetAdorners<T>(this UIElement el) where T : Adorner {
			var adornerLayer = AdornerLayer.GetAdornerLayer(el);
			// Returns null rather than an empty list when there is no layer or no adorners, so
			// callers must check for null.
			if (adornerLayer == null) return null;
			var adorners = adornerLayer.GetAdorners(el);
			return (adorners == null) ? null : adorners.Where(x => x.GetType() == typeof(T)).Select(x => (T)x).ToList();
		}

	}
}
