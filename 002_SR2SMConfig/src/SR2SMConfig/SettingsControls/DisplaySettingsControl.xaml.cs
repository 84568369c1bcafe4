using NahimicTools.Helpers;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Resources;

namespace PellaRen
{
	public partial class DisplaySettingsControl : BaseTabControl
	{
		private bool _isDragging;

		private nint _pGfxClient2;

		private WriteableBitmap _smDisplayImage;

		private bool _isInitialized;

		private DispatcherTimer _updateSonicMapperDisplayTimer;

		private SMPosition _position;

        public DisplaySettingsControl()
        {
            InitializeComponent();
        }

		private void FakeScreenImage_MouseMove(object sender, MouseEventArgs e)
		{
			UpdateSonicMapperPosition();
		}

		private void FakeScreenImage_MouseDown(object sender, MouseButtonEventArgs e)
		{
			_isDragging = true;
			UpdateSonicMapperPosition();
			FakeScreenImage.CaptureMouse();
			SetCursor_Move();
		}

		private void FakeScreenImage_MouseUp(object sender, MouseButtonEventArgs e)
		{
			_isDragging = false;
			FakeScreenImage.ReleaseMouseCapture();
			SetCursor_Aim();
		}

		private void FakeScreenImage_MouseEnter(object sender, MouseEventArgs e)
		{
			SetCursor_Aim();
		}

		private void UpdateSonicMapperPosition()
		{
			if (_isDragging)
			{
				Point position = Mouse.GetPosition(FakeScreenImage);
				double val = Math.Min(position.X, FakeScreenImage.ActualWidth);
				val = Math.Max(val, 0.0);
				double val2 = Math.Min(position.Y, FakeScreenImage.ActualHeight);
				val2 = Math.Max(val2, 0.0);
				_position.XRatio = (float)(val / FakeScreenImage.ActualWidth);
				_position.YRatio = (float)(val2 / FakeScreenImage.ActualHeight);
				_appInfo.SonicMapperPosition = _position;
			}
		}

		private void FakeScreenImage_MouseLeave(object sender, MouseEventArgs e)
		{
			Cursor = null;
		}

		private void SetCursor_Aim()
		{
			StreamResourceInfo resourceStream = Application.GetResourceStream(new Uri("/Resources/Images/CursorSMAim.cur", UriKind.Relative));
			Cursor = new Cursor(resourceStream.Stream);
		}

		private void SetCursor_Move()
		{
			StreamResourceInfo resourceStream = Application.GetResourceStream(new Uri("/Resources/Images/CursorSMMove.cur", UriKind.Relative));
			Cursor = new Cursor(resourceStream.Stream);
		}

		public void SetSMThumbPosition(SMPosition Position)
		{
			_position = Position;
		}

		private void BaseTabControl_Loaded(object sender, RoutedEventArgs e)
		{
			Initialize();
		}

		private void BaseTabControl_Unloaded(object sender, RoutedEventArgs e)
		{
			Uninitialize();
		}

		private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
		{
			Uninitialize();
		}

		private void Initialize()
		{
			_pGfxClient2 = SonicMapperDisplay.Init(bFitToClient: false);
			int num = (int)FakeScreenImage.Height;
			int num2 = (int)FakeScreenImage.Width;
			int num3 = num2 * 4;
			int num4 = num * num3;
			HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(FakeScreenImage);
			HwndSource hwndSource2 = (HwndSource)PresentationSource.FromVisual(FakeScreenBorder);
			SonicMapperDisplay.SetTarget(_pGfxClient2, hwndSource.Handle, IntPtr.Zero, num2, num);
			try
			{
				BitmapImage bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.UriSource = new Uri("pack://application:,,,/Resources/Images/game_preview.png");
				bitmapImage.DecodePixelWidth = num2;
				bitmapImage.DecodePixelHeight = num;
				bitmapImage.EndInit();
				byte[] array = new byte[num4];
				int num5 = Marshal.SizeOf(array[0]) * array.Length;
				IntPtr intPtr = Marshal.AllocHGlobal(num5);
				bitmapImage.CopyPixels(array, num3, 0);
				Marshal.Copy(array, 0, intPtr, num5);
				SonicMapperDisplay.SetBackground(_pGfxClient2, intPtr, num2, num);
				Marshal.FreeHGlobal(intPtr);
			}
			catch (Exception)
			{
			}
			SonicMapperDisplay.Start(_pGfxClient2);
			new BitmapPalette(new List<System.Windows.Media.Color> {
				System.Windows.Media.Colors.Red,
				System.Windows.Media.Colors.Blue,
				System.Windows.Media.Colors.Green
			});
			_smDisplayImage = new WriteableBitmap(num2, num, 96.0, 96.0, PixelFormats.Bgra32, null);
			FakeScreenImage.Source = _smDisplayImage;
			FakeScreenImage.UpdateLayout();
			FakeScreenImage.InvalidateVisual();
			_updateSonicMapperDisplayTimer = new DispatcherTimer();
			_updateSonicMapperDisplayTimer.Tick += new EventHandler(updateSonicMapperDisplayTimer_Tick);
			_updateSonicMapperDisplayTimer.Interval = new TimeSpan(0, 0, 0, 0, 80);
			_updateSonicMapperDisplayTimer.Start();
			base.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
			_isInitialized = true;
		}

		private void Uninitialize()
		{
			if (_isInitialized)
			{
				_updateSonicMapperDisplayTimer.Stop();
				SonicMapperDisplay.Stop(_pGfxClient2);
				SonicMapperDisplay.Uninit(_pGfxClient2);
				base.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
				_isInitialized = false;
			}
		}

		private void updateSonicMapperDisplayTimer_Tick(object sender, EventArgs e)
		{
			int pImageBuffSize = 0;
			int pFrameWidth = 0;
			int pFrameHeight = 0;
			SonicMapperDisplay.GetCurrentImageBytes(_pGfxClient2, ref pImageBuffSize);
			if (pImageBuffSize <= 0)
			{
				return;
			}
			byte[] array = new byte[pImageBuffSize];
			int num = Marshal.SizeOf(array[0]) * array.Length;
			IntPtr intPtr = Marshal.AllocHGlobal(num);
			SonicMapperDisplay.GetCurrentImage(_pGfxClient2, ref pFrameWidth, ref pFrameHeight, intPtr);
			_smDisplayImage.WritePixels(new Int32Rect(0, 0, pFrameWidth, pFrameHeight), intPtr, pImageBuffSize, pFrameWidth * 4, 0, 0);
			Marshal.FreeHGlobal(intPtr);
			FakeScreenImage.Source = _smDisplayImage;
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			ApplicationInfo applicationInfo = new ApplicationInfo(NSControlStore._nsCtrl);
			_appInfo.SonicMapperTransparency = applicationInfo.SonicMapperTransparency;
			_appInfo.SonicMapperSignalSmoothness = applicationInfo.SonicMapperSignalSmoothness;
			_appInfo.SonicMapperSignalTransparency = applicationInfo.SonicMapperSignalTransparency;
			_appInfo.SonicMapperPosition = applicationInfo.SonicMapperPosition;
			_appInfo.SonicMapperSize = applicationInfo.SonicMapperSize;
		}
	}
}
