/*
 * Renders an icon as a clickable on/off switch and animates the icon with a render transform
 * whenever the checked state changes. When the control initializes, it wraps its style with a
 * disabled-state opacity trigger and adds a child Image whose source is bound to IconSource. On
 * Loaded, it builds an AnimationDescriptor from the current animation properties; the descriptor
 * attaches a TransformGroup to the image and snaps it to the current state with no animation.
 * After that, each left-button release flips IsChecked. The property-changed callback then asks
 * the descriptor to play the On or Off animation, with the configured duration and easing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DesktopClient.CustomControls
{
    /// <summary>
    /// Provides a toggle button control that is defined by an icon.
    /// </summary>
    public class ImageToggleButton : Grid
    {

        /// <summary>
        /// Identifies the IsChecked dependecy property.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(nameof(IsChecked),
                                                                                                  typeof(bool),
                                                                                                  typeof(ImageToggleButton),
                                                                                                  new FrameworkPropertyMetadata(false, Control_CheckedChanged));

        /// <summary>
        /// Identifies the AnimationType dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimationTypeProperty = DependencyProperty.Register(nameof(AnimationType),
                                                                                                      typeof(AnimationTypes),
                                                                                                      typeof(ImageToggleButton),
                                                                                                      new FrameworkPropertyMetadata(AnimationTypes.Spin));

        /// <summary>
        /// Identifies the AnimationAngle dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimationAngleProperty = DependencyProperty.Register(nameof(AnimationAngle),
                                                                                                       typeof(double),
                                                                                                       typeof(ImageToggleButton),
                                                                                                       new FrameworkPropertyMetadata(180.0));

        /// <summary>
        /// Identifies the AnimationDuration dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty = DependencyProperty.Register(nameof(AnimationDuration),
                                                                                                          typeof(double),
                                                                                                          typeof(ImageToggleButton),
                                                                                                          new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Identifies the AnimationTiming dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimationTimingProperty = DependencyProperty.Register(nameof(AnimationTiming),
                                                                                                        typeof(AnimationTimings),
                                                                                                        typeof(ImageToggleButton),
                                                                                                        new FrameworkPropertyMetadata(AnimationTimings.Linear));

        /// <summary>
        /// Identifies the IconSource dependency property.
        /// </summary>
        public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(nameof(IconSource),
                                                                                                   typeof(ImageSource),
                                                                                                   typeof(ImageToggleButton),
                                                                                                   new FrameworkPropertyMetadata((PropertyChangedCallback)null),
                                                                                                   null);

        /// <summary>
        /// Indicates whether the toggle button is checked.
        /// </summary>
        public bool IsChecked
        {

            get
            {
                // Reads the dependency property value, so styles, bindings and animations feed
                // into the result as well as direct assignments.
                return (bool)GetValue(IsCheckedProperty);
            }

            set
            {
                // Every change, whether from code, a binding or a click, reaches
                // Control_CheckedChanged, which animates only after the control has loaded.
                SetValue(IsCheckedProperty, value);
            }

        }

        /// <summary>
        /// Defines the animation to play when the toggle button's IsChecked property value changes.
        /// </summary>
        public AnimationTypes AnimationType
        {

            get
            {
                // Read once, when Control_Loaded builds the AnimationDescriptor, so a later change
                // has no effect until the next Loaded.
                return (AnimationTypes)GetValue(AnimationTypeProperty);
            }

            set
            {
                SetValue(AnimationTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the angle, in degrees, by which to rotate the icon.
        /// </summary>
        public double AnimationAngle
        {

            get
            {
                // Used by Turn and Spin only: On rotates from 0 to this angle, and its sign picks
                // the direction of the Spin return.
                return (double)GetValue(AnimationAngleProperty);
            }

            set
            {
                SetValue(AnimationAngleProperty, value);
            }

        }

        /// <summary>
        /// Gets or sets the duration, in seconds, of the animation to play when the toggle button's IsChecked property value changes.
        /// </summary>
        public double AnimationDuration
        {

            get
            {
                // With the default of 0, every toggle snaps instantly and no easing is applied;
                // negative values are clamped to 0 by AnimationDescriptor.
                return (double)GetValue(AnimationDurationProperty);
            }

            set
            {
                SetValue(AnimationDurationProperty, value);
            }

        }

        /// <summary>
        /// Gets or sets the timing of the animation to play when the toggle button's IsChecked property value changes.
        /// </summary>
        public AnimationTimings AnimationTiming
        {

            get
            {
                // Ignored when the duration is zero, and Linear leaves the animation without an
                // easing function.
                return (AnimationTimings)GetValue(AnimationTimingProperty);
            }

            set
            {
                SetValue(AnimationTimingProperty, value);
            }

        }

        /// <summary>
        /// Gets or sets the icon source.
        /// </summary>
        public ImageSource IconSource
        {

            get
            {
                // The child Image binds to this property, so a new source shows without rebuilding
                // anything.
                return GetValue(IconSourceProperty) as ImageSource;
            }

            set
            {
                SetValue(IconSourceProperty, value);
            }

        }
        #region Private Properties

        /// <summary>
        /// Created in Control_Initialized and passed to the AnimationDescriptor on Loaded; its
        /// RenderTransform carries the animated transforms.
        /// </summary>
        private Image ImageElem { get; set; }

        /// <summary>
        /// Null until the first Loaded, which is why Control_CheckedChanged skips playback before
        /// then.
        /// </summary>
        private AnimationDescriptor IsCheckedAnimation { get; set; }
        #endregion Private Properties

        #region TransformValues Inner Class

        private class TransformValues
        {

            public TransformValues(double initialValue, double onValue, double offValue)
            {
                InitialValue = initialValue;
                OnValue = onValue;
                OffValue = offValue;
            }

            public double InitialValue { get; set; }

            public double OnValue { get; set; }

            public double OffValue { get; set; }

            public bool IsEmpty
            {
                get
                {
                    return InitialValue == 0.0 && OffValue == 0.0 && OnValue == 0.0;
                }
            }

            public double GetFromValue(AnimationStates state)
            {
                return state.Equals(AnimationStates.On) ? InitialValue : OnValue;
            }

            public double GetToValue(AnimationStates state)
            {
                return state.Equals(AnimationStates.On) ? OnValue : OffValue;
            }
        }
        #endregion TransformValues Inner Class

        #region TransformDescriptor Inner Class

        /// <summary>
        /// Pairs one transform with the double property to animate on it, plus a (from, to) pair
        /// for each AnimationStates value.
        /// </summary>
        private class TransformDescriptor
        {
            public TransformDescriptor(Transform transform, DependencyProperty targetProperty)
            {
                Transform = transform;
                TargetProperty = targetProperty;
                Values = new Dictionary<AnimationStates, Tuple<double, double>>();
            }

            public TransformDescriptor(Transform transform, DependencyProperty targetProperty, double offValue, double onValue, double onToOffToValue)
                : this(transform, targetProperty)
            {
                // Entering On animates from offValue to onValue, and entering Off animates from
                // onValue to onToOffToValue; for Spin at 180° that is 0→180 and 180→360.
                SetValues(AnimationStates.On, offValue, onValue);
                SetValues(AnimationStates.Off, onValue, onToOffToValue);
            }

            public Dictionary<AnimationStates, Tuple<double, double>> Values { get; private set; }

            public Transform Transform { get; private set; }

            public DependencyProperty TargetProperty { get; private set; }

            public void SetValues(AnimationStates state, double fromValue, double toValue)
            {
                // A repeated call for the same state overwrites the earlier pair.
                Values[state] = new Tuple<double, double>(fromValue, toValue);
            }

            public Tuple<double, double> GetValues(AnimationStates state)
            {
                // Returns null for a state with no entry, and CreateAnimation then skips that
                // transform.
                return Values.ContainsKey(state) ? Values[state] : null;
            }

        }
        #endregion TransformDescriptor Inner Class

        #region AnimationDescriptor Inner Class

        /// <summary>
        /// Builds the transforms for one animation type, keeps their per-state values, and plays
        /// them on the target element together.
        /// </summary>
        private class AnimationDescriptor
        {
            #region Constructors

            public AnimationDescriptor(FrameworkElement targetElement, AnimationTypes animationType, double animationAngle,
                                          double durationSeconds, AnimationTimings animationTiming, AnimationStates initialState)
            {
                // Clamps negative seconds to zero, so a bad duration gives an instant snap rather
                // than an exception.
                Duration = TimeSpan.FromSeconds(Math.Max(0, durationSeconds));
                AnimationTiming = animationTiming;
                TransformDescriptors = new List<TransformDescriptor>();
                InitialTransform = new TransformGroup();

                // With a null target, no transforms are created, and Play then has nothing to run.
                if (targetElement != null)
                {
                    // Set Transform(s)
                    // The centre comes from the render origin, so it follows the element's actual size.
                    targetElement.RenderTransformOrigin = new Point(0.5, 0.5);
                    double centerX = 0.0, centerY = 0.0;
                    double onToOffAngle;

                    switch (animationType)
                    {

                        case AnimationTypes.Spin:
                            // Spin returns to a full turn rather than back to 0, so the icon keeps
                            // rotating one way; an angle of 180 gives On 0→180 and Off 180→360,
                            // and -90 gives 0→-90 then -90→-360. 360° looks the same as the next
                            // On's start of 0°.
                            onToOffAngle = animationAngle == 0 ? 0 : animationAngle > 0 ? 360 : -360;
                            AddTransformDescriptor(new RotateTransform(0.0, centerX, centerY),
                                                      RotateTransform.AngleProperty, 0.0, animationAngle, onToOffAngle);
                            break;

                        case AnimationTypes.Turn:
                            // Without a fourth value, Off returns to the start angle, so Turn
                            // rotates back and forth: for 45, On is 0→45 and Off is 45→0.
                            AddTransformDescriptor(new RotateTransform(0.0, centerX, centerY),
                                                      RotateTransform.AngleProperty, 0.0, animationAngle);
                            break;

                        case AnimationTypes.FlipX:
                            // Scaling X from 1 to -1 around the centre mirrors the icon; Off
                            // scales it back from -1 to 1.
                            AddTransformDescriptor(new ScaleTransform(1.0, 1.0, centerX, centerY), ScaleTransform.ScaleXProperty, 1.0, -1);
                            break;

                        case AnimationTypes.FlipY:
                            AddTransformDescriptor(new ScaleTransform(1.0, 1.0, centerX, centerY), ScaleTransform.ScaleYProperty, 1.0, -1);
                            break;

                        case AnimationTypes.FlipXY:
                            // Two separate ScaleTransforms share the group, and Play animates both
                            // at once, so the icon mirrors on both axes together.
                            AddTransformDescriptor(new ScaleTransform(1.0, 1.0, centerX, centerY), ScaleTransform.ScaleXProperty, 1.0, -1);
                            AddTransformDescriptor(new ScaleTransform(1.0, 1.0, centerX, centerY), ScaleTransform.ScaleYProperty, 1.0, -1);
                            break;
                    }

                    // This replaces any existing RenderTransform on the element. For None, the
                    // group stays empty and toggling changes nothing visible.
                    targetElement.RenderTransform = InitialTransform;
                    // Immediate playback uses zero duration, so the element takes the initial
                    // state's end values without visible motion.
                    Play(initialState, true);
                }
            }
            #endregion Constructors

            #region Private Properties

            /// <summary>
            /// Holds the transforms in the same order as their children in InitialTransform.
            /// </summary>
            private List<TransformDescriptor> TransformDescriptors { get; set; }

            #endregion Private Properties

            #region Public Properties

            /// <summary>
            /// The live group assigned as the target's RenderTransform; animations run on its
            /// children, not on the group.
            /// </summary>
            public TransformGroup InitialTransform { get; private set; }

            public TimeSpan Duration { get; set; }

            private AnimationTimings AnimationTiming { get; set; }
            #endregion Public Properties


            #region Private Methods

            private void AddTransformDescriptor(Transform transform, DependencyProperty targetProperty, double offValue, double onValue)
            {
                // Uses offValue as the Off target, so the Off animation reverses the On animation
                // exactly.
                AddTransformDescriptor(transform, targetProperty, offValue, onValue, offValue);
            }

            private void AddTransformDescriptor(Transform transform, DependencyProperty targetProperty,
                                                   double offValue, double onValue, double onToOffToValue)
            {
                // The transform joins the rendered group and the descriptor list together, so
                // every animated transform is also drawn.
                InitialTransform.Children.Add(transform);
                TransformDescriptors.Add(new TransformDescriptor(transform, targetProperty, offValue, onValue, onToOffToValue));
            }
            #endregion Private Methods

            /// <summary>
            /// Starts one animation per descriptor for the given state; all of them share the same
            /// duration and easing.
            /// </summary>
            public void Play(AnimationStates state, bool immediate = false)
            {

                if (TransformDescriptors != null)
                {

                    foreach (TransformDescriptor transform in TransformDescriptors)
                    {
                        if (transform.Transform != null && transform.TargetProperty != null)
                        {
                            AnimationTimeline animation = CreateAnimation(transform, state, immediate);
                            if (animation != null)
                            {
                                // BeginAnimation replaces any animation still running on that
                                // property. Because each animation has an explicit From, a toggle
                                // mid-animation jumps to that From value first.
                                transform.Transform.BeginAnimation(transform.TargetProperty, animation);
                            }
                        }
                    }
                }
            }

            private AnimationTimeline CreateAnimation(TransformDescriptor transform, AnimationStates state, bool immediate)
            {

                // Immediate playback forces zero duration, which also skips the easing below.
                TimeSpan duration = immediate ? TimeSpan.Zero : Duration;
                Tuple<double, double> values = transform.GetValues(state);

                if (values == null) return null;

                // DoubleAnimation holds its To value after finishing by default, which keeps the
                // icon in its final pose until the next toggle.
                DoubleAnimation animation = new DoubleAnimation(values.Item1, values.Item2, duration);

                // An easing function is only set for a non-zero duration; Linear matches no case
                // and keeps plain interpolation.
                if (duration != TimeSpan.Zero)
                {
                    switch (AnimationTiming)
                    {

                        case AnimationTimings.Cubic:
                            // EaseOut makes the motion start fast and finish slowly.
                            animation.EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut };
                            break;

                        case AnimationTimings.Circular:
                            animation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
                            break;

                    }
                }

                return animation;

            }
        }
        #endregion AnimationDescriptor Inner Class

        #region Public Enums

        /// <summary>
        /// Defines a set of toggle button states.
        /// </summary>
        /// <remarks>
        /// The AnimationStates enumeration is used to determine animation behavior.
        /// </remarks>
        public enum AnimationStates
        {

            /// <summary>
            /// Defines the OFF state.
            /// </summary>
            Off = 0,

            /// <summary>
            /// Defines the ON state.
            /// </summary>
            On = 1

        }

        /// <summary>
        /// Defines a set of animations.
        /// </summary>
        /// <remarks>
        /// The AnimationTypes enumeration is used to determine which animation to run when 
        /// the control's Checked state changes.
        /// </remarks>
        public enum AnimationTypes
        {

            /// <summary>
            /// Defines no animation.
            /// </summary>
            None,

            /// <summary>
            /// Defines that the image rotates by a finite amount specified by the <see cref="AnimationAngle" />
            /// property value.
            /// </summary>
            Turn,

            /// <summary>
            /// Defines that the image rotates by a full circle.
            /// </summary>
            Spin,

            /// <summary>
            /// Defines that the image flips on its vertical axis (right-to-left).
            /// </summary>
            FlipX,

            /// <summary>
            /// Defines that the image flips on its horizontal axis (top-to-bottom).
            /// </summary>
            FlipY,

            /// <summary>
            /// Defines that the image flips on both its vertical and horizontal axis.
            /// </summary>
            FlipXY
        }

        /// <summary>
        /// Defines a set of timimg behaviors for the animation.
        /// </summary>
        public enum AnimationTimings
        {

            /// <summary>
            /// Defines linear timing with no easing.
            /// </summary>
            Linear,

            /// <summary>
            /// Defines cubic easing in which the animation finishes slowly.
            /// </summary> 
            Cubic,

            /// <summary>
            /// Defines circular easing in which the animation finishes slowly.
            /// </summary> 
            Circular,

        }

        #endregion Public Enums

        #region Constructors

        /// <summary>
        /// Points the default style key at this type, so theme-style lookup uses ImageToggleButton
        /// rather than Grid.
        /// </summary>
        static ImageToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageToggleButton),
                                                        new FrameworkPropertyMetadata(typeof(ImageToggleButton)));
        }

        /// <summary>
        /// Initialized fires before Loaded, so the image exists before the AnimationDescriptor is
        /// built around it.
        /// </summary>
        public ImageToggleButton()
        {
            Initialized += new EventHandler(Control_Initialized);
            Loaded += new RoutedEventHandler(Control_Loaded);
        }

        #endregion Constructors

        #region Event Handlers

        /// <summary>
        /// Runs after properties from markup are applied, so a Style set there becomes the base of
        /// the new style and keeps its setters.
        /// </summary>
        private void Control_Initialized(object sender, EventArgs e)
        {

            // Set Style
            Style = CreateStyle(Style);

            // Create Child Image control
            ImageElem = CreateImageElement(this);

        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {

            // Create Animation Descriptors
            AnimationStates state = IsChecked ? AnimationStates.On : AnimationStates.Off;

            // A later Loaded builds a new descriptor and assigns a fresh TransformGroup to the
            // image.
            IsCheckedAnimation = new AnimationDescriptor(ImageElem, AnimationType, AnimationAngle,
                                                            AnimationDuration, AnimationTiming, state);

        }

        private static void Control_CheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skips playback when the value has not actually changed.
            if (object.Equals(e.NewValue, e.OldValue)) return;

            ImageToggleButton self = d as ImageToggleButton;

            // Before Loaded, there is no descriptor yet, and the value change alone is kept for
            // Control_Loaded to apply.
            if (self != null && self.IsCheckedAnimation != null)
            {
                AnimationStates state = self.IsChecked ? AnimationStates.On : AnimationStates.Off;
                self.IsCheckedAnimation.Play(state);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // The base handler runs first, and then the state flips on every left-button release
            // over the control.
            base.OnMouseLeftButtonUp(e);

            // Assigning through the property routes the change to Control_CheckedChanged, which
            // plays the animation.
            IsChecked = !IsChecked;
        }
        #endregion Event Handlers

        #region Private Methods

        private static Style CreateStyle(Style basedOn)
        {

            // The new style derives from the passed style, so it keeps that style's setters and
            // triggers, with a null base giving an empty base.
            Style style = new Style(typeof(ImageToggleButton), basedOn);

            // Setup Disabled Trigger
            Trigger disabledTrigger = new Trigger { Property = IsEnabledProperty, Value = false };
            // A style trigger has lower precedence than a local value, so an Opacity set directly
            // on the control overrides this faded look.
            disabledTrigger.Setters.Add(new Setter(OpacityProperty, 0.3));

            style.Triggers.Add(disabledTrigger);

            return style;

        }

        private static Image CreateImageElement(Panel parent)
        {

            // The image takes the panel's Width for both sides, and Stretch.Fill scales the icon
            // to fill that box without keeping its aspect ratio.
            Image element = new Image()
            {
                Width = parent.Width,
                Height = parent.Width,
                Stretch = Stretch.Fill
            };

            // Bind to parent's IconSource property
            Binding binding = new Binding
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, parent.GetType(), 1),
                Path = new PropertyPath(IconSourceProperty)
            };

            BindingOperations.SetBinding(element, Image.SourceProperty, binding);

            // Adding the image gives the panel visible content to hit-test, so clicks over the
            // icon reach OnMouseLeftButtonUp.
            parent.Children.Add(element);

            return element;

        }
        #endregion Private Methods

    }
}
