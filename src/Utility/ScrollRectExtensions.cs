using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.Utility
{
    public static class ScrollRectExtensions
    {
        /// <summary>
        /// Scrolls so that the item, a child of the content, comes into view: the first child at
        /// the top or left, the last at the bottom or right.
        /// </summary>
        public static void SetItemAsActive(this ScrollRect scrollRect, RectTransform item)
        {
            var count = scrollRect.content.childCount;
            var position = count > 1 ? (float)item.GetSiblingIndex() / (count - 1) : 0f;

            scrollRect.verticalNormalizedPosition = 1f - position;
            scrollRect.horizontalNormalizedPosition = position;
        }
    }
}
