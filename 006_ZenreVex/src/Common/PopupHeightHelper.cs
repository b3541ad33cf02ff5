/*
 * Caps popup height: working areas taller than 1080 get 75 percent, e.g. 1440 gives 1080; smaller
 * ones keep their full height.
 */
namespace ZenreVex.Common
{
    public class PopupHeightHelper
    {
        public static double GetPopupMaxHeight(double workingAreaHeight)
        {
            if (workingAreaHeight > 1080)
            {
                return workingAreaHeight * 0.75;
            }
            
            return workingAreaHeight;
        }
    }
}
