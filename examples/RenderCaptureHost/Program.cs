using System;
using System.Windows;
using System.Windows.Controls;
using TelneBex;

namespace RenderCaptureHost
{
    // Does the launcher's part: one window with the render and capture panels, and a language handed to them
    // (the number of a Common.ELanguage, English when none is given).
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var application = new Application();
            int language = args.Length > 0 ? int.Parse(args[0]) : (int)Common.ELanguage.kLang_en;
            var render = new BriveriaUiRenderControl();
            var capture = new BriveriaUiCaptureControl();
            render.SetLanguage(language);
            capture.SetLanguage(language);
            var panels = new StackPanel();
            panels.Children.Add(render);
            panels.Children.Add(capture);
            application.Run(new Window { Title = "Sonic Studio", Content = panels, SizeToContent = SizeToContent.WidthAndHeight });
        }
    }
}
