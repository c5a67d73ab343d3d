using Terminal.Gui;

namespace USDKDemo
{
    /// <summary>
    /// A screen that Main runs after the main window closes, when one was selected.
    /// </summary>
    public class Scenario
    {
        public Toplevel Top { get; set; }

        public virtual void Init(ColorScheme colorScheme)
        {
            Application.Init();
            Top = Application.Top;
            Top.ColorScheme = colorScheme;
        }

        public virtual void Setup()
        {
        }

        public virtual void Run()
        {
            Application.Run(Top);
        }

        public virtual void RequestStop()
        {
            Application.RequestStop();
        }
    }
}
