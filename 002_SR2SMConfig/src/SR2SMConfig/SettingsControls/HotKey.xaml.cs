/*
 * Provides one shortcut-setting row, with HotKeyAction choosing which ApplicationInfo property it
 * edits. On Loaded it binds the title and description to this control and binds the text box,
 * through ShortKeyConverter, to the property for that action. Clicking the box starts a capture: a
 * worker thread calls SonicMapperDisplay.CaptureShortcut, then on the UI thread it stores the
 * returned code on the action's property and clears any action the native side reports. A last
 * dispatch restores the text box binding, raises change notification and ends the capture. Losing
 * focus cancels capture, and Reset copies the action's value from a new ApplicationInfo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Threading;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace PellaRen
{
	public partial class Hotkey : UserControl
	{
		/// <summary>
		/// Set only by the CLR setter of ApplicationInfo. A value applied directly to
		/// ApplicationInfoProperty, as WPF bindings do, never reaches this field, which is the one
		/// capture and reset use.
		/// </summary>
		private ApplicationInfo _appInfo;

		/// <summary>
		/// Text box binding built on Loaded and kept so it can be reapplied after capture has shown
		/// CapturingText in its place.
		/// </summary>
		private Binding _shortcutBinding;

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Hotkey));

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(Hotkey));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(Hotkey));

        /// <summary>
        /// The change callback enables the control only while ApplicationInfo is not null.
        /// </summary>
        public static readonly DependencyProperty ApplicationInfoProperty = DependencyProperty.Register("ApplicationInfo", typeof(ApplicationInfo), typeof(Hotkey), new UIPropertyMetadata(ApplicationInfoPropertyChanged));

        public static readonly DependencyProperty HotKeyActionProperty = DependencyProperty.Register("HotKeyAction", typeof(ESMHotKeyAction), typeof(Hotkey));

        public static readonly DependencyProperty IsCapturingProperty = DependencyProperty.Register("IsCapturing", typeof(bool), typeof(Hotkey));

        /// <summary>
        /// Placeholder shown in the text box during capture unless overridden.
        /// </summary>
        public static readonly DependencyProperty CapturingTextProperty = DependencyProperty.Register("CapturingText", typeof(string), typeof(Hotkey), new UIPropertyMetadata("Capturing..."));

        public ESMHotKeyAction HotKeyAction
        {
            get
            {
                return (ESMHotKeyAction)GetValue(HotKeyActionProperty);
            }
            set
            {
                SetValue(HotKeyActionProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        public string Value
        {
            get
            {
                return (string)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public string CapturingText
        {
            get
            {
                return (string)GetValue(CapturingTextProperty);
            }
            set
            {
                SetValue(CapturingTextProperty, value);
            }
        }

        public bool IsCapturing
        {
            get
            {
                return (bool)GetValue(IsCapturingProperty);
            }
            set
            {
                SetValue(IsCapturingProperty, value);
            }
        }

        public ApplicationInfo ApplicationInfo
        {
            get
            {
                return (ApplicationInfo)GetValue(ApplicationInfoProperty);
            }
            set
            {
                _appInfo = value;
                SetValue(ApplicationInfoProperty, value);
            }
        }

        public int[] Keys = new int[4];
        public Hotkey()
        {
            InitializeComponent();
        }

		private void TextBoxKey_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			CaptureKey();
		}

		/// <summary>
		/// Re-entry guard: a click during a capture does nothing. Any capture still pending in
		/// native code is cancelled before a new one starts.
		/// </summary>
		private void CaptureKey()
		{
			if (IsCapturing)
			{
				return;
			}
			CancelShortKeyCapture();
			IsCapturing = true;
			// Values are copied to locals because dependency properties can only be read on the UI
			// thread, and the worker thread needs them.
			int hotKeyValue = (int)HotKeyAction;
			ESMHotKeyAction eHotKeyAction = HotKeyAction;
			ApplicationInfo appInfo = _appInfo;
			new Thread((ThreadStart)delegate
			{
				int pActionIdUnbind = 0;
				int pShortcut = 0;
				Thread.Sleep(200);
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate
				{
					// The binding is cleared so the placeholder can be shown; the last dispatch
					// below restores it.
					BindingOperations.ClearBinding(PART_KeyTextBox, TextBox.TextProperty);
					PART_KeyTextBox.Text = CapturingText;
				});
				// Runs on the worker thread. It returns the captured shortcut code and an action
				// id whose shortcut is then cleared; kShAc_None clears nothing.
				SonicMapperDisplay.CaptureShortcut(appInfo.PtrGfxClient, hotKeyValue, out pActionIdUnbind, out pShortcut);
				// Invoke waits, so both properties are written before the final BeginInvoke is
				// queued behind it.
				Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
				{
					// A zero code means nothing was captured, so both switches are skipped and
					// every setting stays the same.
					if (pShortcut != 0)
					{
						switch (eHotKeyAction)
						{
						default:
							// Any action other than the seven listed throws.
							throw new System.Exception("Unmanaged ShortKey !");
						case ESMHotKeyAction.kShAc_ToggleDisplay:
							appInfo.ShortKeyToggleDisplay = (uint)pShortcut;
							break;
						case ESMHotKeyAction.kShAc_NextPosPreset:
							appInfo.ShortKeyNextPosition = (uint)pShortcut;
							break;
						case ESMHotKeyAction.kshAc_NextSizePreset:
							appInfo.ShortKeyNextSize = (uint)pShortcut;
							break;
						case ESMHotKeyAction.kShAc_NextEnhancer:
							appInfo.ShortKeyNextEnhancer = (uint)pShortcut;
							break;
						case ESMHotKeyAction.kShAc_ToggleAudioEnhancer:
							appInfo.ShortKeyToggleAudioEnhancer = (uint)pShortcut;
							break;
						case ESMHotKeyAction.kShAc_OpacityInc:
							appInfo.ShortKeyOpacityIncrease = (uint)pShortcut;
							break;
						case ESMHotKeyAction.kShAc_OpacityDec:
							appInfo.ShortKeyOpacityDecrease = (uint)pShortcut;
							break;
						}
						// Runs after the new code is stored. If the reported action is the one
						// being edited, its freshly stored code is reset to 0.
						switch ((ESMHotKeyAction)pActionIdUnbind)
						{
						default:
							throw new System.Exception("Unmanaged ShortKey !");
						case ESMHotKeyAction.kShAc_None:
							break;
						case ESMHotKeyAction.kShAc_ToggleDisplay:
							appInfo.ShortKeyToggleDisplay = 0u;
							break;
						case ESMHotKeyAction.kShAc_NextPosPreset:
							appInfo.ShortKeyNextPosition = 0u;
							break;
						case ESMHotKeyAction.kshAc_NextSizePreset:
							appInfo.ShortKeyNextSize = 0u;
							break;
						case ESMHotKeyAction.kShAc_NextEnhancer:
							appInfo.ShortKeyNextEnhancer = 0u;
							break;
						case ESMHotKeyAction.kShAc_ToggleAudioEnhancer:
							appInfo.ShortKeyToggleAudioEnhancer = 0u;
							break;
						case ESMHotKeyAction.kShAc_OpacityInc:
							appInfo.ShortKeyOpacityIncrease = 0u;
							break;
						case ESMHotKeyAction.kShAc_OpacityDec:
							appInfo.ShortKeyOpacityDecrease = 0u;
							break;
						}
					}
				});
				// Restores the binding and raises a change for this action only, so the box shows
				// the stored code. IsCapturing is cleared last, which allows the next capture.
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate
				{
					PART_KeyTextBox.SetBinding(TextBox.TextProperty, _shortcutBinding);
					switch (eHotKeyAction)
					{
					case ESMHotKeyAction.kShAc_ToggleDisplay:
						appInfo.OnPropertyChanged("ShortKeyToggleDisplay");
						break;
					case ESMHotKeyAction.kShAc_NextPosPreset:
						appInfo.OnPropertyChanged("ShortKeyNextPosition");
						break;
					case ESMHotKeyAction.kshAc_NextSizePreset:
						appInfo.OnPropertyChanged("ShortKeyNextSize");
						break;
					case ESMHotKeyAction.kShAc_NextEnhancer:
						appInfo.OnPropertyChanged("ShortKeyNextEnhancer");
						break;
					case ESMHotKeyAction.kShAc_ToggleAudioEnhancer:
						appInfo.OnPropertyChanged("ShortKeyToggleAudioEnhancer");
						break;
					case ESMHotKeyAction.kShAc_OpacityInc:
						appInfo.OnPropertyChanged("ShortKeyOpacityIncrease");
						break;
					case ESMHotKeyAction.kShAc_OpacityDec:
						appInfo.OnPropertyChanged("ShortKeyOpacityDecrease");
						break;
					}
					IsCapturing = false;
				});
			}).Start();
		}

		/// <summary>
		/// Cancels a capture on the shared client. It is called before each new capture and
		/// whenever the text box loses focus.
		/// </summary>
		public void CancelShortKeyCapture()
		{
			SonicMapperDisplay.CaptureShortcutCancel(_appInfo.PtrGfxClient);
		}

		/// <summary>
		/// Each template part that is found replaces the matching field; parts not in the template
		/// leave their fields as they were.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (GetTemplateChild("PART_TitleLabel") is Label label)
			{
				PART_TitleLabel = label;
			}
			if (GetTemplateChild("PART_DescriptionLabel") is TextBlock textBlock)
			{
				PART_DescriptionLabel = textBlock;
			}
			if (GetTemplateChild("PART_KeyTextBox") is TextBox textBox)
			{
				PART_KeyTextBox = textBox;
			}
			if (GetTemplateChild("PART_ResetButton") is Button button)
			{
				PART_ResetButton = button;
			}
		}

		/// <summary>
		/// Title and description bind to this control as their source. The shortcut binding has no
		/// source, so it resolves against the text box's DataContext.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			Binding titleBinding = new Binding("Title");
			titleBinding.Source = this;
			PART_TitleLabel.SetBinding(ContentProperty, titleBinding);
			Binding descriptionBinding = new Binding("Description");
			descriptionBinding.Source = this;
			PART_DescriptionLabel.SetBinding(TextBlock.TextProperty, descriptionBinding);
			ShortKeyConverter converter = new ShortKeyConverter();
			switch (HotKeyAction)
			{
			default:
				throw new System.Exception("Unmanaged ShortKey !");
			case ESMHotKeyAction.kShAc_ToggleDisplay:
				_shortcutBinding = new Binding("ShortKeyToggleDisplay");
				_shortcutBinding.Converter = converter;
				PART_KeyTextBox.SetBinding(TextBox.TextProperty, _shortcutBinding);
				break;
			case ESMHotKeyAction.kShAc_NextPosPreset:
				_shortcutBinding = new Binding("ShortKeyNextPosition");
				_shortcutBinding.Converter = converter;
				PART_KeyTextBox.SetBinding(TextBox.TextProperty, _shortcutBinding);
				break;
			case ESMHotKeyAction.kshAc_NextSizePreset:
				_shortcutBinding = new Binding("ShortKeyNextSize");
				_shortcutBinding.Converter = converter;
				PART_KeyTextBox.SetBinding(TextBox.TextProperty, _shortcutBinding);
				break;
			case ESMHotKeyAction.kShAc_NextEnhancer:
				_shortcutBinding = new Binding("ShortKeyNextEnhancer");
				_shortcutBinding.Converter = converter;
				PART_KeyTextBox.SetBinding(TextBox.TextProperty, _shortcutBinding);
				break;
			case ESMHotKeyAction.kShAc_ToggleAudioEnhancer:
				_shortcutBinding = new Binding("ShortKeyToggleAudioEnhancer");
				_shortcutBinding.Converter = converter;
				PART_KeyTextBox.SetBinding(TextBox.TextProperty, _shortcutBinding);
				break;
			case ESMHotKeyAction.kShAc_OpacityInc:
				_shortcutBinding = new Binding("ShortKeyOpacityIncrease");
				_shortcutBinding.Converter = converter;
				PART_KeyTextBox.SetBinding(TextBox.TextProperty, _shortcutBinding);
				break;
			case ESMHotKeyAction.kShAc_OpacityDec:
				_shortcutBinding = new Binding("ShortKeyOpacityDecrease");
				_shortcutBinding.Converter = converter;
				PART_KeyTextBox.SetBinding(TextBox.TextProperty, _shortcutBinding);
				break;
			}
			// Handlers are removed before being added so that repeated Loaded events do not attach
			// them twice.
			PART_KeyTextBox.PreviewMouseDown -= TextBoxKey_PreviewMouseDown;
			PART_KeyTextBox.LostFocus -= PART_KeyTextBox_LostFocus;
			PART_ResetButton.Click -= PART_ResetButton_Click;
			PART_KeyTextBox.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(TextBoxKey_PreviewMouseDown);
			PART_KeyTextBox.LostFocus += new System.Windows.RoutedEventHandler(PART_KeyTextBox_LostFocus);
			PART_ResetButton.Click += new System.Windows.RoutedEventHandler(PART_ResetButton_Click);
		}

		/// <summary>
		/// Copies only the property for this row's action from a newly built ApplicationInfo onto
		/// _appInfo; unknown actions throw.
		/// </summary>
		private void PART_ResetButton_Click(object sender, RoutedEventArgs e)
		{
			ApplicationInfo applicationInfo = new ApplicationInfo(NSControlStore._nsCtrl);
			switch (HotKeyAction)
			{
			default:
				throw new System.Exception("Unmanaged ShortKey !");
			case ESMHotKeyAction.kShAc_ToggleDisplay:
				_appInfo.ShortKeyToggleDisplay = applicationInfo.ShortKeyToggleDisplay;
				break;
			case ESMHotKeyAction.kShAc_NextPosPreset:
				_appInfo.ShortKeyNextPosition = applicationInfo.ShortKeyNextPosition;
				break;
			case ESMHotKeyAction.kshAc_NextSizePreset:
				_appInfo.ShortKeyNextSize = applicationInfo.ShortKeyNextSize;
				break;
			case ESMHotKeyAction.kShAc_NextEnhancer:
				_appInfo.ShortKeyNextEnhancer = applicationInfo.ShortKeyNextEnhancer;
				break;
			case ESMHotKeyAction.kShAc_ToggleAudioEnhancer:
				_appInfo.ShortKeyToggleAudioEnhancer = applicationInfo.ShortKeyToggleAudioEnhancer;
				break;
			case ESMHotKeyAction.kShAc_OpacityInc:
				_appInfo.ShortKeyOpacityIncrease = applicationInfo.ShortKeyOpacityIncrease;
				break;
			case ESMHotKeyAction.kShAc_OpacityDec:
				_appInfo.ShortKeyOpacityDecrease = applicationInfo.ShortKeyOpacityDecrease;
				break;
			}
		}

		private void PART_KeyTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			CancelShortKeyCapture();
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Disables the row whenever ApplicationInfo becomes null.
		/// </summary>
		private static void ApplicationInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Hotkey hotkey = (Hotkey)d;
			hotkey.IsEnabled = e.NewValue != null;
		}
	}
}
