using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace CALLEMEX.UtilityGUI
{
    // Choices shown as pictures, with the one that is chosen.
    public sealed class ImageListWithSelectedItem<T>
    {
        public sealed class ImageListItem
        {
            public ImageListItem(T item, ImageSource image)
            {
                Item = item;
                Image = image;
            }

            public T Item { get; }

            public ImageSource Image { get; }
        }

        // The pictures are loaded here, so a picture that cannot be loaded throws.
        public ImageListWithSelectedItem(T selected, IDictionary<T, BitmapImageSource> images)
            : this(Tuple.Create(selected, images[selected].ImageSource), images.Select(pair => Tuple.Create(pair.Key, pair.Value.ImageSource)).ToList())
        {
        }

        public ImageListWithSelectedItem(Tuple<T, ImageSource> selected, IEnumerable<Tuple<T, ImageSource>> items)
        {
            Items = items.Select(item => new ImageListItem(item.Item1, item.Item2)).ToList();
            SelectedItem = Items.FirstOrDefault(item => Equals(item.Item, selected.Item1)) ?? new ImageListItem(selected.Item1, selected.Item2);
        }

        public IReadOnlyList<ImageListItem> Items { get; }

        public ImageListItem SelectedItem { get; set; }
    }
}
