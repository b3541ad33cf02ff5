/*
 * View model for a list of purchased packages, each carrying a name, a lifetime flag and the days
 * remaining.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.License
{
    public class PurchasedPackagesViewModel : ObservableObject
    {
        private List<PurchasedPackageInfo> packages;

        public List<PurchasedPackageInfo> Packages
        {
            get => packages;
            set => packages = value;
        }

        /// <summary>
        /// True for both a null list and an empty one, so a view can show an empty state without
        /// its own null check. It raises no change notification when Packages is replaced.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.Packages == null || this.Packages.Count == 0;
            }
        }

        public PurchasedPackagesViewModel(List<PurchasedPackageInfo> purchasedPackages)
        {
            this.Packages = purchasedPackages;
        }
    }

    /// <summary>
    /// Plain data holder; a lifetime package presumably keeps DaysLeft only as a stored number.
    /// </summary>
    public class PurchasedPackageInfo
    {
        private string name;
        private bool isLifetime;
        private int daysLeft;

        public string Name
        {
            get => this.name;
            set => this.name = value;
        }

        public bool IsLifetime
        {
            get => this.isLifetime;
            set => this.isLifetime = value;
        }

        public int DaysLeft
        {
            get => this.daysLeft;
            set => this.daysLeft = value;
        }
    }
}
