using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Navigation;
using System.Windows.Documents;

using System.Diagnostics;
using System.Management;
using System.Security.Principal;


namespace PellaRen
{
	/// <summary>
	/// Logique d'interaction pour SonicMapperAboutWindow.xaml
	/// </summary>
	public partial class SonicMapperAboutWindow : Window
	{
		public SonicMapperAboutWindow()
		{
			this.InitializeComponent();
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			TextBlock textBlock = new TextBlock();
			// Thickness is a struct, so its copy is edited (10 left and right, 20 top, 30 bottom)
			// and then assigned back.
			Thickness margin = textBlock.Margin;
			margin.Left = 10;
			margin.Right = 10;
			margin.Bottom = 30;
			margin.Top = 20;
			textBlock.Margin = margin;
			Run run1 = new Run("(C) 2013, Example Corp.");
			Run run3 = new Run("radar.example");
			Run run4 = new Run("Sonic Radar v" + SR2Infos.SR2AssemblyInfos.g_sAssemblyVersion);
			Run run5 = new Run("DirectX 9, DirectX 10, DirectX 11");
			Run run6 = new Run("OpenGL");
			// RequestNavigate goes to RunWebSite, which opens the address with Process.Start and
			// shows any exception's message in a message box.
			Hyperlink hyperlink1 = new Hyperlink(run3);
			hyperlink1.RequestNavigate += new RequestNavigateEventHandler(RunWebSite);
			hyperlink1.NavigateUri = new Uri("http://radar.example");
			textBlock.Inlines.Add(run4);
			textBlock.Inlines.Add(System.Environment.NewLine);
			textBlock.Inlines.Add(run5);
			textBlock.Inlines.Add(System.Environment.NewLine);
			textBlock.Inlines.Add(run6);
			textBlock.Inlines.Add(System.Environment.NewLine);
			textBlock.Inlines.Add(run1);
			textBlock.Inlines.Add(System.Environment.NewLine);
			textBlock.Inlines.Add(hyperlink1);
			PanelAboutInfo.Children.Add(textBlock);
		}

		private void _minimize_Click(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
		}

		private void _close_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragMove();
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void RunWebSite(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				Process.Start("http://radar.example");
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error: " + ex.Message);
			}
		}
	}
}
