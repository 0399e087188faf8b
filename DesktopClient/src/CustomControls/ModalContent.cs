/*
 * Provides a content control whose template may hold a close button, and clicking that button
 * raises a bubbling CloseModal routed event that an enclosing element can handle. The static
 * constructor registers the event and sets the default style key before any instance exists.
 * OnApplyTemplate wires the button up again each time a template is applied.
 */
using System.Windows;
using System.Windows.Controls;

namespace DesktopClient.CustomControls
{
    public class ModalContent : ContentControl
    {
        /// <summary>
        /// Registered once in the static constructor with a bubbling strategy, so a handler on this
        /// control or on any ancestor receives it.
        /// </summary>
        public static readonly RoutedEvent CloseEvent;

        // Provide CLR accessors for the event.
        public event RoutedEventHandler CloseModal
        {
            add { AddHandler(CloseEvent, value); }
            remove { RemoveHandler(CloseEvent, value); }
        }

        // This method raises the CloseModal event.
        protected virtual void RaiseClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(CloseEvent);
            RaiseEvent(newEventArgs);
        }

        // For a customized class, such as this one, you would put the following line in a static constructor.
        static ModalContent()
        {
            CloseEvent =
                EventManager.RegisterRoutedEvent("CloseModal", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                    typeof(ModalContent));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModalContent),
                new FrameworkPropertyMetadata(typeof(ModalContent)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without a part named PART_CloseButton, or whose part is not a Button,
            // leaves the control with no way to raise CloseModal.
            var closeButton = GetTemplateChild("PART_CloseButton") as Button;

            if (closeButton != null)
                closeButton.Click += Close_Click;
        }

        //Pass the event handler to the class base implementation.
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            //The implementing control (ModalControl)'s EventHandler will execute all registered handlers.  
            //Handler registration for implementing control occurs in the XAML.
            RaiseClickEvent();
        }
    }
}
