/*
 * Holds an ordered list of named images whose Add methods skip null entries, and disposes each
 * held image when the collection is disposed. AddImage and AddImages wrap raw images in
 * ImageObject named after the given sheet, handing image ownership to the collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Pelrizo.OfficeIntegration
{
    public class ImageObjectCollection : IEnumerable<ImageObject>, IDisposable
    {
        private readonly List<ImageObject> _internalList;
        private bool disposed;

        public ImageObjectCollection()
        {
            _internalList = new List<ImageObject>();
        }

        public ImageObjectCollection(IEnumerable<ImageObject> items)
        {
            _internalList = new List<ImageObject>(items);
        }

        public int Count
        {
            get { return _internalList.Count; }
        }

        public ImageObject this[int i]
        {
            get { return _internalList[i]; }
        }

        public IEnumerator<ImageObject> GetEnumerator()
        {
            return _internalList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _internalList.GetEnumerator();
        }

        public void Add(ImageObject item)
        {
            if (item != null)
            {
                _internalList.Add(item);
            }
        }

        public void AddRange(IEnumerable<ImageObject> items)
        {
            if (items != null)
            {
                _internalList.AddRange(items.Where(x => x != null));
            }
        }

        public void AddImage(Image image, string sheetName)
        {
            if (image != null)
            {
                Add(new ImageObject(image, sheetName));
            }
        }

        public void AddImages(IEnumerable<Image> images, string sheetName)
        {
            if (images == null)
            {
                return;
            }

            // Numbering applies only when more than one non-null image is supplied: three images
            // for sheet Data become Data_1, Data_2 and Data_3, while a single image keeps the
            // plain name Data.
            var useIndex = images.Count(x => x != null) > 1;

            Func<int, string> CreateName = i => useIndex ? string.Format("{0}_{1}", sheetName, i + 1) : sheetName;

            // Where runs before Select, so the index counts only non-null images and nulls leave
            // no gaps in the numbering; the sequence is enumerated a second time here after the
            // count above.
            AddRange(
                images.Where(x => x != null)
                    .Select((x, i) => new ImageObject(x, CreateName(i))));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing && _internalList != null)
            {
                foreach (var item in _internalList)
                {
                    item.Dispose();
                }

                // Clearing after disposal stops disposed items from being reached through the
                // indexer or enumerator.
                _internalList.Clear();
            }

            disposed = true;
        }
    }
}
