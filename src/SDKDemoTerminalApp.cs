/*
 * Runs a Terminal.Gui text interface for sending commands to devices reached through the device
 * SDK and showing their output. Main starts the UI loop, and the nested UICatalogTopLevel builds a
 * fixed layout: a device list, a command tree read from JSON files, a parameter pane, an
 * application log and one tab per device. SDK callbacks are posted onto the UI main loop and
 * handed to an SDKDemo instance, which calls back into this class to write results, logs and LCD
 * text into the matching device tab. Selecting a device rebuilds the command tree for its type,
 * and selecting a command rebuilds the parameter pane. The Execute button or an answered input
 * prompt hands the command back to SDKDemo.
 */
using System;
using Terminal.Gui;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Linq;
using IDTechSDK;
using IDTechSDK.Configs;
using System.Diagnostics;
using System.Text;
using System.Text.Json;
using System.Reflection;
using System.IO;
using Terminal.Gui.Trees;
using Newtonsoft.Json;

namespace USDKDemo
{
    internal class SDKDemoTerminalApp
    {
        /// <summary>
        /// Identifiers shown in the device list. The ListView is built on this same list instance,
        /// so when buildTreeView clears and refills it, the list shows the new contents.
        /// </summary>
        private static List<string> _devices;

        private static bool original = false;
        /// <summary>
        /// Identifier of the selected device, shared across the UI; an empty string means none is
        /// selected. The field is static, so a value set earlier survives into a newly created
        /// top-level, whose constructor then builds the command tree at once.
        /// </summary>
        public static string sel = "";

        private static int _cachedScenarioIndex = 0;
        private static int _cachedCategoryIndex = 0;
        private static int _nameColumnWidth;
        private static StringBuilder _aboutMessage;
        /// <summary>
        /// Scenario handed back to Main when the catalog top-level exits. LoadedHandler and the
        /// quit status item set it back to null.
        /// </summary>
        private static Scenario _selectedScenario = null;
        private static ConsoleDriver.DiagnosticFlags _diagnosticFlags;
        /// <summary>
        /// Color scheme the top-level adopts. LoadedHandler stores the base scheme here the first
        /// time it is still null.
        /// </summary>
        private static ColorScheme _colorScheme = null;
        /// <summary>
        /// Copied into Application.UseSystemConsole before each Application.Init, so it picks the
        /// console driver for that run.
        /// </summary>
        private static bool _useSystemConsole = false;
        /// <summary>
        /// Applied to Application.HeightAsBuffer when the top-level finishes loading.
        /// </summary>
        private static bool _heightAsBuffer = false;
        /// <summary>
        /// Cleared once a scenario has been handed back. While it is false, LoadedHandler moves
        /// focus to the parameter pane on load.
        /// </summary>
        private static bool _isFirstRunning = true;
        /// <summary>
        /// Sets the culture and the about text once. It then alternates between the catalog
        /// top-level and any scenario that top-level returns, shutting the application down after
        /// each, until the catalog returns null.
        /// </summary>
        private static void Main(string[] args)
        {
            // First try to set the Output encoding to UTF8. Iof this throws, nothing works right, so don't bother catching.
            Console.OutputEncoding = Encoding.Default;

            // Pins the UI culture to en-US only while a debugger is attached, so formatting under
            // the debugger does not depend on the machine locale.
            if (Debugger.IsAttached)
            {
                CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            }

            // Created empty here; buildTreeView fills it from the connected-device table.
            _devices = new List<string>();

            // Built once and shown by the Help > About menu item.
            _aboutMessage = new StringBuilder();
            _aboutMessage.AppendLine(@"A cross platform utility for Contoso Products");
            _aboutMessage.AppendLine(@"");
            _aboutMessage.AppendLine(@"      ______   ____    ______               __              ");
            _aboutMessage.AppendLine(@"     /\  __ \ /\  _`\ /\__  _\             /\ \             ");
            _aboutMessage.AppendLine(@"     \ \ \/\ \ \ \/\ \/_/\ \/    __    ___\ \ \___         ");
            _aboutMessage.AppendLine(@"      \ \ \ \ \ \ \ \ \ \ \ \  /'__`\ /'___\ \  _ `\       ");
            _aboutMessage.AppendLine(@"       \ \ \_\ \ \ \_\ \ \ \ \/\  __//\ \__/\ \ \ \ \      ");
            _aboutMessage.AppendLine(@"        \ \_____\ \____/  \ \_\ \____\ \____\ \_\ \_\     ");
            _aboutMessage.AppendLine(@"         \/_____/\/___/    \/_/\/____/\/____/\/_/\/_/     ");
            _aboutMessage.AppendLine(@"");

            _aboutMessage.AppendLine(@"https://support.example/knowledge-base");
            Scenario scenario;

            // RunUICatalogTopLevel blocks until the catalog top-level stops. A non-null result is
            // run as a scenario with the saved color scheme, in the order Init, Setup, Run.
            while ((scenario = RunUICatalogTopLevel()) != null)
            {
                VerifyObjectsWereDisposed();
                scenario.Init(_colorScheme);
                scenario.Setup();
                scenario.Run();

                // Each scenario gets its own Init/Shutdown pair, so the next catalog pass starts
                // from a fresh Application.Init.
                Application.Shutdown();

                VerifyObjectsWereDisposed();

            }
            VerifyObjectsWereDisposed();
        }


        /// <summary>
        /// Initialises the application, runs a new UICatalogTopLevel until it requests a stop,
        /// shuts down, and returns whatever scenario is stored at that point, or null.
        /// </summary>
        private static Scenario RunUICatalogTopLevel()
        {
            Application.UseSystemConsole = _useSystemConsole;
            Application.Init();

            // Run<T> creates the top-level instance, so all the constructor wiring below happens
            // inside this call.
            Application.Run<UICatalogTopLevel>();
            Application.Shutdown();

            return _selectedScenario;
        }

        static void VerifyObjectsWereDisposed()
        {
        }

        /// <summary>
        /// Opens a URL with the platform's default handler: shell execute on Windows, xdg-open on
        /// Linux and open on macOS. On any other platform nothing happens.
        /// </summary>
        private static void OpenUrl(string url)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // With UseShellExecute the operating system picks the handler for the URL instead
                // of treating it as a program path.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true, CreateNoWindow = true });
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                using (var process = new Process())
                {
                    // Output and error streams are redirected, so xdg-open does not write onto the
                    // terminal the UI is drawing on.
                    process.StartInfo = new ProcessStartInfo()
                    {
                        FileName = "xdg-open",
                        Arguments = url,
                        RedirectStandardError = true,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true,
                        UseShellExecute = false
                    };
                    // Disposing the Process object at the end of the using block releases only the
                    // handle; the launched xdg-open keeps running.
                    process.Start();
                }
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                // On macOS the open command gets the URL as its only argument.
                Process.Start("open", url);
            }
        }

        /// <summary>
        /// Main window. It lays out the device list, command tree, parameter pane, app log and
        /// device tabs, and it holds the output, tab and input methods that SDKDemo calls to report
        /// back.
        /// </summary>
        public class UICatalogTopLevel : Toplevel
        {
            public MenuItem miIsMouseDisabled;
            public MenuItem miHeightAsBuffer;

            /// <summary>
            /// Command executor. It receives this instance, so it can call the output, tab and
            /// input methods defined here.
            /// </summary>
            SDKDemo commands;
            /// <summary>
            /// Static tab view holding one DeviceTab per device identifier, or a single placeholder
            /// tab titled No Device.
            /// </summary>
            private static TabView tabView;
            /// <summary>
            /// Column widths in cells: 25 for the left panes, 32 for the parameter pane and 30 for
            /// the LCD box. InputBox wraps prompts to the parameter width minus 3.
            /// </summary>
            private int leftPnlWidth = 25;
            private int centerPnlWidth = 32;
            private int lcdPnlWidth = 30;
            private bool lastEncryptAES;
            private bool answer;
            public string dialogCommand;
            /// <summary>
            /// Selects which dialogResponse field the OK and Cancel buttons of InputBox write. It
            /// stays -1 until InputBox sets it, and any value outside 1 to 5 stores nothing.
            /// </summary>
            public int dialogNumber = -1;
            /// <summary>
            /// Answers collected by InputBox and left here for SDKDemo to read when the command is
            /// run again.
            /// </summary>
            public string dialogResponse1;
            public string dialogResponse2;
            public string dialogResponse3;
            public string dialogResponse4;
            public string dialogResponse5;
            /// <summary>
            /// Deadline for double-click detection in TreeListView_MouseClick. It starts at
            /// construction time, so the first click never counts as a double click.
            /// </summary>
            DateTime lastMouseClick = DateTime.Now;
            /// <summary>
            /// Static pane references that every new top-level instance overwrites.
            /// </summary>
            public static FrameView LeftTopPane;
            public static FrameView LeftPane;
            public static TreeView TreeListView;
            public static ListView CategoryListView;
            public static ListView DeviceListView;
            public static ScrollView RightPane;
            public static ListView ScenarioListView;
            public static FrameView appFrame;
            public static TextView appLog;
            /// <summary>
            /// Last progress percent shown by SetOutputTextLCDData. A single field is shared by all
            /// tabs, and it is reset to -1 when a progress label is cleared.
            /// </summary>
            private int lastPercent = -1;

            private int fileCounter;
            private string[] fileDownloads;

            private bool isSDCard;
            private string directory;

            /// <summary>
            /// True while buildTreeView runs. DeviceListView_SelectedChanged ignores events during
            /// that time, because the build itself moves the list selection.
            /// </summary>
            private bool inBuild;

            /// <summary>
            /// Entry box created by the latest InputBox call. It is static, so the button handlers
            /// read the newest one.
            /// </summary>
            public static TextView dialogText;

            public StatusItem Capslock;
            public StatusItem Numlock;
            public StatusItem Scrolllock;
            public StatusItem DriverName;

            /// <summary>
            /// Lock object that lets only one buildTreeView run at a time.
            /// </summary>
            object buildLock = new object();

            /// <summary>
            /// Text of the tree node selected last; ExecuteCommand acts on it.
            /// </summary>
            private string currentCommand = "";

            /// <summary>
            /// True only while the constructor runs, so list selection events raised as controls
            /// are built are ignored.
            /// </summary>
            private static bool isLoading = false;
            private static string _sLanguage = "en";
            private static Dictionary<string, int> fwLoopTotalCounter = new Dictionary<string, int>();
            private static Dictionary<string, int> fwLoopCurrentCounter = new Dictionary<string, int>();
            private static Dictionary<string, Dictionary<int, TimeSpan>> fwTiming = new Dictionary<string, Dictionary<int, TimeSpan>>();
            private static Dictionary<string, byte[]> fwFileDict = new Dictionary<string, byte[]>();
            private static Dictionary<string, DateTime> fwStartTime = new Dictionary<string, DateTime>();

            /// <summary>
            /// Copy of the connected-device table taken by the last buildTreeView.
            /// </summary>
            private Dictionary<string, IDT_Device.connectionInfo> listedDevices = new Dictionary<string, IDT_Device.connectionInfo>();
            /// <summary>
            /// Builds the layout from top to bottom and wires event handlers, then registers the
            /// SDK callback and starts USB monitoring. isLoading is set for the whole constructor
            /// so the device list handler stays idle.
            /// </summary>
            public UICatalogTopLevel()
            {
                // Created first, because the SDK callback registered at the end of the constructor
                // forwards to it.
                commands = new SDKDemo(this);
                isLoading = true;

                ColorScheme = _colorScheme;

                MenuBar = new MenuBar(new MenuBarItem[]
                {
                    new MenuBarItem ("_File", new MenuItem [] {
                        new MenuItem ("_Quit", "Quit uDemo", () => {
                            // Stops this top-level, which returns control to RunUICatalogTopLevel.
                            RequestStop();
                        },null,null,Key.Q | Key.CtrlMask)}),
                   new MenuBarItem ("_Help", new MenuItem [] {
                       new MenuItem ("_Knowledge Base","",()=>{
                           OpenUrl("https://support.example/knowledge-base");
                       }, null,null,Key.F1),
                       new MenuItem ("_About...", "About uDemo", () => {
                            Terminal.Gui.MessageBox.Query ("About uDemo", _aboutMessage.ToString (), "_Ok");
                        },null,null,Key.A | Key.CtrlMask),
                    })
                });

                // Lock-key indicators; KeyDownHandler rewrites their titles on every key press.
                Capslock = new StatusItem(Key.Unknown, "Caps", null);
                Numlock = new StatusItem(Key.Unknown, "Num", null);
                Scrolllock = new StatusItem(Key.Unknown, "Scroll", null);
                DriverName = new StatusItem(Key.Unknown, "Driver:", null);

                StatusBar = new StatusBar()
                {
                    Visible = true
                };


                // Status bar order: the three lock indicators, then quit, clear logs and save
                // logs, then the driver name that LoadedHandler fills in.
                StatusBar.Items = new StatusItem[] {
                    Capslock, Numlock, Scrolllock,
                    new StatusItem(Key.Q | Key.CtrlMask, "~CTRL-Q~ Quit", () => {
                        // With no scenario running, the quit key stops this top-level; otherwise
                        // it asks the running scenario to stop.
                        if (_selectedScenario == null) {
                            _selectedScenario = null;
                            RequestStop();
                        } else {
                            _selectedScenario.RequestStop();
                        }
                    }),
                    new StatusItem(Key.L | Key.CtrlMask, "~CTRL-L~ Clear Logs", () => {ClearLogs();}),
                    new StatusItem(Key.S | Key.CtrlMask | Key.ShiftMask, "~CTRL-SHIFT-S~ Save Logs", () => {SaveLogs();}),
                DriverName
            };

                // Device list frame. It takes rows 1 to 5 under the menu, and Ctrl+D focuses it.
                LeftTopPane = new FrameView("Devices")
                {
                    X = 0,
                    Y = 1, // for menu
                    Width = leftPnlWidth,
                    Height = 5,
                    CanFocus = true,
                    Shortcut = Key.CtrlMask | Key.D,
                };
                // Adds the shortcut tag to the frame title so the key is visible.
                LeftTopPane.Title = $"{LeftTopPane.Title} ({LeftTopPane.ShortcutTag})";
                LeftTopPane.ShortcutAction = () => LeftTopPane.SetFocus();


                // Bound to the shared _devices list; selecting an entry makes that device current.
                DeviceListView = new ListView (_devices)
                {
                    X = 0,
                    Y = 0,
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                    AllowsMarking = false,
                    CanFocus = true,
                };

                // Opening an entry moves focus to the parameter pane.
                DeviceListView.OpenSelectedItem += (a) => {
                    RightPane.SetFocus();
                };
                DeviceListView.SelectedItemChanged += DeviceListView_SelectedChanged;
                LeftTopPane.Add(DeviceListView);

                // Command tree frame. It starts at row 6 and stops 4 rows short of the bottom,
                // leaving 3 rows for the execute strip and 1 for the status bar.
                LeftPane = new FrameView("Commands")
                {
                    X = 0,
                    Y = 6,
                    Width = leftPnlWidth,
                    Height = Dim.Fill(4),
                    CanFocus = true,
                    Shortcut = Key.CtrlMask | Key.C,
                };

                LeftPane.Title = $"{LeftPane.Title} ({LeftPane.ShortcutTag})";
                LeftPane.ShortcutAction = () => LeftPane.SetFocus();

                // First tree control; clearTreeListView replaces it on every rebuild.
                TreeListView = new TreeView()
                {
                    X = 0,
                    Y = 0,
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(8),
                    CanFocus = true,
                };
                TreeListView.SelectionChanged += TreeView_SelectionChanged;
                TreeListView.KeyPress += TreeListView_KeyPress;
                TreeListView.HotKey = Key.Enter;

                LeftPane.ColorScheme = Colors.Menu;

                LeftPane.Add(TreeListView);

                // Borderless 3-row strip directly below the command frame that holds the Execute
                // button.
                var pnlExecute = new FrameView()
                {
                    X = 0,
                    Y = Pos.Bottom(LeftPane),
                    Width = leftPnlWidth,
                    Height = 3,
                };
                pnlExecute.Border.BorderStyle = BorderStyle.None;
                pnlExecute.ColorScheme = Colors.Error;

                var btnExecute = new Button("Execute Command", false)
                {
                    X = 0,
                    Y = 0,
                    Width = leftPnlWidth-2,
                    ColorScheme = Colors.Error,
                };
                // Does nothing unless a tree node is selected; ExecuteCommand then acts on
                // currentCommand.
                btnExecute.Clicked += () => {
                    if (TreeListView.SelectedObject != null)
                    {
                        ExecuteCommand();
                    }
                };
                pnlExecute.Add(btnExecute);

                // Parameter pane to the right of the left column. Its contents are replaced
                // whenever a command is picked or InputBox shows a prompt.
                RightPane = new ScrollView()
                {
                    X = leftPnlWidth,
                    Y = 1,
                    Width = centerPnlWidth,
                    Height = Dim.Fill(1),
                    ContentSize = new Size(centerPnlWidth - 2, 100), //need to set 100 - messy/don't know how to resize
                    ShowVerticalScrollIndicator = true,
                    ShowHorizontalScrollIndicator = false,
                };

                // Controls.initPanels runs here, before any handler that uses the Controls fields
                // can fire.
                Controls.initPanels();


                // Application-wide log, 6 rows high, to the right of the parameter pane.
                // SetOutputText writes here when the identifier is app.
                appFrame = new FrameView(title: $"App Messages")
                {
                    X = Pos.Right(RightPane),
                    Y = 1,
                    Width = Dim.Fill(0),
                    Height = 6,
                    ColorScheme = Colors.TopLevel,
                };


                appLog = new TextView()
                {
                    Text = "",
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                    CanFocus = true,
                };
                appFrame.Add(appLog);

                // Device tabs fill the space below the app log, down to the status bar.
                tabView = new TabView()
                {
                    X = Pos.Right(RightPane),
                    Y = Pos.Bottom(appFrame),
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(1),
                    ColorScheme = Colors.TopLevel,
                };
                // A tab change moves the device list selection to the device named on the tab.
                tabView.SelectedTabChanged += TabView_SelectedTabChanged;

                // Starts with the placeholder tab until a device tab is created.
                createTab("No Device");
                KeyDown += KeyDownHandler;

                Add(MenuBar);
                Add(LeftTopPane);
                Add(LeftPane);
                Add(pnlExecute);
                Add(RightPane);
                Add(appFrame);
                Add(tabView);
                Add(StatusBar);
                Loaded += LoadedHandler;

                // If a device was already selected before this top-level was created (the field is
                // static), its command tree is built at once.
                if (!string.IsNullOrEmpty(sel))
                {
                    buildTreeView(4);
                }
                // SDK callbacks are passed through Application.MainLoop.Invoke, so
                // SDKDemo.MessageCallBack runs on the UI loop where Terminal.Gui controls may be
                // changed. The callback is registered before USB monitoring starts, so device
                // events already have a handler.
                IDT_Device.setCallbackIP((type, state, data, cardData, emvCallback, rc, ident) => Application.MainLoop.Invoke(() => commands.MessageCallBack(type, state, data, cardData, emvCallback, rc, ident)), "");
                IDT_Device.startUSBMonitoring();
                // Construction is finished, and device list selections are acted on from now on.
                isLoading = false;
            }

            /// <summary>
            /// Sets the visibility and enabled state of the shared parameter controls for one
            /// command. It first hides every screen-layout field and shows the AID fields. It then
            /// applies device-specific and command-specific overrides in order, so a later branch
            /// wins over an earlier one.
            /// </summary>
            private void setVisible(string command)
            {
                // Screen-object fields are hidden on every call; only the layout commands below
                // show them again.
                Controls.labell.Visible = false;
                Controls.labelt.Visible = false;
                Controls.objectIDl.Visible = false;
                Controls.objectIDt.Visible = false;
                Controls.screenIDl.Visible = false;
                Controls.screenIDT.Visible = false;
                Controls.fontidl.Visible = false;
                Controls.fontidt.Visible = false;

                Controls.xl.Visible = false;
                Controls.xt.Visible = false;
                Controls.yl.Visible = false;
                Controls.yt.Visible = false;
                Controls.newxl.Visible = false;
                Controls.newxt.Visible = false;
                Controls.newyl.Visible = false;
                Controls.newyt.Visible = false;
                Controls.widthl.Visible = false;
                Controls.widtht.Visible = false;
                Controls.heightl.Visible = false;
                Controls.heightt.Visible = false;
                Controls.colorl.Visible = false;
                Controls.colort.Visible = false;
                Controls.ledt.Visible = false;
                Controls.ledl.Visible = false;
                Controls.alignmentL.Visible = false;
                Controls.alignmentT.Visible = false;
                Controls.buttonCB.Visible = false;

                // AID id and AID data are shown by default; Retrieve AID and Remove AID need only
                // the id.
                Controls.tbAid.Visible = true;
                Controls.aidLabel.Visible = true;
                Controls.tbAidData.Visible = true;
                Controls.aidDataLabel.Visible = true;

                if (command.StartsWith("Retrieve AID") || command.StartsWith("Remove AID"))
                {
                    Controls.tbAidData.Visible = false;
                    Controls.aidDataLabel.Visible = false;
                }


                // Set back to enabled on every call, because the overrides below only disable.
                Controls.tbAid.Enabled = true;
                Controls.comboBoxTermConfig.Enabled = true;
                // When the Kiosk III/IV entry is selected, the config combo box is disabled and
                // the AID box stays enabled.
                if (sel != null && sel.Equals("Kiosk III/IV"))
                {
                    Controls.tbAid.Enabled = true;
                    Controls.comboBoxTermConfig.Enabled = false;
                }
                // When PIP is selected, the config combo box is disabled, and Save AID also hides
                // the AID id.
                if (sel != null && sel.Equals("PIP"))
                {
                    if (command.StartsWith("Save AID"))
                    {
                        Controls.tbAid.Visible = false;
                        Controls.aidLabel.Visible = false;
                    }
                    Controls.comboBoxTermConfig.Enabled = false;
                }

                Controls.configlabel.Visible = true;
                Controls.comboBoxTermConfig.Visible = true;

                // Each layout command calls panelNeoLCD and then shows only the position, id,
                // label, size, font, color and alignment fields it takes.
                if (command.Equals("Add Button"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.xl.Visible = true;
                    Controls.xt.Visible = true;
                    Controls.yl.Visible = true;
                    Controls.yt.Visible = true;
                    Controls.labell.Visible = true;
                    Controls.labelt.Visible = true;
                    Controls.screenIDT.Visible = true;
                    Controls.screenIDl.Visible = true;
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.alignmentL.Visible = true;
                    Controls.alignmentT.Visible = true;
                    Controls.buttonCB.Visible = true;
                }
                if (command.Equals("Add Ethernet"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.xl.Visible = true;
                    Controls.xt.Visible = true;
                    Controls.yl.Visible = true;
                    Controls.yt.Visible = true;
                    Controls.screenIDT.Visible = true;
                    Controls.screenIDl.Visible = true;
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.alignmentL.Visible = true;
                    Controls.alignmentT.Visible = true;
                }
                if (command.Equals("Add LED"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.xl.Visible = true;
                    Controls.xt.Visible = true;
                    Controls.yl.Visible = true;
                    Controls.yt.Visible = true;
                    Controls.screenIDT.Visible = true;
                    Controls.screenIDl.Visible = true;
                    Controls.ledl.Visible = true;
                    Controls.ledt.Visible = true;
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.alignmentL.Visible = true;
                    Controls.alignmentT.Visible = true;
                }
                if (command.Equals("Add Text"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.xl.Visible = true;
                    Controls.xt.Visible = true;
                    Controls.yl.Visible = true;
                    Controls.yt.Visible = true;
                    Controls.labell.Visible = true;
                    Controls.labelt.Visible = true;
                    Controls.widthl.Visible = true;
                    Controls.widtht.Visible = true;
                    Controls.heightl.Visible = true;
                    Controls.heightt.Visible = true;
                    Controls.fontidl.Visible = true;
                    Controls.fontidt.Visible = true;
                    Controls.colorl.Visible = true;
                    Controls.colort.Visible = true;
                    Controls.screenIDT.Visible = true;
                    Controls.screenIDl.Visible = true;
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.alignmentL.Visible = true;
                    Controls.alignmentT.Visible = true;
                }
                if (command.Equals("Display Text"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.xl.Visible = true;
                    Controls.xt.Visible = true;
                    Controls.yl.Visible = true;
                    Controls.yt.Visible = true;
                    Controls.labell.Visible = true;
                    Controls.labelt.Visible = true;
                    Controls.fontidl.Visible = true;
                    Controls.fontidt.Visible = true;
                    Controls.alignmentL.Visible = true;
                    Controls.alignmentT.Visible = true;
                }
                if (command.Equals("Display Button"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.xl.Visible = true;
                    Controls.xt.Visible = true;
                    Controls.yl.Visible = true;
                    Controls.yt.Visible = true;
                    Controls.labell.Visible = true;
                    Controls.labelt.Visible = true;
                    Controls.widthl.Visible = true;
                    Controls.widtht.Visible = true;
                    Controls.heightl.Visible = true;
                    Controls.heightt.Visible = true;
                    Controls.fontidl.Visible = true;
                    Controls.fontidt.Visible = true;
                    Controls.alignmentL.Visible = true;
                    Controls.alignmentT.Visible = true;
                }
                if (command.Equals("Add Image"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.xl.Visible = true;
                    Controls.xt.Visible = true;
                    Controls.yl.Visible = true;
                    Controls.yt.Visible = true;
                    Controls.labell.Visible = true;
                    Controls.labelt.Visible = true;
                    Controls.screenIDT.Visible = true;
                    Controls.screenIDl.Visible = true;
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.alignmentL.Visible = true;
                    Controls.alignmentT.Visible = true;
                }
                // Update commands hide the alignment fields explicitly.
                if (command.Equals("Update Label"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.screenIDT.Visible = true;
                    Controls.screenIDl.Visible = true;
                    Controls.labell.Visible = true;
                    Controls.labelt.Visible = true;
                    Controls.alignmentL.Visible = false;
                    Controls.alignmentT.Visible = false;
                }
                if (command.Equals("Update Color"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.colorl.Visible = true;
                    Controls.colort.Visible = true;
                    Controls.screenIDT.Visible = true;
                    Controls.screenIDl.Visible = true;
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.alignmentL.Visible = false;
                    Controls.alignmentT.Visible = false;
                }
                if (command.Equals("Update Position"))
                {
                    Controls.panelNeoLCD(false);
                    Controls.objectIDl.Visible = true;
                    Controls.objectIDt.Visible = true;
                    Controls.newxl.Visible = true;
                    Controls.newxt.Visible = true;
                    Controls.newyl.Visible = true;
                    Controls.newyt.Visible = true;
                    Controls.screenIDT.Visible = true;
                    Controls.screenIDl.Visible = true;
                    Controls.alignmentL.Visible = true;
                    Controls.alignmentT.Visible = true;
                }
                // WiFi fields are not part of the reset at the top of the method. This branch
                // shows the full set, and the two SSL commands below hide everything except the
                // server and port.
                if (command.Equals("Set WiFi Configuration"))
                {
                    Controls.wWorkMode.Visible = true;
                    Controls.tWorkMode.Visible = true;
                    Controls.wSSID.Visible = true;
                    Controls.tSSID.Visible = true;
                    Controls.wPassword.Visible = true;
                    Controls.tPassword.Visible = true;
                    Controls.wIPAddress.Visible = true;
                    Controls.tIPAddress.Visible = true;
                    Controls.wSubnet.Visible = true;
                    Controls.tSubnet.Visible = true;
                    Controls.wGateway.Visible = true;
                    Controls.tGateway.Visible = true;
                    Controls.wSSLServer.Visible = true;
                    Controls.tSSLServer.Visible = true;
                    Controls.wSSLServerPort.Visible = true;
                    Controls.tSSLServerPort.Visible = true;
                    Controls.panelNetwork(false);
                }
                if (command.Equals("Set Wired SSL Server Address") || command.Equals("Send SSL Wifi Connect Request"))
                {
                    Controls.wWorkMode.Visible = false;
                    Controls.tWorkMode.Visible = false;
                    Controls.wSSID.Visible = false;
                    Controls.tSSID.Visible = false;
                    Controls.wPassword.Visible = false;
                    Controls.tPassword.Visible = false;
                    Controls.wIPAddress.Visible = false;
                    Controls.tIPAddress.Visible = false;
                    Controls.wSubnet.Visible = false;
                    Controls.tSubnet.Visible = false;
                    Controls.wGateway.Visible = false;
                    Controls.tGateway.Visible = false;
                    Controls.wSSLServer.Visible = true;
                    Controls.tSSLServer.Visible = true;
                    Controls.wSSLServerPort.Visible = true;
                    Controls.tSSLServerPort.Visible = true;
                    Controls.panelNetwork(false);
                }

                // All FeliCa inputs are hidden first, then each command shows its own. The text of
                // f_command_tb is set to the name of the expected value, such as Key or Service
                // Code.
                if (command.StartsWith("FeliCa "))
                {
                    Controls.f_numBlocks.Visible = false;
                    Controls.f_numBlocks_tb.Visible = false;
                    Controls.f_command.Visible = false;
                    Controls.f_command_tb.Visible = false;
                    Controls.f_block.Visible = false;
                    Controls.f_block_tb.Visible = false;
                    Controls.f_blockCount.Visible = false;
                    Controls.f_blockCount_tb.Visible = false;
                    Controls.f_blockList.Visible = false;
                    Controls.f_blockList_tb.Visible = false;
                    Controls.f_blockNumber.Visible = false;
                    Controls.f_blockNumber_tb.Visible = false;
                    Controls.f_command.Visible = false;
                    Controls.f_command_tb.Visible = false;

                    if (command.Equals("FeliCa Authentication"))
                    {
                        Controls.f_command_tb.Text = "Key";
                        Controls.f_command.Visible = true;
                        Controls.f_command_tb.Visible = true;
                    }
                    if (command.Equals("FeliCa Send Command"))
                    {
                        Controls.f_command_tb.Text = "Command";
                        Controls.f_command.Visible = true;
                        Controls.f_command_tb.Visible = true;
                    }
                    if (command.Equals("FeliCa Request Service"))
                    {
                        Controls.f_command_tb.Text = "Node Code";
                        Controls.f_command.Visible = true;
                        Controls.f_command_tb.Visible = true;
                    }
                    if (command.Equals("FeliCa Read"))
                    {
                        Controls.f_command_tb.Text = "Service Code";
                        Controls.f_command.Visible = true;
                        Controls.f_command_tb.Visible = true;
                        Controls.f_numBlocks.Visible = true;
                        Controls.f_numBlocks_tb.Visible = true;
                        Controls.f_blockList.Visible = true;
                        Controls.f_blockList_tb.Visible = true;
                    }
                    // Read w/Mac shows the block count and the block list but not the command
                    // field.
                    if (command.Equals("FeliCa Read w/Mac"))
                    {
                        Controls.f_numBlocks.Visible = true;
                        Controls.f_numBlocks_tb.Visible = true;
                        Controls.f_blockList.Visible = true;
                        Controls.f_blockList_tb.Visible = true;

                    }
                    if (command.Equals("FeliCa Write"))
                    {
                        Controls.f_command_tb.Text = "Service Code";
                        Controls.f_command.Visible = true;
                        Controls.f_command_tb.Visible = true;
                        Controls.f_blockList.Visible = true;
                        Controls.f_blockList_tb.Visible = true;
                        Controls.f_blockCount.Visible = true;
                        Controls.f_blockCount_tb.Visible = true;
                        Controls.f_block.Visible = true;
                        Controls.f_block_tb.Visible = true;
                    }
                    if (command.Equals("FeliCa Write w/Mac"))
                    {
                        Controls.f_blockNumber.Visible = true;
                        Controls.f_blockNumber_tb.Visible = true;
                        Controls.f_block.Visible = true;
                        Controls.f_block_tb.Visible = true;
                    }
                }
                if (command.Equals("Save Configuration Group"))
                {
                    Controls.tbAid.Visible = false;
                    Controls.aidLabel.Visible = false;
                }
                // Set commands show the value box and Get commands hide it.
                if (command.Equals("Set MSR Setting") || command.Equals("Set ICC Setting"))
                {
                    Controls.valLab.Visible = true;
                    Controls.textBoxMSRSetting.Visible = true;
                }
                if (command.Equals("Get MSR Setting") || command.Equals("Get ICC Setting"))
                {
                    Controls.valLab.Visible = false;
                    Controls.textBoxMSRSetting.Visible = false;
                }
                // These names end with a space, so they match only the tree entries spelled that
                // way; they hide the config selector.
                if (command.Equals("Save Terminal Data ") || command.Equals("Try Save Terminal Data "))
                {
                    Controls.configlabel.Visible = false;
                    Controls.comboBoxTermConfig.Visible = false;
                }
            }

            /// <summary>
            /// Clears the parameter pane and asks Controls to build the panel for the selected
            /// command, matching it by exact name, prefix or suffix. Several names that differ only
            /// by a trailing space map to the same panel. setVisible runs at the end, so its rules
            /// apply to the controls just built.
            /// </summary>
            private void tvCommands_AfterSelect(string command)
            {

                RightPane.RemoveAll();

                if (command.Equals("Set Config From File"))
                {
                    Controls.VivoConfigPanel(false);
                }
                if (command.Equals("Verify Device Config"))
                {
                    Controls.VivoConfigPanel(false);
                }
                if (command.Equals("Read Device Config"))
                {
                    Controls.panelVC(false);
                }
                if (command.Equals("Save Config From Memory"))
                {
                    Controls.VivoConfigPanel(false);
                }
                if (command.Equals("Set RKL Keys"))
                {
                    Controls.panelRKL(false);
                }
                if (command.Equals("Set White List"))
                {
                    Controls.panelWhiteList(false, "");
                }
                if (command.Equals("Set White List From BDK"))
                {
                    // Set White List From BDK passes a fixed default string to the panel instead
                    // of an empty one.
                    Controls.panelWhiteList(false, "0123456789abcdeffedcba9876543210");
                }
                if (command.Equals("Retrieve Tags"))
                {
                    Controls.panelRetrieveTags(false);
                }
                if (command.Equals("Send NEO Command"))
                {
                    Controls.neoPanel(false);
                }
                if (command.Equals("Send Data Command"))
                {
                    Controls.ngaPanel(false);
                }
                if (command.Equals("Interface Control"))
                {
                    Controls.panelInterfaceControl(false);
                }
                if (command.Equals("Set Configuration"))
                {
                    Controls.panelInterfaceControl(false);
                }
                if (command.Equals("Set Swipe Force Enc."))
                {
                    Controls.panelSwipeForce(false);
                }
                if (command.Equals("Set Swipe Mask"))
                {
                    Controls.panelSwipeMask(false);
                }
                if (command.Equals("Set MSR Setting") || command.Equals("Set ICC Setting"))
                {
                    Controls.panelMSRMulti(false);
                }
                if (command.Equals("Get MSR Setting") || command.Equals("Get ICC Setting"))
                {
                    Controls.panelMSRMulti(false);
                }
                if (command.Equals("Save Terminal Data ") || command.Equals("Try Save Terminal Data "))
                {
                    Controls.panelTerm(false);
                }
                if (command.Equals("Capture PIN Extended"))
                {
                    Controls.panelPin(false);
                }
                if (command.Equals("Set TransArmor Encryption"))
                {
                    Controls.panelTA(false);
                }
                if (command.Equals("Enter Buffer Mode"))
                {
                    Controls.panelEnterBufferMode(false);
                }
                if (command.Equals("Set Enc. Control"))
                {
                    Controls.panelEncControl(false);
                }
                if (command.Equals("Get Enc. Control"))
                {
                    Controls.panelEncControl(false);
                }
                if (command.Equals("Send APDU"))
                {
                    Controls.panelAPDU(false);
                }
                if (command.Equals("Send Encrypted APDU"))
                {
                    Controls.panelAPDU(false);
                }
                if (command.Equals("Enable ICC"))
                {
                    Controls.panelEnableICC(false);
                }
                if (command.Equals("Start EMV Trans"))
                {
                    Controls.panelTrans(false);
                }
                if (command.Equals("Start Trans"))
                {
                    Controls.panelTrans(false);
                }
                if (command.Equals("Authenticate EMV Trans"))
                {
                    Controls.panelTrans(false);
                }
                if (command.Equals("Complete EMV Trans"))
                {
                    Controls.panelTrans(false);
                }
                if (command.Equals("Cancel EMV Trans"))
                {
                    Controls.panelTrans(false);
                }
                if (command.Equals("Cancel Trans"))
                {
                    Controls.panelTrans(false);
                }
                if (command.Equals("Start CTLS Trans"))
                {
                    Controls.panelCTLS(false);
                }
                if (command.Equals("Cancel CTLS Trans"))
                {
                    Controls.panelCTLS(false);
                }
                // Prefix matches cover every variant of Retrieve AID, Remove AID and FeliCa.
                if (command.StartsWith("Retrieve AID"))
                {
                    Controls.panelAID(false);
                }
                if (command.StartsWith("FeliCa "))
                {
                    Controls.panelFelica(false);
                }
                if (command.StartsWith("Remove AID"))
                {
                    Controls.panelAID(false);
                }
                if (command.Equals("Save AID "))
                {
                    Controls.panelAID(false);
                }
                if (command.Equals("Save Configuration Group"))
                {
                    Controls.panelAID(false);
                }
                if (command.Equals("Save AID"))
                {
                    Controls.panelAID(false);
                }
                if (command.Equals("Activate Transaction"))
                {
                    Controls.panelActivate(false);
                }
                // Suffix matches catch any name ending in Save Terminal Data or Set Terminal Data.
                if (command.EndsWith("Save Terminal Data"))
                {
                    Controls.panelTerm(false);
                }
                if (command.EndsWith("Set Terminal Data"))
                {
                    Controls.panelTerm(false);
                }
                if (command.Equals("Add Terminal Data"))
                {
                    Controls.panelTerm(false);
                }
                if (command.Equals("Set Major Term Config"))
                {
                    Controls.panelTerm(false);
                }
                if (command.Equals("Save Terminal Data "))
                {
                    Controls.panelTerm(false);
                }
                if (command.Equals("Try Save Terminal Data "))
                {
                    Controls.panelTerm(false);
                }
                if (command.Equals("Save Terminal Data  "))
                {
                    Controls.panelTerm(false);
                }
                if (command.Equals("Retrieve CAPK"))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Retrieve CAPK "))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Remove CAPK"))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Remove CAPK "))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("List CAPK"))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("List CAPK "))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Save CAPK"))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Save CAPK "))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Remove All CAPK"))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Remove All CAPK "))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Load Default CAPK"))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Load Default CAPK "))
                {
                    Controls.panelCAPK(false);
                }
                if (command.Equals("Save CRL"))
                {
                    Controls.panelCRL(false);
                }
                if (command.Equals("Remove CRL"))
                {
                    Controls.panelCRL(false);
                }
                // Start Swipe Transaction, Set MSR Terminal Data and the exception commands reuse
                // the CRL panel.
                if (command.Equals("Start Swipe Transaction"))
                {
                    Controls.panelCRL(false);
                }
                if (command.Equals("Start Keyed Transaction"))
                {
                    Controls.panelKeyed(false);
                }
                if (command.Equals("Set MSR Terminal Data"))
                {
                    Controls.panelCRL(false);
                }
                if (command.Equals("Save Exception"))
                {
                    Controls.panelCRL(false);
                }
                if (command.Equals("Remove Exception"))
                {
                    Controls.panelCRL(false);
                }
                if (command.Equals("Send Command"))
                {
                    Controls.panelMacData(false);
                }
                if (command.Equals("Set Sleep Mode"))
                {
                    Controls.panelSleepMode(false);
                }
                if (command.Equals("Send Beep"))
                {
                    Controls.panelBeep(false);
                }
                if (command.Equals("Clear Line #"))
                {
                    Controls.panelLCD(false);
                }
                if (command.Equals("Save Prompt"))
                {
                    Controls.panelLCD(false);
                }
                if (command.Equals("Display Prompt"))
                {
                    Controls.panelLCD(false);
                }
                if (command.Equals("Display Message"))
                {
                    Controls.panelLCD(false);
                }
                if (command.Equals("Set Baud"))
                {
                    Controls.panelBaud(false);
                }
                if (command.Equals("Set Network Info"))
                {
                    Controls.panelEthernet(false);
                }
                if (command.Equals("Send PAE Command"))
                {
                    Controls.paePanel(false);
                }
                if (command.Equals("Download Utility"))
                {
                    Controls.paeCommandPanel(false);
                }
                // Runs after the panel builders so its visibility choices apply to the controls
                // they placed.
                setVisible(command);
            }

            /// <summary>
            /// Keeps the device list in step with the active tab. The tab title is the device
            /// identifier, and its index in _devices becomes the list selection. The placeholder
            /// tab, or a name not in the list, leaves the selection unchanged.
            /// </summary>
            private void TabView_SelectedTabChanged(object sender, TabView.TabChangedEventArgs e)
            {
                if (e == null || e.NewTab == null)
                {
                    return;
                }
                string ident = e.NewTab.Text.ToString();
                if (!string.IsNullOrEmpty(ident))
                {
                    if (DeviceListView != null)
                    {
                        if (SDKDemoTerminalApp._devices != null && SDKDemoTerminalApp._devices.Count > 0)
                        {
                            if (SDKDemoTerminalApp._devices.Contains(ident))
                            {
                                // Changing the list selection can raise
                                // DeviceListView_SelectedChanged, which then makes this device
                                // current and rebuilds its tree.
                                DeviceListView.SelectedItem = SDKDemoTerminalApp._devices.IndexOf(ident);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Runs the selected command when a click arrives before the deadline set by the
            /// previous click; every click moves the deadline to 100 ms after now. Example: clicks
            /// at t=0 and t=80 ms run the command, while clicks at t=0 and t=150 ms do not.
            /// </summary>
            private void TreeListView_MouseClick(MouseEventArgs e)
            {
                if (DateTime.Now < lastMouseClick)
                {
                    ExecuteCommand();
                }
                lastMouseClick = DateTime.Now.AddMilliseconds(100);
            }

            /// <summary>
            /// Runs once on first load. It applies the buffer mode, adopts the base color scheme
            /// when none is stored, shows the driver type and clears a returned scenario, then
            /// unsubscribes itself.
            /// </summary>
            private void LoadedHandler()
            {
                Application.HeightAsBuffer = _heightAsBuffer;
                if (_colorScheme == null)
                {
                    _colorScheme = this.ColorScheme = Colors.Base;
                }
                // Shows the runtime type name of the console driver in use.
                DriverName.Title = "Driver: " + Driver.GetType().Name;

                // Coming back from a scenario: clear it and mark the first run as over.
                if (_selectedScenario != null)
                {
                    _selectedScenario = null;
                    _isFirstRunning = false;
                }

                // After the first run, focus starts in the parameter pane.
                if (!_isFirstRunning)
                {
                    RightPane.SetFocus();
                }
                Loaded -= LoadedHandler;
            }

            /// <summary>
            /// On every key press, refreshes the three lock indicators from the flags carried by
            /// the key event and marks the status bar for redraw.
            /// </summary>
            private void KeyDownHandler(KeyEventEventArgs a)
            {
                if (a.KeyEvent.IsCapslock)
                {
                    Capslock.Title = "Caps: On";
                    StatusBar.SetNeedsDisplay();
                }
                else
                {
                    Capslock.Title = "Caps: Off";
                    StatusBar.SetNeedsDisplay();
                }
                if (a.KeyEvent.IsNumlock)
                {
                    Numlock.Title = "Num: On";
                    StatusBar.SetNeedsDisplay();
                }
                else
                {
                    Numlock.Title = "Num: Off";
                    StatusBar.SetNeedsDisplay();
                }
                if (a.KeyEvent.IsScrolllock)
                {
                    Scrolllock.Title = "Scroll: On";
                    StatusBar.SetNeedsDisplay();
                }
                else
                {
                    Scrolllock.Title = "Scroll: Off";
                    StatusBar.SetNeedsDisplay();
                }
            }

            /// <summary>
            /// Shows a modal save dialog and writes the bytes to the chosen path, replacing any
            /// existing file. Returns false on cancel or a blank path and true after writing; write
            /// errors are not caught here.
            /// </summary>
            public bool saveFile(byte[] file, string title="", string filename = "")
            {
                var save = new SaveDialog() { Title = title };

                // Application.Run blocks until the dialog closes.
                Application.Run(save);

                if (save.Canceled)
                {
                    return false;
                }
                else
                {
                    // A dialog closed without a usable path counts the same as a cancel.
                    if (string.IsNullOrWhiteSpace(save.FilePath?.ToString()))
                        return false;
                    else
                    {
                        File.WriteAllBytes(save.FilePath.ToString(), file);
                        return true;
                    }
                }
            }
            /// <summary>
            /// Shows a modal file-open dialog limited to the given types and returns the chosen
            /// paths that exist. Returns an empty list on cancel. The scan stops at the first empty
            /// or missing path and keeps the paths collected before it.
            /// </summary>
            public List<string> openFile(string title, string message, bool allowMultipleSelection, List<string> types)
            {
                List<string> paths = new List<string>();

                // Multiple selection is enabled only when the caller asks for it.
                var open = new OpenDialog(title, message, types, OpenDialog.OpenMode.File) { AllowsMultipleSelection = allowMultipleSelection };
                Application.Run(open);

                if (!open.Canceled)
                {
                    foreach (string path in open.FilePaths)
                    {
                        if (string.IsNullOrEmpty(path) || !File.Exists(path))
                            return paths;

                        paths.Add(path);
                    }
                }
                return paths;
            }

            /// <summary>
            /// Turns a message id and a two-letter language code into the two LCD lines joined by
            /// CRLF.
            /// </summary>
            public static string getLCDDisplayMessage(byte[] language, int id)
            {
                // Ids above 126 return an empty string without any lookup.
                if (id > 126)
                {
                    return "";
                }

                ASCIIEncoding enc = new ASCIIEncoding();
                string line1 = "";
                string line2 = "";
                // Reads the first two bytes as ASCII and uppercases them, so language must hold at
                // least two bytes. For example, the bytes for fr give FR and select French. Codes
                // other than FR, EF, ES, PT, ZH and JA fall back to English.
                string lang = enc.GetString(language, 0, 2).ToUpper();
                DisplayMessages.DISPLAY_MESSAGE_LANGUAGE payLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.DISPLAY_MESSAGE_ENGLISH;
                if (lang.Equals("FR"))
                {
                    payLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.DISPLAY_MESSAGE_FRENCH;
                }
                if (lang.Equals("EF"))
                {
                    payLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.DISPLAY_MESSAGE_EF;
                }
                if (lang.Equals("ES"))
                {
                    payLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.DISPLAY_MESSAGE_ES;
                }
                if (lang.Equals("PT"))
                {
                    payLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.DISPLAY_MESSAGE_PT;
                }
                if (lang.Equals("ZH"))
                {
                    payLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.DISPLAY_MESSAGE_ZH;
                }
                if (lang.Equals("JA"))
                {
                    payLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.DISPLAY_MESSAGE_JA;
                }
                // The id is cast directly to the message enum, and the lookup fills both lines by
                // reference.
                DisplayMessages.retrieveMessage(payLanguage, (DisplayMessages.DISPLAY_MESSAGE_IDENTIFIER)id, ref line1, ref line2);
                return line1 + "\r\n" + line2;
            }

            /// <summary>
            /// This method gets input from a dialog box
            /// </summary>
            /// <param name="command">Command string</param>
            /// <param name="dialogNum">Set this to 1 for dialogResponse1, 2 for dialogResponse2 and 3 for dialogResponse3</param>
            /// <param name="Prompt">The prompt to be displayed</param>
            /// <param name="Title">The Title of the dialog box</param>
            /// <param name="DefaultResponse">The default response</param>
            /// <returns>Executes the command and sets the reponse to the public string "dialogResponse" corresponding to the argument dialogNum</returns>
            public string InputBox(string command, int dialogNum, string Prompt, string Title = "", string DefaultResponse = "", int height = 1)
            {
                // Saved so the OK and Cancel handlers know which command to run again and which
                // answer field to fill. A later InputBox call overwrites both values.
                dialogCommand = command;
                dialogNumber = dialogNum;

                RightPane.RemoveAll();

                var labelT = new Label()
                {
                    X = 1,
                    Y = 0,
                    Width = Dim.Fill(0),
                    Text = Title,
                    TextAlignment = TextAlignment.Left,
                    ColorScheme = Colors.Dialog,
                };
                RightPane.Add(labelT);

                // Normalises line endings to LF: CR becomes LF, then one pass turns each double LF
                // into a single one, so CRLF ends up as one break. Leading and trailing whitespace
                // is trimmed before splitting.
                Prompt = Prompt.Replace("\r", "\n");
                Prompt = Prompt.Replace("\n\n", "\n");
                Prompt = Prompt.Trim();
                string[] lines = Prompt.Split('\n');
                List<string> FormattedLines = new List<string>();
                foreach (string str in lines)
                {
                    // Lines wider than the pane width minus 3 (29 cells at the default width of
                    // 32) are word-wrapped. A word moves to a new line when current length + 1 +
                    // word length exceeds 29; for example, a 20-character line plus a 9-character
                    // word gives 30. Words themselves are never split.
                    if (str.Length > centerPnlWidth - 3)
                    {
                        string[] words = str.Split(' ');
                        StringBuilder line = new StringBuilder();
                        bool firstword = true;
                        foreach (string word in words)
                        {
                            if (line.ToString().Length + 1 + word.Length > centerPnlWidth - 3)
                            {
                                FormattedLines.Add(line.ToString());
                                firstword = true;
                                line.Clear();
                            }
                            if (firstword) firstword = false; else line.Append(" ");

                            line.Append(word);
                        }
                        // The last partial line is kept if it is not empty.
                        if (line.ToString().Length > 0) FormattedLines.Add(line.ToString());
                    }
                    else FormattedLines.Add(str);
                }

                // Row layout: title at 0, prompt lines from 2, a blank row, the entry label, the
                // text box of the given height, a blank row, then the buttons. With two prompt
                // lines and height 1, the label sits at 5, the box at 6 and the buttons at 8.
                int y = 2;
                foreach(string line in FormattedLines)
                {
                    RightPane.Add(new Label()
                    {
                        X = 1,
                        Y = y++,
                        Text = line,
                        TextAlignment = TextAlignment.Left
                    });
                }
                // Leaves one blank row between the prompt and the entry label.
                y++;

                var label = new Label()
                {
                    X = 1,
                    Y = y++,
                    Width = Dim.Fill(0),
                    Text = "Please Enter Value Below:",
                    TextAlignment = TextAlignment.Left,
                    ColorScheme = Colors.Menu,
                };
                RightPane.Add(label);

                // Static, so the button handlers read the box created by the latest call.
                dialogText = new TextView()
                {
                    X = 1,
                    Y = y,
                    Width = Dim.Fill(0),
                    Height = height,
                    WordWrap = true,
                    Text = DefaultResponse,
                };
                y += height;
                RightPane.Add(dialogText);
                y++;

                // OK and Cancel are each 14 cells wide at the default pane width: (32-3)/2 and
                // (32-2)/2-1.
                var btnOk = new Button("OK", false)
                {
                    X = 1,
                    Y = y,
                    Width = (centerPnlWidth - 3) / 2,
                    ColorScheme = Colors.Error,
                };
                // OK stores the typed text in the field chosen by dialogNumber, clears the pane
                // and runs the saved command again with false, so SDKDemo continues with the
                // answer.
                btnOk.Clicked += () => {
                    if (dialogNumber == 1)
                    {
                        dialogResponse1 = dialogText.Text.ToString();
                    }
                    if (dialogNumber == 2)
                    {
                        dialogResponse2 = dialogText.Text.ToString();
                    }
                    if (dialogNumber == 3)
                    {
                        dialogResponse3 = dialogText.Text.ToString();
                    }
                    if (dialogNumber == 4)
                    {
                        dialogResponse4 = dialogText.Text.ToString();
                    }
                    if (dialogNumber == 5)
                    {
                        dialogResponse5 = dialogText.Text.ToString();
                    }

                    // The pane is cleared before the command runs again, so the command can place
                    // its own panel or a new prompt there.
                    RightPane.RemoveAll();
                    commands.executeCommand(dialogCommand, false);
                };
                RightPane.Add(btnOk);

                var btnCancel = new Button("CANCEL", false)
                {
                    X = Pos.Right(btnOk) + 1,
                    Y = y,
                    Width = (centerPnlWidth - 2) / 2 - 1,
                    ColorScheme = Colors.Error,
                };
                // Cancel stores an empty string in the chosen field and still runs the command
                // again, so the command sees an empty answer.
                btnCancel.Clicked += () => {
                    if (dialogNumber == 1)
                    {
                        dialogResponse1 = "";
                    }
                    if (dialogNumber == 2)
                    {
                        dialogResponse2 = "";
                    }
                    if (dialogNumber == 3)
                    {
                        dialogResponse3 = "";
                    }
                    if (dialogNumber == 4)
                    {
                        dialogResponse4 = "";
                    }
                    if (dialogNumber == 5)
                    {
                        dialogResponse5 = "";
                    }
                    RightPane.RemoveAll();
                    commands.executeCommand(dialogCommand, false);
                };
                RightPane.Add(btnCancel);

                // The prompt does not block: this returns at once, before any user input, so the
                // value returned is the default response. Real answers arrive through the button
                // handlers.
                return dialogText.Text.ToString();
            }

            /// <summary>
            /// Clears byte array or CardData structure
            /// </summary>
            /// <param name="data">byte array to be cleared</param>
            /// <param name="cardData">IDTTransactionData structure to be cleared</param>
            internal void clearCallbackData(ref byte[] data, ref IDTTransactionData cardData)
            {
                // The array is zeroed in place, so every holder of the same array sees zeros.
                if (data != null)
                {
                    Array.Clear(data, 0, data.Length);
                }
                // String fields are replaced with empty strings and byte-array fields are zeroed
                // in place; null fields stay null.
                if (cardData != null)
                {
                    if (cardData.msr_track1 != null)
                        cardData.msr_track1 = "";
                    if (cardData.msr_track2 != null)
                        cardData.msr_track2 = "";
                    if (cardData.msr_track3 != null)
                        cardData.msr_track3 = "";
                    if (cardData.device_RSN != null)
                        cardData.device_RSN = "";
                    if (cardData.pin_pinblock != null)
                        cardData.pin_pinblock = "";
                    if (cardData.pin_KSN != null)
                        cardData.pin_KSN = "";
                    if (cardData.pin_KeyEntry != null)
                        cardData.pin_KeyEntry = "";
                    if (cardData.captured_firstPANDigits != null)
                        cardData.captured_firstPANDigits = "";
                    if (cardData.captured_lastPANDigits != null)
                        cardData.captured_lastPANDigits = "";
                    if (cardData.captured_MACValue != null)
                        Array.Clear(cardData.captured_MACValue, 0, cardData.captured_MACValue.Length);
                    if (cardData.captured_MACKSN != null)
                        Array.Clear(cardData.captured_MACKSN, 0, cardData.captured_MACKSN.Length);
                    if (cardData.captured_InitialVector != null)
                        Array.Clear(cardData.captured_InitialVector, 0, cardData.captured_InitialVector.Length);
                    if (cardData.msr_rawData != null)
                        Array.Clear(cardData.msr_rawData, 0, cardData.msr_rawData.Length);
                    if (cardData.msr_encTrack1 != null)
                        Array.Clear(cardData.msr_encTrack1, 0, cardData.msr_encTrack1.Length);
                    if (cardData.msr_encTrack2 != null)
                        Array.Clear(cardData.msr_encTrack2, 0, cardData.msr_encTrack2.Length);
                    if (cardData.msr_encTrack3 != null)
                        Array.Clear(cardData.msr_encTrack3, 0, cardData.msr_encTrack3.Length);
                    if (cardData.msr_KSN != null)
                        Array.Clear(cardData.msr_KSN, 0, cardData.msr_KSN.Length);
                    if (cardData.msr_sessionID != null)
                        Array.Clear(cardData.msr_sessionID, 0, cardData.msr_sessionID.Length);
                    if (cardData.msr_hashTrack1 != null)
                        Array.Clear(cardData.msr_hashTrack1, 0, cardData.msr_hashTrack1.Length);
                    if (cardData.msr_hashTrack2 != null)
                        Array.Clear(cardData.msr_hashTrack2, 0, cardData.msr_hashTrack2.Length);
                    if (cardData.msr_hashTrack3 != null)
                        Array.Clear(cardData.msr_hashTrack3, 0, cardData.msr_hashTrack3.Length);
                    if (cardData.msr_extendedField != null)
                        Array.Clear(cardData.msr_extendedField, 0, cardData.msr_extendedField.Length);
                    if (cardData.emv_clearingRecord != null)
                        Array.Clear(cardData.emv_clearingRecord, 0, cardData.emv_clearingRecord.Length);
                    if (cardData.emv_encryptedTags != null)
                        Array.Clear(cardData.emv_encryptedTags, 0, cardData.emv_encryptedTags.Length);
                    if (cardData.emv_unencryptedTags != null)
                        Array.Clear(cardData.emv_unencryptedTags, 0, cardData.emv_unencryptedTags.Length);
                    if (cardData.emv_maskedTags != null)
                        Array.Clear(cardData.emv_maskedTags, 0, cardData.emv_maskedTags.Length);
                    if (cardData.emv_encipheredOnlinePIN != null)
                        Array.Clear(cardData.emv_encipheredOnlinePIN, 0, cardData.emv_encipheredOnlinePIN.Length);
                    if (cardData.mac != null)
                        Array.Clear(cardData.mac, 0, cardData.mac.Length);
                    if (cardData.macKSN != null)
                        Array.Clear(cardData.macKSN, 0, cardData.macKSN.Length);
                    if (cardData.captured_PAN != null)
                        Array.Clear(cardData.captured_PAN, 0, cardData.captured_PAN.Length);
                    if (cardData.captured_KSN != null)
                        Array.Clear(cardData.captured_KSN, 0, cardData.captured_KSN.Length);
                    if (cardData.captured_Expiry != null)
                        Array.Clear(cardData.captured_Expiry, 0, cardData.captured_Expiry.Length);
                    if (cardData.captured_CSC != null)
                        Array.Clear(cardData.captured_CSC, 0, cardData.captured_CSC.Length);
                }
            }

            /// <summary>
            /// Checks for extended error code
            /// </summary>
            public void checkLastExtendedErrorCode(string ident)
            {
                // A nonzero extended code is printed as 8 hex digits followed by its text; for
                // example, 255 is shown as 0x000000FF.
                int extError = IDT_Device.lastExtendedErrorCode();
                if (extError != 0x00000000)
                {
                    tbOutputAppendText("Extended Status Code: 0x" + String.Format("{0:X8}", extError) + ": " + errorCode.getExtendedStatusCode((EXTENDED_STATUS_CODES)extError) + "\r\n",ident);
                }
                // A non-empty extra error string from the SDK is printed on its own line in the
                // same tab.
                string lastError = IDT_Device.getlastErrorString("");
                if (lastError != null && lastError.Length > 0)
                {
                    tbOutputAppendText("Additional Logging Code: " + lastError + "\r\n",ident);
                }
            }

            /// <summary>
            /// Gets the identifier of the currently selected device.
            /// </summary>
            /// <returns>The selected device identifier.</returns>
            public string getIdentValue()
            {
                return sel;
            }

            /// <summary>
            /// Fetches the device configuration from memory, using the selected device when no
            /// identifier is given. If nothing comes back, it reports that in the device's tab.
            /// </summary>
            private void saveConfigurationFile(string ident=null)
            {
                if (ident == null)
                {
                    ident = getIdentValue();
                }
                string settings = null;
                // settings starts as null and is filled by reference.
                IDT_Device.SharedController.device_getConfigurationFromMemory(ref settings, ident);

                if (settings == null || settings.Length == 0)
                {
                    SetOutputText("No valid configuration file found for this device.",ident);
                    return;
                }
            }

            /// <summary>
            /// Linear search of the tabs by device name; returns null when no tab matches. Every
            /// tab is cast to DeviceTab, which holds because createTab adds only DeviceTab
            /// instances.
            /// </summary>
            private DeviceTab getTab(string ident)
            {
                foreach(var item in tabView.Tabs)
                {
                    if (((DeviceTab)item)._name.Equals(ident))
                    {
                        return ((DeviceTab)item);
                    }
                }
                return null;
            }

            /// <summary>
            /// Shows progress as the label, a colon and N% in the device's LCD box. An empty label
            /// clears the box and resets the shared lastPercent to -1, so the next run starts again
            /// from 0%.
            /// </summary>
            public void SetOutputTextLCDData(string label, int start, int end, string ident)
            {
                var tab = getTab(ident);
                if (tab == null)
                {
                    return;
                }
                if (label.Length == 0)
                {
                    tab._message.Text = "";
                    lastPercent = -1;
                    return;
                }


                // Integer percent from start/end, truncated: start 37 and end 200 give 18.5, shown
                // as 18. The text changes only when the percent rises, which skips repeats and
                // limits redraws.
                int percent = (int)(((float)start / end) * 100);
                if (percent > lastPercent)
                {
                    tab._message.Text = label + ": " + percent.ToString() + "%";
                    lastPercent = percent;
                    // Focus moves to the LCD box on each shown update.
                    tab._message.SetFocus();
                }
            }

            /// <summary>
            /// Sets text of LCD TextView and scrolls to end.
            /// </summary>
            /// <param name="text">String to display</param>
            public void SetOutputTextLCD(string text, string ident, bool alignText = false)
            {
                // Replaces, rather than appends, the LCD text of the device's tab; null or empty
                // text clears it. Unknown identifiers are ignored.
                var tab = getTab(ident);
                if (tab == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(text))
                {
                    tab._message.Text = "";
                    return;
                }
                tab._message.Text = text;
            }

            /// <summary>
            /// Sets text of Log TextView and scrolls to end.
            /// </summary>
            /// <param name="text">String to display</param>
            public void SetOutputTextLog(string text, string ident)
            {
                // Device log output is dropped while that device is in a firmware update.
                if (Profile.getComm(ident) != null && Profile.getComm(ident).infirmwareUpdate)
                {
                    return;
                }

                if (text == null)
                {
                    text = "";
                }
                // Trailing CR and LF are trimmed and one CRLF is added, so each call adds exactly
                // one line. For example, OK followed by two LFs becomes OK plus CRLF.
                if (text.Length > 0)
                {
                    text = text.TrimEnd('\r', '\n');
                    text += "\r\n";
                }

                // The tab is looked up after normalising, so text for an unknown device is
                // dropped.
                var tab = getTab(ident);
                if (tab == null)
                {
                    return;
                }

                // Null or empty text clears the device log instead of appending nothing.
                if (text.Length == 0)
                {
                    tab._log.Text = "";
                    return;
                }

                tab._log.Text += text;
            }

            /// <summary>
            /// Sets text of Result TextView and scrolls to end.
            /// </summary>
            /// <param name="text">String to display</param>
            public void SetOutputText(string text, string ident = "app")
            {
                // Applies the same normalisation as SetOutputTextLog. The identifier app, the
                // default, appends to the application log, where empty text adds nothing. A device
                // identifier appends to that device's result view, where empty text clears it.
                // Unknown identifiers are ignored.
                if (text == null)
                {
                    text = "";
                }
                if (text.Length > 0)
                {
                    text = text.TrimEnd('\r', '\n');
                    text += "\r\n";
                }
                if (ident.Equals("app"))
                {
                    appLog.Text += text;
                    return;
                }
                var tab = getTab(ident);
                if (tab == null)
                {
                    return;
                }

                if (text.Length == 0)
                {
                    tab._result.Text = "";
                    return;
                }

                tab._result.Text += text;
            }

            /// <summary>
            /// Naming inconsistency convenience method that calls SetOutputText.
            /// Appends text to the result text window and scrolls to end.
            /// </summary>
            /// <param name="text">String to be appended</param>
            public void tbOutputAppendText(string text, string ident)
            {
                SetOutputText(text, ident);
            }

            /// <summary>
            /// Local time as HH:mm:ss.fff followed by two spaces, for example 14:03:09.120 and then
            /// the separator.
            /// </summary>
            public static string GetTimestamp()
            {
                return DateTime.Now.ToString("HH:mm:ss.fff") + "  ";
            }

            /// <summary>
            /// Builds the device tree based on the SDK's last determination of device connected (NOT the attached device type).
            /// </summary>
            public void buildTreeView(int source = 0)
            {
                // Only one rebuild runs at a time. The device list is refilled in the dictionary's
                // order. If the current selection is gone, the first device becomes current and
                // its tab is opened. The command tree file is then chosen by the device type. With
                // no devices, sel is emptied and the tree stays blank.
                lock (buildLock)
                {
                    // Set first, so selection events raised while the list is refilled are
                    // ignored; each exit path below clears it again.
                    inBuild = true;
                    // The old tree is replaced before any early return, so an empty list or an
                    // unknown device leaves an empty tree.
                    clearTreeListView();

                    string current = sel;
                    if (current == null)
                    {
                        current = "";
                    }

                    string firstDevice = "";
                    bool selectionInList = false;

                    // Both passes hold the connected-device lock, so the first key, the membership
                    // check and the copy all see the same contents.
                    lock (SDKDemo.connectedDevices)
                    {
                        foreach (KeyValuePair<string, IDT_Device.connectionInfo> entry in SDKDemo.connectedDevices)
                        {
                            // The first pass only records the first key and whether the current
                            // selection is still connected.
                            if (firstDevice.Length == 0)
                            {
                                firstDevice = entry.Key;
                            }
                            if (current.Equals(entry.Key))
                            {
                                selectionInList = true;
                            }
                        }

                        // The second pass copies the table into listedDevices and _devices in the
                        // same order.
                        listedDevices.Clear();
                        SDKDemoTerminalApp._devices.Clear();

                        foreach (KeyValuePair<string, IDT_Device.connectionInfo> entry in SDKDemo.connectedDevices)
                        {
                            listedDevices.Add(entry.Key, entry.Value);
                            SDKDemoTerminalApp._devices.Add(entry.Key);
                        }
                    }


                    if (SDKDemoTerminalApp._devices.Count == 0)
                    {
                        sel = "";
                        inBuild = false;
                        return;
                    }

                    // The selected device is no longer connected, so the first connected device
                    // takes over and its tab is opened or created.
                    if (!selectionInList)
                    {
                        sel = firstDevice;
                        activateTab(firstDevice);
                        current = firstDevice;
                    }
                    // Selects the current device again in the refilled list; inBuild stops the
                    // resulting event from starting another rebuild.
                    DeviceListView.SelectedItem = SDKDemoTerminalApp._devices.IndexOf(current);

                    // A device with no flags entry, or with the unknown type, leaves the tree
                    // empty.
                    IDT_Device.connectionInfo currentFlags = null;
                    if (SDKDemo.connectedDevices.ContainsKey(sel))
                        currentFlags = SDKDemo.connectedDevices[sel];

                    if (currentFlags == null){
                        inBuild = false;
                        return;
                    }

                    IDT_DEVICE_Types dType = currentFlags.type;

                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_UNKNOWN)
                    {
                        inBuild = false;
                        return;
                    }
                    // The device type picks the builder. Augusta KB goes to the Augusta tree when
                    // isQCKB is set and to the Augusta KB tree otherwise.
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_UNIPAY)
                    {
                        buildUniPayTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_VP8800)
                    {
                        buildVP8800Tree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_VP3300)
                    {
                        buildVP3300Tree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_UNIPAYIII)
                    {
                        buildUniPayI_VTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_VENDI)
                    {
                        buildVendiTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_NEO)
                    {
                        buildNEOTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_VENDIII)
                    {
                        buildVendIIITree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_KIOSKIII)
                    {
                        buildKioskIIITree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_MINISMARTII)
                    {
                        buildMiniSmartIITree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_SPECTRUMPRO)
                    {
                        buildSpectrumProTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA || (dType == IDT_DEVICE_Types.IDT_DEVICE_AUGUSTAKB && currentFlags.isQCKB))
                    {
                        buildAugustaTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_TMS)
                    {
                        buildTMSTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_AUGUSTAKB && !currentFlags.isQCKB)
                    {
                        buildAugustaKBTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_SECUREMAG)
                    {
                        buildSecureMagTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_SECUREKEY)
                    {
                        buildSecureKeyTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_SREDKEY2)
                    {
                        buildSREDKey2Tree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_CM1000)
                    {
                        buildCM1000Tree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_L100)
                    {
                        buildL100Tree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_L80)
                    {
                        buildL80Tree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_K100)
                    {
                        buildK100Tree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_BTMAG)
                    {
                        buildBTMagTree(currentFlags);
                    }
                    if (dType == IDT_DEVICE_Types.IDT_DEVICE_PIP)
                    {
                        buildPIPTree(currentFlags);
                    }
                    inBuild = false;
                }
            }

            /// <summary>
            /// TMS devices use the NEO type with variant 3, which loadCommandTree maps to the TMS
            /// file.
            /// </summary>
            private void buildTMSTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_NEO, 3);
            }

            private void buildBTMagTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_BTMAG);
            }

            private void buildSecureKeyTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_SECUREKEY);
            }

            private void buildSREDKey2Tree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_SREDKEY2);
            }

            private void buildSecureMagTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_SECUREMAG);
            }

            /// <summary>
            /// Variant 1 of the SecureMag tree.
            /// </summary>
            private void buildSecureMagTree2()
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_SECUREMAG, 1);
            }

            private void buildAugustaKBTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_AUGUSTAKB);
            }

            private void buildCM1000Tree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_CM1000);
            }

            /// <summary>
            /// A device reported as NEO loads the L80 tree only in passthrough mode, using variant
            /// 1; a NEO without passthrough gets no tree. Any other type loads the plain L80 file.
            /// </summary>
            private void buildL80Tree(IDT_Device.connectionInfo flags)
            {
                if (flags.type == IDT_DEVICE_Types.IDT_DEVICE_NEO)
                {
                    if (!flags.isL80Passthrough)
                    {
                        return;
                    }
                    loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_L80, 1);
                }
                else
                {
                    loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_L80);
                }
            }

            /// <summary>
            /// Follows the same rule as buildL80Tree, using the L100 passthrough flag and the L100
            /// files.
            /// </summary>
            private void buildL100Tree(IDT_Device.connectionInfo flags)
            {
                if (flags.type == IDT_DEVICE_Types.IDT_DEVICE_NEO)
                {
                    if (!flags.isL100Passthrough)
                    {
                        return;
                    }
                    loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_L100, 1);
                }
                else
                {
                    loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_L100);
                }
            }

            private void buildK100Tree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_K100);
            }

            private void buildSpectrumProTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_SPECTRUMPRO);
            }

            private void buildUniPayTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_UNIPAY);
            }

            private void buildVP3300Tree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VP3300);
            }
            private void buildNEOFWTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_NEO, 2);
            }

            /// <summary>
            /// NEO routing in order: generation 3 goes to buildNEO3Tree, and a selection containing
            /// FW_UPDATE gets the firmware-update tree. L100 and L80 passthrough come next, and any
            /// other case loads the NEO2 file.
            /// </summary>
            private void buildNEOTree(IDT_Device.connectionInfo flags)
            {

                if (flags.Gen == 3)
                {
                    buildNEO3Tree(flags);
                    return;
                }

                if (sel != null && sel.Contains("FW_UPDATE"))
                {
                    buildNEOFWTree(flags);
                    return;
                }
                if (flags.isL100Passthrough)
                {
                    buildL100Tree(flags);
                    return;
                }
                if (flags.isL80Passthrough)
                {
                    buildL80Tree(flags);
                    return;
                }


                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_NEO);
            }

            /// <summary>
            /// Generation 3 routing: product ids 0x4690 and 0x4691 use the Kiosk III tree. The
            /// remaining checks match buildNEOTree and end on variant 1, the NEO3 file.
            /// </summary>
            private void buildNEO3Tree(IDT_Device.connectionInfo flags)
            {
                if (flags.pid == 0x4690 || flags.pid == 0x4691)
                {
                    buildKioskIIITree(flags);
                    return;
                }
                if (sel != null && sel.Contains("FW_UPDATE"))
                {
                    buildNEOFWTree(flags);
                    return;
                }
                if (flags.isL100Passthrough)
                {
                    buildL100Tree(flags);
                    return;
                }
                if (flags.isL80Passthrough)
                {
                    buildL80Tree(flags);
                    return;
                }

                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_NEO, 1);
            }

            /// <summary>
            /// The connection's isAlternate value is passed on as the file variant.
            /// </summary>
            private void buildVP8800Tree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VP8800, flags.isAlternate);
            }

            private void buildUniPayI_VTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_UNIPAYIII, flags.isAlternate);
            }

            private void buildVendiTree(IDT_Device.connectionInfo flags)
            {

                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VENDI);
            }

            private void buildVendIIITree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VENDIII);
            }

            private void buildKioskIIITree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_KIOSKIII);
            }

            private void buildPIPTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_PIP);
            }

            private void buildMiniSmartIITree(IDT_Device.connectionInfo flags)
            {

                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_MINISMARTII);
            }

            private void buildAugustaTree(IDT_Device.connectionInfo flags)
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA, flags.isAlternate);
            }

            /// <summary>
            /// Replaces the tree control with a new one that fills the pane. The selection handler
            /// is detached from the old tree first and attached to the new one; the replacement
            /// gets only that subscription.
            /// </summary>
            private void clearTreeListView()
            {
                if (TreeListView != null)
                    TreeListView.SelectionChanged -= TreeView_SelectionChanged;
                LeftPane.Remove(TreeListView);
                TreeListView = new TreeView()
                {
                    X = 0,
                    Y = 0,
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                    CanFocus = true,
                };
                TreeListView.SelectionChanged += TreeView_SelectionChanged;
                LeftPane.Add(TreeListView);
            }
            #region LoadConfigFile
            /// <summary>
            /// Loads the command tree with the appropriate files
            /// </summary>
            /// <param name="type">IDT_DEVICE_Types</param>
            public void loadCommandTree(IDT_DEVICE_Types type, int isAlt=0)
            {
                // Picks the command-tree JSON file for the device and fills TreeListView from it.
                // A file named after the identifier prefix takes priority over the type's default
                // file. A missing or unparsable file leaves the tree empty.
                string identTree = "";
                string defaultTree = "";
                string contents = "";
                // The prefix is the part of sel before the first colon; for example, ABC:123 gives
                // ABC. Without a colon, only the default file is tried.
                if (sel != null && sel.Contains(":"))
                {
                    identTree = sel.Split(':')[0];
                }
                // Maps the type and variant to a default file stem. An unknown type leaves the
                // stem empty, so only the identifier file can load. SecureKey shares the SecureMag
                // file.
                switch (type)
                {
                    case IDT_DEVICE_Types.IDT_DEVICE_BTMAG:
                        defaultTree = "BTMAG_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_UNIPAY:
                        defaultTree = "UNIPAY_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_UNIPAYIII:
                        defaultTree = "UNIPAYV_DEFAULT";
                        if (isAlt == 1)
                        {
                            defaultTree = "UNIPAYV1_DEFAULT";
                        }
                        if (isAlt == 2)
                        {
                            defaultTree = "UNIPAYV2_DEFAULT";
                        }

                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_SPECTRUMPRO:
                        defaultTree = "SPECTRUMPRO_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_MINISMARTII:
                        defaultTree = "MINISMARTII_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA:
                        defaultTree = "AUGUSTA_DEFAULT";
                        if (isAlt == 1)
                        {
                            defaultTree = "AUGUSTA1_DEFAULT";
                        }
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_AUGUSTAKB:
                        defaultTree = "AUGUSTAKB_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_KIOSKIII:
                        defaultTree = "KIOSKIII_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_CM1000:
                        defaultTree = "CM100_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_VENDI:
                        defaultTree = "VENDI_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_L100:
                        defaultTree = "L100_DEFAULT";
                        if (isAlt == 1)
                        {
                            defaultTree = "L100-1_DEFAULT";
                        }
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_VENDIII:
                        defaultTree = "VENDIII_DEFAULT";
                        break;

                    case IDT_DEVICE_Types.IDT_DEVICE_VP3300:
                        defaultTree = "VP3300_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_VP8800:
                        defaultTree = "VP8800_DEFAULT";
                        if (isAlt == 1)
                        {
                            defaultTree = "VP8800-1_DEFAULT";
                        }
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_SECUREMAG:
                        defaultTree = "SECUREMAG_DEFAULT";
                        if (isAlt == 1)
                        {
                            defaultTree = "SECUREMAG1_DEFAULT";
                        }
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_K100:
                        defaultTree = "K100_DEFAULT";
                        break;
                    // NEO variants: 0 is NEO2, 1 is NEO3, 2 is firmware update and 3 is TMS; any
                    // other value keeps NEO2.
                    case IDT_DEVICE_Types.IDT_DEVICE_NEO:
                        defaultTree = "NEO2_DEFAULT";
                        if (isAlt == 1)
                        {
                            defaultTree = "NEO3_DEFAULT";
                        }
                        if (isAlt == 2)
                        {
                            defaultTree = "FWUPDATE_DEFAULT";
                        }
                        if (isAlt == 3)
                        {
                            defaultTree = "TMS_DEFAULT";
                        }
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_SECUREKEY:
                        defaultTree = "SECUREMAG_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_SREDKEY2:
                        defaultTree = "SREDKey2_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_PIP:
                        defaultTree = "PIP_DEFAULT";
                        break;
                    case IDT_DEVICE_Types.IDT_DEVICE_L80:
                        defaultTree = "L80_DEFAULT";
                        if (isAlt == 1)
                        {
                            defaultTree = "L80-1_DEFAULT";
                        }
                        break;
                    default:
                        break;
                }
                // Files are read from the CommandTree folder next to the executing assembly.
                string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // Four attempts in order: the identifier file and then the default file with
                // backslash separators, then both with forward slashes. The backslash form
                // resolves on Windows; elsewhere a backslash is not a separator, so the
                // forward-slash pair finds the file.
                if (identTree.Length > 0 && File.Exists(folder + "\\CommandTree\\" + identTree + ".json"))
                {
                    contents = File.ReadAllText(folder + "\\CommandTree\\" + identTree + ".json");
                }
                else if (defaultTree.Length > 0 && File.Exists(folder + "\\CommandTree\\" + defaultTree + ".json"))
                {
                    contents = File.ReadAllText(folder + "\\CommandTree\\" + defaultTree + ".json");
                }
                else if (identTree.Length > 0 && File.Exists(folder + "/CommandTree/" + identTree + ".json"))
                {
                    contents = File.ReadAllText(folder + "/CommandTree/" + identTree + ".json");
                }
                else if (defaultTree.Length > 0 && File.Exists(folder + "/CommandTree/" + defaultTree + ".json"))
                {
                    contents = File.ReadAllText(folder + "/CommandTree/" + defaultTree + ".json");
                }

                if (string.IsNullOrEmpty(contents))
                {
                    return;
                }

                List<Dictionary<string, Dictionary<string, List<string>>>> parent = null;
                try
                {
                    // Expected shape is a list of objects that map category names to objects
                    // mapping group names to command lists. For example, [{"A":{"B":["C","D"]}}]
                    // gives A > B > C and D. Parse errors are swallowed and produce an empty tree.
                    parent = JsonConvert.DeserializeObject<List<Dictionary<string, Dictionary<string, List<string>>>>>(contents);
                }
                catch { }

                if (parent != null && parent.Count > 0)
                {
                    foreach (Dictionary<string, Dictionary<string, List<string>>> entry in parent)
                    {
                        foreach (KeyValuePair<string, Dictionary<string, List<string>>> kvp in entry)
                        {
                            TreeNode n1 = new TreeNode(kvp.Key);
                            if (kvp.Value != null && kvp.Value.Count > 0)
                            {
                                foreach(var kvp2 in kvp.Value)
                                {
                                    TreeNode n2 = new TreeNode(kvp2.Key);
                                    foreach (var str in kvp2.Value)
                                    {
                                        TreeNode n3 = new TreeNode(str);
                                        n2.Children.Add(n3);
                                    }
                                    n1.Children.Add(n2);
                                }
                            }
                            // Each category becomes a root node with group and command nodes as
                            // children. The commands are the leaves whose text becomes
                            // currentCommand when selected.
                            TreeListView.AddObject(n1);
                        }
                    }
                }
            }

            #endregion LoadConfigFile

            /// <summary>
            /// Removes the tab whose title matches, taking the last match if there are several. If
            /// that empties the view, the No Device placeholder is re-created. The name check stops
            /// the placeholder from being re-created when createTab itself removes it.
            /// </summary>
            public void RemoveTab(string tabName)
            {
                TabView.Tab remove = null;
                if (tabView.Tabs.Count > 0)
                {
                    foreach (var item in tabView.Tabs)
                    {
                        if (item.Text.ToString().Equals(tabName))
                        {
                            remove = item;
                        }
                    }
                }

                if (remove != null)
                {
                    tabView.RemoveTab(remove);
                }
                if (!tabName.Equals("No Device"))
                {
                    if (tabView.Tabs.Count == 0)
                    {
                        activateTab("No Device");
                    }
                }
            }

            /// <summary>
            /// Selects the tab with this title, creating it first if it is missing; the recursive
            /// call then finds the new tab and selects it.
            /// </summary>
            public void activateTab(string tabName)
            {
                if (tabView.Tabs.Count > 0)
                {
                    foreach (var item in tabView.Tabs)
                    {
                        if (item.Text.ToString().Equals(tabName))
                        {
                            tabView.SelectedTab = item;
                            return;
                        }
                    }
                }
                createTab(tabName);
                activateTab(tabName);
            }

            /// <summary>
            /// Adds a device tab unless one with the same title already exists, removing the
            /// placeholder first. Layout: an LCD box 30 by 8 at the top left, the device log pane
            /// to its right, and the result pane from row 8 to the bottom.
            /// </summary>
            public void createTab(string tabName)
            {
                if (tabView.Tabs.Count > 0)
                {
                    foreach (var item in tabView.Tabs)
                    {
                        if (item.Text.ToString().Equals(tabName))
                        {
                            return;
                        }
                    }
                }
                // The placeholder is removed before adding, so a real device tab replaces it.
                RemoveTab("No Device");

                var topBox = new FrameView("LCD Messages")
                {
                    X = 0,
                    Y = 0,
                    Width = lcdPnlWidth,
                    Height = 8,
                    ColorScheme = Colors.Dialog,
                };
                var messageView = new TextView()
                {
                    Text = "",
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                    CanFocus = true,
                };
                topBox.Add(messageView);

                var logFrame = new FrameView()
                {
                    X = 0,
                    Y = 0,
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                };
                var logView = new TextView()
                {
                    Text = "",
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                    CanFocus = true,
                    WordWrap = true,
                };
                logFrame.Add(logView);

                // Content size is fixed at 500 by 500 cells instead of following the text.
                var topPane = new ScrollView()
                {
                    X = Pos.Right(topBox),
                    Y = 0,
                    Width = Dim.Fill(0),
                    Height = 8,
                    ContentSize = new Size(500, 500),
                    ShowVerticalScrollIndicator = true,
                    ShowHorizontalScrollIndicator = false,
                };
                topPane.Add(logFrame);

                var resultFrame = new FrameView()
                {
                    X = 0,
                    Y = 0,
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),

                };

                var resultView = new TextView()
                {
                    Text = "",
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                    CanFocus = true,
                    WordWrap = true,
                };
                resultFrame.Add(resultView);

                var botPane = new ScrollView()
                {
                    X = 0,
                    Y = 8,
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                    ContentSize = new Size(500, 500),
                    ShowVerticalScrollIndicator = true,
                    ShowHorizontalScrollIndicator = false,
                };
                botPane.Add(resultFrame);

                var console = new FrameView()
                {
                    X = 0,
                    Y = 0,
                    Width = Dim.Fill(0),
                    Height = Dim.Fill(0),
                };

                console.Border.BorderStyle = BorderStyle.None;
                console.Add(topBox);
                console.Add(topPane);
                console.Add(botPane);
                // The three text views are stored in the DeviceTab so the output methods can find
                // them by device name.
                var newItem = new DeviceTab(tabName, console, messageView, resultView, logView);
                // Added without selecting it; activateTab does the selecting.
                tabView.AddTab(newItem,false);
            }

            /// <summary>
            /// Clears the three views of the selected tab. It returns only when no tab is selected;
            /// the No Device placeholder is also a DeviceTab, so it is cleared like any other.
            /// </summary>
            private void ClearLogs()
            {
                if (!(tabView.SelectedTab is DeviceTab selDev))
                {
                    return;
                }
                selDev.Clear();
            }

            /// <summary>
            /// Saves a report for the selected tab. It returns only when no tab is selected; the
            /// placeholder is also a DeviceTab.
            /// </summary>
            private void SaveLogs()
            {
                if (!(tabView.SelectedTab is DeviceTab selDev))
                {
                    return;
                }
                selDev.Save();
            }


            #region configRead+logic

            /// <summary>
            /// Collects install rules from the Read Device Config panel into commands.rules and
            /// commands.memo, then starts the read for the selected device. Rules are created only
            /// when at least one rule checkbox is set and stay null otherwise. The memo is
            /// independent of the rules.
            /// </summary>
            private void executeVC()
            {
                // Both are reset on every run, so values from an earlier run do not carry over.
                commands.rules = null;
                commands.memo = null;
                if (Controls.cbSetDateTime.Checked || Controls.cbSelfCheckTime.Checked || Controls.cbAidCTLS.Checked || Controls.cbCAPKCtls.Checked || Controls.cbConfigGroups.Checked || Controls.cbFinalize.Checked ||
                    Controls.cbAids.Checked || Controls.cb9F1E.Checked || Controls.cbCAPK.Checked || Controls.cbCRL.Checked || Controls.cbTerminalData.Checked || Controls.cbImages.Checked || Controls.cbReset.Checked || Controls.cbDFED22.Checked ||
                    Controls.cbFinalizeHID.Checked || Controls.cbImageFolder.Checked)
                {
                    commands.rules = new InstallRules();
                }
                // The reboot time must be exactly four characters HHMM, with HH from 00 to 23 and
                // MM from 00 to 59. For example, 0930 passes, 2460 fails on the minutes and 930
                // fails on length. Any failure shows a message and abandons the read.
                if (Controls.cbSelfCheckTime.Checked)
                {
                    string value = Controls.tbTime.Text.ToString();
                    if (value.Length != 4)
                    {
                        MessageBox.Show("Invalid reboot time. Time must be HHMM, with HH = 00-23 and MM = 00 - 59", "Time Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    string hour = value.Substring(0, 2);
                    string minute = value.Substring(2, 2);
                    int hourval = 0;
                    int minuteval = 0;
                    try
                    {
                        // Non-numeric parts throw here and take the same error path.
                        hourval = Convert.ToInt32(hour);
                        minuteval = Convert.ToInt32(minute);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Invalid reboot time. Time must be HHMM, with HH = 00-23 and MM = 00 - 59", "Time Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }

                    if (hourval < 0 || hourval > 23 || minuteval < 0 || minuteval > 59)
                    {
                        MessageBox.Show("Invalid reboot time. Time must be HHMM, with HH = 00-23 and MM = 00 - 59", "Time Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }

                    // Stores the text as typed, not the parsed numbers.
                    commands.rules.setSelfCheckTime = Controls.tbTime.Text.ToString();
                }

                // Checked options are stored as the string true; unchecked ones are not assigned.
                if (Controls.cbSetDateTime.Checked)
                {
                    commands.rules.setDateTime = "true";
                }
                if (Controls.cbAids.Checked)
                {
                    commands.rules.KeepAllAID = "true";
                }
                if (Controls.cbCAPK.Checked)
                {
                    commands.rules.KeepAllCAPK = "true";
                }
                if (Controls.cbCRL.Checked)
                {
                    commands.rules.KeepAllCRL = "true";
                }

                if (Controls.cbAidCTLS.Checked)
                {
                    commands.rules.KeepAllAIDCtls = "true";
                }
                if (Controls.cbCAPKCtls.Checked)
                {
                    commands.rules.KeepAllCAPKCtls = "true";
                }
                if (Controls.cbConfigGroups.Checked)
                {
                    commands.rules.KeepAllConfigGroups = "true";
                }
                if (Controls.cbTerminalData.Checked)
                {
                    commands.rules.KeepAllTerminalData = "true";
                }
                if (Controls.cbImages.Checked)
                {
                    commands.rules.KeepAllImages = "true";
                }
                if (Controls.cbReset.Checked)
                {
                    commands.rules.bypassCTLSReset = "true";
                }
                if (Controls.cbDFED22.Checked)
                {
                    commands.rules.setDFED22 = "true";
                }
                if (Controls.cb9F1E.Checked)
                {
                    commands.rules.set9F1E = "true";
                }
                if (Controls.cbFinalize.Checked)
                {
                    commands.rules.FinalizeInKbMode = "true";
                }
                if(Controls.cbFinalizeHID.Checked)
                {
                    commands.rules.FinalizeInHIDMode = "true";
                }
                if (Controls.cbMemo.Checked)
                {
                    commands.memo = Controls.tbMemo.Text.ToString();
                }
                // The image folder path is taken from tbImages as typed.
                if (Controls.cbImageFolder.Checked)
                {
                    commands.rules.loadImages = Controls.tbImages.Text.ToString();
                }
                // Runs for the device held in sel.
                commands.executeRead(sel);
            }

            /// <summary>
            /// Runs the last selected command. PAE send, utility download and device config read
            /// are handled here. Everything else goes to SDKDemo.executeCommand with true, while
            /// InputBox answers enter it with false.
            /// </summary>
            private void ExecuteCommand()
            {
                string commandName = currentCommand;

                if (commandName.Equals("Send PAE Command"))
                {
                    commands.sendPAE(Controls.paeCommand.Text.ToString());
                    return;
                }
                if (commandName.Equals("Download Utility"))
                {
                    commands.DownloadUtility();
                    return;
                }
                if (commandName.Equals("Read Device Config"))
                {
                    executeVC();
                    return;
                }

                commands.executeCommand(currentCommand, true);
            }
            #endregion configRead+logic


            #region UIHandlers
            /// <summary>
            /// Read-only view of sel.
            /// </summary>
            public string currentDevice
            {
                get
                {
                    return sel;
                }
            }
            /// <summary>
            /// When the user picks a device, makes it current, opens or selects its tab and
            /// rebuilds the command tree. Ignored during construction, during a rebuild and when
            /// the list is empty.
            /// </summary>
            private void DeviceListView_SelectedChanged(ListViewItemEventArgs e)
            {
                if(isLoading || (inBuild || SDKDemoTerminalApp._devices.Count == 0))
                {
                    return;
                }

                // e.Item is an index into _devices, the list that backs the view.
                SDKDemoTerminalApp.sel = SDKDemoTerminalApp._devices[e.Item];
                activateTab(SDKDemoTerminalApp.sel);
                // The tab is activated before the rebuild. buildTreeView keeps this selection
                // because the device is in the connected table it just read.
                buildTreeView(3);

            }

            /// <summary>
            /// Stores the selected node's text as the current command, builds the parameter panel
            /// here, then lets SDKDemo react to the same selection. Category and group nodes take
            /// the same path as command leaves.
            /// </summary>
            private void TreeView_SelectionChanged(object sender, SelectionChangedEventArgs<ITreeNode> e)
            {
                currentCommand = e.NewValue.Text;
                tvCommands_AfterSelect(currentCommand);
                commands.tvCommands_AfterSelect(currentCommand);
            }

            private void TreeListView_KeyPress(View.KeyEventEventArgs e)
            {
            }
            #endregion UIHandlers

            /// <summary>
            /// Tab for one device. It keeps its LCD, result and log views so output can be routed
            /// to it by device name.
            /// </summary>
            private class DeviceTab : TabView.Tab
            {
                public TextView _message;
                public TextView _result;
                public TextView _log;
                public string _name;

                public DeviceTab(string name, FrameView control, TextView message, TextView result, TextView log) : base(name, control)
                {
                    _name = name;
                    _message = message;
                    _log = log;
                    _result = result;
                }

                /// <summary>
                /// Empties the three views of this tab; the shared app log is left untouched.
                /// </summary>
                internal void Clear()
                {
                    _result.Text = "";
                    _log.Text = "";
                    _message.Text = "";
                }

                /// <summary>
                /// Builds a plain-text report with the SDK version, date and time, followed by the
                /// result log, the device log and the application log. It writes the report to a
                /// path chosen in a modal save dialog. Cancel or a blank path returns without
                /// writing, and an existing file is overwritten.
                /// </summary>
                internal void Save()
                {
                    StringBuilder report = new StringBuilder();
                    report.AppendLine("Contoso SDKuDemo Terminal App");
                    // Date and time use the current culture's short formats.
                    report.AppendLine("SDK Version: " + IDT_Device.SDK_Version() + "   " + DateTime.Now.ToShortDateString() + "   " + DateTime.Now.ToShortTimeString());
                    report.AppendLine("");
                    report.AppendLine("Result Log:");
                    report.AppendLine(_result.Text.ToString());
                    report.AppendLine("");
                    report.AppendLine("Device Log:");
                    report.AppendLine(_log.Text.ToString());
                    report.AppendLine("");
                    report.AppendLine("App Log:");
                    // The shared application log goes into every device's report.
                    report.AppendLine(appLog.Text.ToString());

                    var save = new SaveDialog();
                    Application.Run(save);

                    if (save.Canceled)
                    {
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(save.FilePath?.ToString()))
                    {
                        return;
                    }
                    // Write errors are not caught here.
                    File.WriteAllText(save.FilePath.ToString(), report.ToString());
                }
            }
        }
    }
}
