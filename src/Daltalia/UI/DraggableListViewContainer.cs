using UnityEngine;
using Daltalia;

namespace Daltalia.UI
{
    [RequireComponent(typeof(ListViewImpl))]
    public class DraggableListViewContainer : DraggableContainer
    {
        public override GameObject CreatePreviewContainer()
        {
            // The preview's top-left pivot and the copied size match the source list so dragged
            // items lay out the same way.
            var preview = new GameObject(name + "_DragPreview");

            var rt = preview.AddComponent<RectTransform>();

            rt.pivot = new Vector2(0f, 1f);

            var ownRect = (RectTransform)gameObject.transform;

            rt.sizeDelta = new Vector2(ownRect.rect.width, ownRect.rect.height);

            preview.AddComponent<ListViewImpl>();

            var grid = gameObject.GetComponent<CustomGridLayoutGroup>();
            CustomGridLayoutGroup prevGrid;

            if (grid != null)
            {
                // Copies only the align mode and start axis; other grid settings stay at their
                // defaults.
                prevGrid = preview.AddComponent<CustomGridLayoutGroup>();
                prevGrid.AlignBehavior = grid.AlignBehavior;
                prevGrid.startAxis = grid.startAxis;
            }

            return preview;
        }
    }
}
