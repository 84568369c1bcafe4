/*
 * Shows a live preview from the native SonicMapperDisplay client and lets the user drag over it to
 * place the overlay. On Loaded, Initialize creates the client, points it at this control's window,
 * sends it a scaled background image and starts it. An 80 ms DispatcherTimer then copies each
 * native frame into a WriteableBitmap shown in FakeScreenImage. While the mouse button is held,
 * the pointer is turned into X/Y ratios between 0 and 1 and stored in
 * _appInfo.SonicMapperPosition. Unloaded or dispatcher shutdown stops the timer and releases the
 * client, and _isInitialized makes sure this happens once.
 */
using NahimicTools.Helpers;
using System;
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
		/// <summary>
		/// True from mouse down to mouse up on the image; mouse moves change the position only
		/// while it is set.
		/// </summary>
		private bool _isDragging;

		/// <summary>
		/// Handle returned by SonicMapperDisplay.Init; every later native call takes it, and
		/// Uninitialize releases it.
		/// </summary>
		private IntPtr _pPreviewGfxClient;

		/// <summary>
		/// Bgra32 target for the frames copied in each timer tick; it has the declared size of the
		/// image.
		/// </summary>
		private WriteableBitmap _smDisplayImage;

		/// <summary>
		/// Unloaded and ShutdownStarted can both call Uninitialize; this flag lets only the first
		/// one stop and release the client.
		/// </summary>
		private bool _isInitialized;

		private DispatcherTimer _updateSonicMapperDisplayTimer;

		/// <summary>
		/// Only XRatio and YRatio are changed by dragging, so any other members set through
		/// SetSMThumbPosition keep their values.
		/// </summary>
		private SMPosition _position;

        public DisplaySettingsControl()
        {
            InitializeComponent();
        }

		private void FakeScreenImage_MouseMove(object sender, MouseEventArgs e)
		{
			UpdateSonicMapperPosition();
		}

		/// <summary>
		/// The flag is set before the update so the click point is applied at once. Capturing the
		/// mouse keeps move and up events coming even after the pointer leaves the image.
		/// </summary>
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

		/// <summary>
		/// Clamps the pointer to the image bounds, then divides by the rendered size. For example,
		/// on a 400x225 image a pointer at (500, 90) clamps to (400, 90), which gives XRatio 1.0
		/// and YRatio 0.4.
		/// </summary>
		private void UpdateSonicMapperPosition()
		{
			if (_isDragging)
			{
				Point position = Mouse.GetPosition(FakeScreenImage);
				double x = Math.Min(position.X, FakeScreenImage.ActualWidth);
				x = Math.Max(x, 0.0);
				double y = Math.Min(position.Y, FakeScreenImage.ActualHeight);
				y = Math.Max(y, 0.0);
				_position.XRatio = (float)(x / FakeScreenImage.ActualWidth);
				_position.YRatio = (float)(y / FakeScreenImage.ActualHeight);
				_appInfo.SonicMapperPosition = _position;
			}
		}

		private void FakeScreenImage_MouseLeave(object sender, MouseEventArgs e)
		{
			// Null falls back to the inherited cursor when the pointer leaves the image.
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

		/// <summary>
		/// Only stores the value; the next drag changes its ratios and writes it to _appInfo.
		/// </summary>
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

		/// <summary>
		/// Uses the declared Width and Height rather than the actual ones, so the native target,
		/// the background buffer and the bitmap all share one fixed size.
		/// </summary>
		private void Initialize()
		{
			_pPreviewGfxClient = SonicMapperDisplay.Init(bFitToClient: false);
			int iHeight = (int)FakeScreenImage.Height;
			int iWidth = (int)FakeScreenImage.Width;
			// Four bytes per pixel, so a 400-wide image has a stride of 1600 and, at 225 high, a
			// 360000-byte buffer.
			int iStride = iWidth * 4;
			int iBufferSize = iHeight * iStride;
			// The native target is the window handle of the HwndSource that hosts the image, so
			// the control must already be in a shown window; that is why this runs on Loaded.
			HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(FakeScreenImage);
			SonicMapperDisplay.SetTarget(_pPreviewGfxClient, hwndSource.Handle, IntPtr.Zero, iWidth, iHeight);
			// Any failure while loading or sending the background is swallowed, so the preview
			// still starts without one.
			try
			{
				BitmapImage bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.UriSource = new Uri("pack://application:,,,/Resources/Images/game_preview.png");
				// Decoding at the target size keeps the copied pixels within iBufferSize at the
				// given stride.
				bitmapImage.DecodePixelWidth = iWidth;
				bitmapImage.DecodePixelHeight = iHeight;
				bitmapImage.EndInit();
				byte[] pixels = new byte[iBufferSize];
				// Native copy of the pixels for SetBackground, freed as soon as that call returns.
				IntPtr pImageData = Marshal.AllocHGlobal(iBufferSize);
				bitmapImage.CopyPixels(pixels, iStride, 0);
				Marshal.Copy(pixels, 0, pImageData, iBufferSize);
				SonicMapperDisplay.SetBackground(_pPreviewGfxClient, pImageData, iWidth, iHeight);
				Marshal.FreeHGlobal(pImageData);
			}
			catch (Exception)
			{
			}
			SonicMapperDisplay.Start(_pPreviewGfxClient);
			_smDisplayImage = new WriteableBitmap(iWidth, iHeight, 96.0, 96.0, PixelFormats.Bgra32, null);
			FakeScreenImage.Source = _smDisplayImage;
			FakeScreenImage.UpdateLayout();
			FakeScreenImage.InvalidateVisual();
			_updateSonicMapperDisplayTimer = new DispatcherTimer();
			_updateSonicMapperDisplayTimer.Tick += new EventHandler(updateSonicMapperDisplayTimer_Tick);
			// 80 ms between polls, or about 12.5 frames per second.
			_updateSonicMapperDisplayTimer.Interval = new TimeSpan(0, 0, 0, 0, 80);
			_updateSonicMapperDisplayTimer.Start();
			// Releases the native client if the application shuts down while this control is still
			// loaded.
			Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
			_isInitialized = true;
		}

		private void Uninitialize()
		{
			if (_isInitialized)
			{
				// The timer stops first so no tick can call into the client after Uninit.
				_updateSonicMapperDisplayTimer.Stop();
				SonicMapperDisplay.Stop(_pPreviewGfxClient);
				SonicMapperDisplay.Uninit(_pPreviewGfxClient);
				Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
				_isInitialized = false;
			}
		}

		private void updateSonicMapperDisplayTimer_Tick(object sender, EventArgs e)
		{
			int pImageBuffSize = 0;
			int pFrameWidth = 0;
			int pFrameHeight = 0;
			// The first call only asks for the frame size in bytes; zero or less means there is no
			// frame yet, and the tick does nothing.
			SonicMapperDisplay.GetCurrentImageBytes(_pPreviewGfxClient, ref pImageBuffSize);
			if (pImageBuffSize <= 0)
			{
				return;
			}
			IntPtr pImageData = Marshal.AllocHGlobal(pImageBuffSize);
			SonicMapperDisplay.GetCurrentImage(_pPreviewGfxClient, ref pFrameWidth, ref pFrameHeight, pImageData);
			// The frame is written at the top-left with the width and height reported by the
			// native call and rows of width times 4 bytes.
			_smDisplayImage.WritePixels(new Int32Rect(0, 0, pFrameWidth, pFrameHeight), pImageData, pImageBuffSize, pFrameWidth * 4, 0, 0);
			Marshal.FreeHGlobal(pImageData);
			FakeScreenImage.Source = _smDisplayImage;
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			// A newly built ApplicationInfo over NSControlStore._nsCtrl supplies the values. Only
			// the five display settings are copied onto _appInfo; the shortcut settings are left
			// unchanged.
			ApplicationInfo applicationInfo = new ApplicationInfo(NSControlStore._nsCtrl);
			_appInfo.SonicMapperTransparency = applicationInfo.SonicMapperTransparency;
			_appInfo.SonicMapperSignalSmoothness = applicationInfo.SonicMapperSignalSmoothness;
			_appInfo.SonicMapperSignalTransparency = applicationInfo.SonicMapperSignalTransparency;
			_appInfo.SonicMapperPosition = applicationInfo.SonicMapperPosition;
			_appInfo.SonicMapperSize = applicationInfo.SonicMapperSize;
		}
	}
}
