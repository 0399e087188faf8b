using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace DesktopClient.CustomControls
{
	/// <summary>
	/// Represents a switch control that has an on and off state.
	/// </summary>
	public class SwitchButton : Border
	{
		#region Public Static Fields
		/// <summary>
		/// Identifies the Checked routed event.
		/// </summary>
		public static readonly RoutedEvent CheckedEvent;

		/// <summary>
		/// Identifies the Unchecked routed event.
		/// </summary>
		public static readonly RoutedEvent UncheckedEvent;

		/// <summary>
		/// Identifies the IsChecked dependency property.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty;

		/// <summary>
		/// Identifies the Foreground dependency property.
		/// </summary>
		public static readonly DependencyProperty ForegroundProperty;

		/// <summary>
		/// Identifies the AnimationDuration dependency property.
		/// </summary>
		public static readonly DependencyProperty AnimationDurationProperty;

		/// <summary>
		/// Identifies the AnimationTiming dependency property.
		/// </summary>
		public static readonly DependencyProperty AnimationTimingProperty;
		#endregion

		#region Protected (overrides)/Private Methods
		/// <summary>
		/// Processes the control's property changed logic.
		/// </summary>
		/// <param name="d">A reference to the instance of the display object that was modified.</param>
		/// <param name="e">Arguments any additional attributes included in the request.</param>
		private static void Control_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as SwitchButton;
			if (control != null && control.IsLoaded || DesignerProperties.GetIsInDesignMode(d))
				control.SetProperties();
		}
		#endregion

		#region Public Constructors/Destructors
		/// <summary>
		/// Performs static, one-time initialization for this class.
		/// </summary>
		static SwitchButton()
		{
			// Initialize routed events
			CheckedEvent = EventManager.RegisterRoutedEvent("Checked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SwitchButton));
			UncheckedEvent = EventManager.RegisterRoutedEvent("Unchecked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SwitchButton));

			// Initialize dependency properties
			IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(SwitchButton),
				new FrameworkPropertyMetadata(false, Control_CheckedChanged));

			ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(SwitchButton),
				new FrameworkPropertyMetadata(Brushes.White, Control_PropertyChanged));

			AnimationDurationProperty = DependencyProperty.Register("AnimationDuration", typeof(double), typeof(SwitchButton),
				new FrameworkPropertyMetadata(0.0));

			AnimationTimingProperty = DependencyProperty.Register("AnimationTiming", typeof(AnimationTimings), typeof(SwitchButton),
				new FrameworkPropertyMetadata(AnimationTimings.Circular));

			// Initialize this custom control's style to the style that is defined in generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SwitchButton), new FrameworkPropertyMetadata(typeof(SwitchButton)));

			// Override base properties
			WidthProperty.OverrideMetadata(typeof(SwitchButton),
				new FrameworkPropertyMetadata(80.0, Control_PropertyChanged));

			HeightProperty.OverrideMetadata(typeof(SwitchButton),
				new FrameworkPropertyMetadata(40.0, Control_PropertyChanged));

			PaddingProperty.OverrideMetadata(typeof(SwitchButton),
				new FrameworkPropertyMetadata(new Thickness(1), Control_PropertyChanged) { Inherits = false });

			BorderThicknessProperty.OverrideMetadata(typeof(SwitchButton),
				new FrameworkPropertyMetadata(new Thickness(1), Control_PropertyChanged));

			BorderBrushProperty.OverrideMetadata(typeof(SwitchButton),
				new FrameworkPropertyMetadata(Brushes.Black, Control_PropertyChanged));

			BackgroundProperty.OverrideMetadata(typeof(SwitchButton),
				 new FrameworkPropertyMetadata(Brushes.White));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SwitchButton"/> class.
		/// </summary>
		public SwitchButton()
			: base()
		{
			Initialized += new EventHandler(Control_Initialized);
			Loaded += new RoutedEventHandler(Control_Loaded);
		}
		#endregion

		#region Property Methods
		#region Dependency
		/// <summary>
		/// Gets or sets the IsChecked value.
		/// </summary>
		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}

		#endregion

		#region Handled/Derived
		/// <summary>
		/// Gets the diameter of the switch's circle.
		/// </summary>
		private Double CircleDiameter
		{
			get
			{
				return Height - Padding.Top - Padding.Bottom - BorderThickness.Top - BorderThickness.Bottom;
			}
		}

		private Double UncheckedOffset
		{
			get
			{
				return 0.0;
			}
		}

		private double CheckedOffset
		{
			get
			{
				return Width - Padding.Left - Padding.Right - BorderThickness.Left - BorderThickness.Right - CircleDiameter; ;
			}
		}

		private Ellipse CircleElement
		{
			get;
			set;
		}

		private TransformAnimationDescriptor IsCheckedAnimation
		{
			get;
			set;
		}
		#endregion
		#endregion

		#region Event Methods
		/// <summary>
		/// Handles the Checked event.
		/// </summary>
		[Category("Behavior")]
		public event RoutedEventHandler Checked
		{
			add { AddHandler(CheckedEvent, value); }
			remove { RemoveHandler(CheckedEvent, value); }
		}

		/// <summary>
		/// Handles the Unchecked event.
		/// </summary>
		[Category("Behavior")]
		public event RoutedEventHandler Unchecked
		{
			add { AddHandler(UncheckedEvent, value); }
			remove { RemoveHandler(UncheckedEvent, value); }
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the corner radius.
		/// </summary>
        /// <value>The corner radius.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new CornerRadius CornerRadius
		{
			get { return base.CornerRadius; }
			set { base.CornerRadius = value; }
		}

		/// <summary>
		/// Gets or sets the foreground value.
		/// </summary>
		public Brush Foreground
		{
			get { return (Brush)GetValue(ForegroundProperty); }
			set { SetValue(ForegroundProperty, value); }
		}

		/// <summary>
		/// Gets or sets the AnimationDuration value.
		/// </summary>
		public double AnimationDuration
		{
			get { return (double)GetValue(AnimationDurationProperty); }
			set { SetValue(AnimationDurationProperty, value); }
		}

		/// <summary>
		/// Gets or sets the AnimationTiming value.
		/// </summary>
		public AnimationTimings AnimationTiming
		{
			get { return (AnimationTimings)GetValue(AnimationTimingProperty); }
			set { SetValue(AnimationTimingProperty, value); }
		}
		#endregion

		#region Protected (overrides)/Private Methods
		private void Control_Initialized(object sender, EventArgs e)
		{
			Style = CreateStyle(Style);

			CircleElement = CreateCircleElement(this);

			SetProperties();
		}

		private void Control_Loaded(object sender, RoutedEventArgs e)
		{
			IsCheckedAnimation = TransformAnimationDescriptor.CreateInstance(
				CircleElement, TransformationTypes.Translate,
				TranslateTransform.XProperty, UncheckedOffset, CheckedOffset,
				AnimationDuration, AnimationTiming, IsChecked);
		}

		/// <summary>
		/// When overridden in a derived class, is invoked whenever an unhandled 
		/// tag:MouseLeftButtonUp routed event reaches this class in its route. 
		/// Implement this class to add class handling for this event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			IsChecked = !IsChecked;
			if (IsChecked)
				OnChecked(new RoutedEventArgs(CheckedEvent));
			else
				OnUnchecked(new RoutedEventArgs(UncheckedEvent));
		}

		private static void Control_CheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (Equals(e.NewValue, e.OldValue))
				return;

			var control = d as SwitchButton;
			if (control != null && control.IsCheckedAnimation != null)
				control.IsCheckedAnimation.Play(control.IsChecked);
		}

		/// <summary>
		/// Raises the Checked event.
		/// </summary>
		/// <param name="e">A reference to the event args.</param>
		protected virtual void OnChecked(RoutedEventArgs e)
		{
			RaiseEvent(e);
		}

		/// <summary>
		/// Raises the Unchecked event.
		/// </summary>
		/// <param name="e">A reference to the event args.</param>
		protected virtual void OnUnchecked(RoutedEventArgs e)
		{
			RaiseEvent(e);
		}

		private void Control_Checked(object sender, RoutedEventArgs e)
		{
			if (IsCheckedAnimation != null)
				IsCheckedAnimation.Play(true);
		}
		private void Control_Unchecked(object sender, RoutedEventArgs e)
		{
			IsCheckedAnimation.Play(false);
		}
		#endregion

		#region Private methods

		private static Ellipse CreateCircleElement(SwitchButton parent)
		{
			var ellipse = new Ellipse()
			{
				Width = parent.CircleDiameter,
				Height = parent.CircleDiameter,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Center
			};

			parent.Child = ellipse;

			return ellipse;
		}

		private static Style CreateStyle(Style basedOn)
		{
			var style = new Style(typeof(SwitchButton), basedOn);

			var trigger = new Trigger()
			{
				Property = UIElement.IsEnabledProperty,
				Value = false
			};

			var setter = new Setter(UIElement.OpacityProperty, 0.30);

			trigger.Setters.Add(setter);
			style.Triggers.Add(trigger);

			return style;
		}

		private void SetProperties()
		{
			CornerRadius = new CornerRadius(Height / 2.0);

			SetCircleProperties();

			if (IsCheckedAnimation != null)
				Control_Loaded(this, null);
		}

		private void SetCircleProperties()
		{
			Ellipse ellipse = CircleElement;
			if (ellipse != null)
			{
				ellipse.SetValue(WidthProperty, CircleDiameter);
				ellipse.SetValue(HeightProperty, CircleDiameter);
				ellipse.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
				ellipse.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
				ellipse.SetValue(Shape.FillProperty, Foreground);
				ellipse.SetValue(Shape.StrokeProperty, BorderBrush);
				ellipse.SetValue(Shape.StrokeThicknessProperty, BorderThickness.Left);
			}
		}
		#endregion

		private class TransformAnimationDescriptor
		{
			private TransformAnimationDescriptor(
				Transform targetTransform, DependencyProperty targetProperty,
				double offValue, double onValue,
				double durationSeconds, AnimationTimings animationTiming, bool initialState)
			{
				TargetTransform = targetTransform;
				TargetProperty = targetProperty;

				var duration = TimeSpan.FromSeconds(Math.Max(0, durationSeconds));
				var easingFunction = CreateEasingFunction(animationTiming);
				OnAnimation = new DoubleAnimation(offValue, onValue, duration)
				{
					EasingFunction = easingFunction
				};
				OffAnimation = new DoubleAnimation(onValue, offValue, duration)
				{
					EasingFunction = easingFunction
				};

				Play(initialState, true);
			}

			public static TransformAnimationDescriptor CreateInstance(Transform targetTransform, DependencyProperty targetProperty,
				double onValue, double durationSeconds, AnimationTimings animationTiming, bool initialState)
			{
				return new TransformAnimationDescriptor(targetTransform, targetProperty,
				   (targetTransform.GetValue(targetProperty) as double?) ?? 0.0,
				   onValue, durationSeconds, animationTiming, initialState);
			}

			public static TransformAnimationDescriptor CreateInstance(FrameworkElement targetElement, TransformationTypes transformationType,
				DependencyProperty targetProperty,
				double offValue, double onValue,
				double durationSeconds, AnimationTimings animationTiming, bool initialState)
			{
				var transform = CreateTransform(transformationType);

				targetElement.RenderTransform = transform;

				return new TransformAnimationDescriptor(transform, targetProperty, offValue, onValue, durationSeconds, animationTiming, initialState);
			}

			private Transform TargetTransform
			{
				get;
				set;
			}

			private DependencyProperty TargetProperty
			{
				get;
				set;
			}

			private DoubleAnimation OnAnimation
			{
				get;
				set;
			}

			private DoubleAnimation OffAnimation
			{
				get;
				set;
			}

			public void Play(bool state, bool immediate = false)
			{
				if (TargetTransform != null && TargetProperty != null)
				{
					var animation = state
						? OnAnimation
						: OffAnimation;
					if (animation != null)
					{
						if (immediate)
						{
							animation = animation.Clone();
							animation.Duration = TimeSpan.Zero;
						}
						TargetTransform.BeginAnimation(TargetProperty, animation);
					}
				}
			}

			private static IEasingFunction CreateEasingFunction(AnimationTimings animationTiming)
			{
				switch (animationTiming)
				{
					case AnimationTimings.Cubic:
						return new CubicEase()
						{
							EasingMode = EasingMode.EaseOut
						};
					case AnimationTimings.Circular:
						return new CircleEase()
						{
							EasingMode = EasingMode.EaseOut
						};
					default:
						return null;
				}
			}

			private static Transform CreateTransform(TransformationTypes transformationType)
			{
				switch (transformationType)
				{
					case TransformationTypes.Rotate:
						return new RotateTransform();
					case TransformationTypes.Scale:
						return new ScaleTransform();
					case TransformationTypes.Skew:
						return new SkewTransform();
					case TransformationTypes.Translate:
						return new TranslateTransform();
					default:
						return null;
				}
			}
		}

		public enum AnimationTimings
		{
			Linear,
			Cubic,
			Circular
		}

		public enum TransformationTypes
		{
			Rotate, Scale, Skew, Translate
		}
	}
}
