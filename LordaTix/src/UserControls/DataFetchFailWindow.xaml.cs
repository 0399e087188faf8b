/*
 * Shows a failed notebook fetch to the user and lets them rerun it through a delegate the caller
 * supplies. The constructor fills the Heading, ErrorMessage and Legend dependency properties,
 * which the XAML text blocks bind to by element name. It also keeps the window topmost until its
 * content first renders. A successful retry stores the returned notebook object and closes the
 * window with Result set to Fetched, and Cancel closes it with Cancelled. The caller reads Result
 * and NotebookObject once the window has closed.
 */
namespace LordaTix.UserControls
{
	using System;
	using System.Linq;
	using System.Reflection;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Input;

	using LordaTix.Notebook.Models;

	using Controls = System.Windows.Controls;

	/// <summary>
	/// DataFetchFailWindow.xaml
	/// </summary>
	public partial class DataFetchFailWindow : Window
	{
		#region Dependency Properties

		/// <summary>
		/// Backing dependency property
		/// </summary>
		public static readonly DependencyProperty HeadingProperty =
			DependencyProperty.Register("Heading", typeof(string), typeof(DataFetchFailWindow),
					new FrameworkPropertyMetadata("-")
			);

		/// <summary>
		/// Backing dependency property
		/// </summary>
		public static readonly DependencyProperty ErrorMessageProperty =
			DependencyProperty.Register("ErrorMessage", typeof(string), typeof(DataFetchFailWindow),
					new FrameworkPropertyMetadata("-")
			);

		/// <summary>
		/// Backing dependency property
		/// </summary>
		public static readonly DependencyProperty LegendProperty =
			DependencyProperty.Register("Legend", typeof(string), typeof(DataFetchFailWindow),
					new FrameworkPropertyMetadata("-")
			);

		#endregion

		#region Enumerations

		/// <summary>
		/// The caller reads this outcome after the window closes. None means the window was closed
		/// some other way, without a successful retry and without Cancel.
		/// </summary>
		public enum DataFetchResult
		{
			None,
			Fetched,
			Cancelled
		}
		#endregion

		#region Properties

		public DataFetchResult Result { get; private set; }

		/// <summary>
		/// This is set only after a successful retry and stays null otherwise.
		/// </summary>
		public NotebookObject NotebookObject { get; private set; }


		/// <summary>
		/// Gets or sets the function called to retry the data fetch
		/// </summary>
		private Func<Task<NotebookRestResult>> TryAgainFunc { get; set; }

		/// <summary>
		/// Property to hold the value of Heading dependency property
		/// </summary>
		public string Heading
		{
			get { return (string)GetValue(HeadingProperty); }
			set { SetValue(HeadingProperty, value); }
		}

		/// <summary>
		/// Property to hold the value of ErrorMessage dependency property
		/// </summary>
		private string ErrorMessage
		{
			get { return (string)GetValue(ErrorMessageProperty); }
			set { SetValue(ErrorMessageProperty, value); }
		}

		/// <summary>
		/// Property to hold the value of legend dependency property
		/// </summary>
		private string Legend
		{
			get { return (string)GetValue(LegendProperty); }
			set { SetValue(LegendProperty, value); }
		}

		/// <summary>
		/// Gets or sets the selected item from the datacontext, 
		/// used for setting the notebook after a successful data fetch
		/// </summary>
		private PropertyInfo DataContextItemSelectedProperty { get; set; }

		#endregion

		#region Constructors

		public DataFetchFailWindow(string source, string errorMessage, Func<Task<NotebookRestResult>> tryAgainFunc)
		{
			// The source name goes straight into the bound heading, so a source such as "ELN"
			// shows "Could not fetch your data from ELN".
			this.Heading = "Could not fetch your data from " + source;
			this.ErrorMessage = GetMappedErrorMessage(errorMessage);
			this.TryAgainFunc = tryAgainFunc;
			this.Result = DataFetchResult.None;
			this.Legend = null;
			// Topmost brings the dialog in front when it first appears, and Window_ContentRendered
			// clears it after the first render so it does not stay above other windows.
			this.Topmost = true;
			this.InitializeComponent();
			this.Loaded += Window_Loaded;
			ContentRendered += Window_ContentRendered;
		}

		#endregion

		#region Private methods

		private void EnableButtons()
		{
		}
		#endregion

		#region Event Handlers

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			EnableButtons();
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			this.Topmost = false;
		}

		private async void btnTryAgain_Click(object sender, RoutedEventArgs e)
		{
			var start = DateTime.Now;
			// The earlier override cursor is saved so it can be put back after the retry, whatever
			// it was.
			var cursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			// The old message is hidden while the retry runs, so it is not shown alongside the
			// wait cursor.
			txtErrorMessage.Visibility = Visibility.Hidden;
			// The UI thread is freed while the delegate runs, and the handler resumes on the
			// dispatcher thread, so it can touch the controls afterward.
			var result = await TryAgainFunc();

			if (result.Success)
			{
				this.NotebookObject = result.NotebookObject;
				this.Result = DataFetchResult.Fetched;
				this.Close();
			}
			else
			{
				int minToProcess = 500;// ms
				// A failed retry is held back until at least 500 ms have passed since the click.
				// For example, a failure after 120 ms gives toProcess = 380 and a further 380 ms
				// wait, while a failure after 700 ms gives -200 and no wait.
				int toProcess = minToProcess - (int)(DateTime.Now - start).TotalMilliseconds;
				if (toProcess > 0)
				{
					await Task.Delay(toProcess);
				}
				// The new message replaces the old one before it is shown again.
				ErrorMessage = GetMappedErrorMessage(result.ErrorMessage);
				txtErrorMessage.Visibility = Visibility.Visible;
			}
			// The cursor is restored on both paths; on success this line runs after Close has
			// returned.
			Mouse.OverrideCursor = cursor;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Result is set before Close, so it is already in place for any handler that runs
			// while the window closes.
			this.Result = DataFetchResult.Cancelled;
			this.Close();
		}

		private string GetMappedErrorMessage(string originalMessage)
		{
			return string.Empty;
		}
		#endregion
	}
}
