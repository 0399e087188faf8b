/*
 * Shows its content and, while IsAdornerVisible is true, lays AdornerContent over it in the adorner
 * layer: a dimmed cover with the content (usually a ModalContent) in its middle.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace DesktopClient.CustomControls
{
    public class ModalControl : ContentControl
    {
        public static readonly DependencyProperty AdornerContentProperty = DependencyProperty.Register(nameof(AdornerContent),
            typeof(FrameworkElement), typeof(ModalControl), new FrameworkPropertyMetadata(null, OnAdornerContentChanged));

        public static readonly DependencyProperty IsAdornerVisibleProperty = DependencyProperty.Register(nameof(IsAdornerVisible),
            typeof(bool), typeof(ModalControl), new FrameworkPropertyMetadata(false, OnIsAdornerVisibleChanged));

        private ModalAdorner _adorner;

        public FrameworkElement AdornerContent
        {
            get { return (FrameworkElement)GetValue(AdornerContentProperty); }
            set { SetValue(AdornerContentProperty, value); }
        }

        public bool IsAdornerVisible
        {
            get { return (bool)GetValue(IsAdornerVisibleProperty); }
            set { SetValue(IsAdornerVisibleProperty, value); }
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new ArrayList();
                if (Content != null)
                {
                    children.Add(Content);
                }
                if (AdornerContent != null)
                {
                    children.Add(AdornerContent);
                }
                return children.GetEnumerator();
            }
        }

        private static void OnAdornerContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ModalControl)d;
            control.RemoveLogicalChild(e.OldValue);
            control.AddLogicalChild(e.NewValue);
        }

        private static void OnIsAdornerVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ModalControl)d;
            if ((bool)e.NewValue)
            {
                control.ShowAdorner();
            }
            else
            {
                control.HideAdorner();
            }
        }

        private void ShowAdorner()
        {
            var layer = AdornerLayer.GetAdornerLayer(this);
            if (_adorner == null && layer != null && AdornerContent != null)
            {
                _adorner = new ModalAdorner(this, AdornerContent);
                layer.Add(_adorner);
            }
        }

        private void HideAdorner()
        {
            if (_adorner != null)
            {
                AdornerLayer.GetAdornerLayer(this)?.Remove(_adorner);
                _adorner.Dispose();
                _adorner = null;
            }
        }

        /// <summary>
        /// Covers the adorned control and centres the content on it
        /// </summary>
        private class ModalAdorner : Adorner
        {
            private readonly Border _cover;

            public ModalAdorner(UIElement adornedElement, FrameworkElement content)
                : base(adornedElement)
            {
                _cover = new Border
                {
                    Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)),
                    Child = new ContentPresenter { Content = content, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
                };
                AddVisualChild(_cover);
            }

            protected override int VisualChildrenCount
            {
                get { return 1; }
            }

            protected override Visual GetVisualChild(int index)
            {
                return _cover;
            }

            protected override Size MeasureOverride(Size constraint)
            {
                _cover.Measure(AdornedElement.RenderSize);
                return AdornedElement.RenderSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                _cover.Arrange(new Rect(finalSize));
                return finalSize;
            }

            public void Dispose()
            {
                ((ContentPresenter)_cover.Child).Content = null;
                RemoveVisualChild(_cover);
            }
        }
    }
}
