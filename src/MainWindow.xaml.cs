/*
 * Shows a small desktop gauge with needles and numbers for CPU use, RAM use and, optionally, the
 * combined use of all drives. The constructor first exits if another instance is running, then
 * installs a copy of the executable in a per-user folder and creates a startup shortcut.
 * Winow1_Loaded restores the saved settings and position, then starts a 1.2 s DispatcherTimer.
 * Each timer tick reads CPU use, reads RAM on every third tick and reads the drives on every sixth
 * tick. Menu handlers change the fields the tick reads and save them to Settings, and closing the
 * window saves its position.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;

namespace CPU_Meter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The executable is copied under this file name in the per-user folder; the copy step
        /// writes it only when no file of this name exists there.
        /// </summary>
        const string exeName = "CPU_Meter_reYuf-7hbgj.exe";
        string appDataDir = "";
        string ShortcutPath = "";
        bool _AlwaysOnTop = false;
        /// <summary>
        /// Stays 0 while counter reads succeed. The first failure sets it to 1 and rebuilds the
        /// counter once; a failure while it is 1 puts "error" in the CPU text. Any successful read
        /// sets it back to 0.
        /// </summary>
        int once_errorOccured = 0;
        /// <summary>
        /// Created once in Winow1_Loaded; the close handlers stop it.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = null;
        /// <summary>
        /// CPUUsage sets the category, counter and instance on every read, so a replacement counter
        /// needs no setup.
        /// </summary>
        PerformanceCounter cpuCounter = new PerformanceCounter();
        int ramTick = 3,driveTick=6;
        /// <summary>
        /// Mirrors the saved rdrm setting; timer_tick checks it to decide whether to read the
        /// drives or reset the drive gauge.
        /// </summary>
        bool RunDriveMeter = false;
        private void VendorSpecific()
        {
            // Counts running processes whose name matches this executable's file name; a count
            // above one means this is a second instance.
            if(Process.GetProcessesByName(Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location)).Count() > 1)
            {
                MessageBox.Show("CPU_Meter is already running.", "Alert", MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Close();
                // Close alone lets the copy step run and the closed window then fails to show.
                Environment.Exit(0);
            }
            String fname = System.Windows.Forms.Application.ExecutablePath;
            String currentDir = System.Windows.Forms.Application.StartupPath;
            this.appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            String mydir = this.appDataDir + @"\Arun Programs";
            this.ShortcutPath =
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)
                    + @"\Microsoft\Windows\Start Menu\Programs\Startup\CPU_Meter.lnk";
            // Runs only when the app starts from somewhere other than the per-user CPU_Meter
            // folder; starting from inside that folder skips the install steps.
            if (!currentDir.Equals(mydir+@"\CPU_Meter"))
            {
                if (!System.IO.Directory.Exists(mydir))
                {
                    Directory.CreateDirectory(mydir);
                }
                if (!System.IO.Directory.Exists(mydir + @"\CPU_Meter"))
                {
                    Directory.CreateDirectory(mydir + @"\CPU_Meter");
                }
                String newFProgram = mydir + @"\CPU_Meter\" + exeName;
                if (!System.IO.File.Exists(newFProgram))
                {
                    // Copies the running executable byte for byte. An existing copy is never
                    // overwritten, so the startup shortcut is created only on this first copy.
                    System.IO.File.WriteAllBytes(newFProgram, File.ReadAllBytes(fname));
                    this.RunOnStartUp = true;
                }
            }
        }
        /// <summary>
        /// Reads whether the shortcut file exists, so the menu check reflects the file system
        /// rather than a saved setting.
        /// </summary>
        bool RunOnStartUp
        {
            get
            {
                return System.IO.File.Exists(this.ShortcutPath);
            }
            set
            {
                try
                {
                    if (value)
                    {
                        // Writes the bytes of an embedded resource as the .lnk file in the user's
                        // Startup folder; any exception is shown in a message box instead of being
                        // thrown.
                        System.IO.File.WriteAllBytes(this.ShortcutPath, CPU_Meter.Properties.Resources.CPU_Meter);
                    }
                    else
                    {
                        if (System.IO.File.Exists(ShortcutPath))
                        {
                            System.IO.File.Delete(ShortcutPath);
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("Shortcut link create error: \n" + e.Message);
                }
            }
        }
        float CPUUsage()
        {
            float FloatValue = 0;
            try
            {
                this.cpuCounter.CategoryName = "Processor";
                this.cpuCounter.CounterName = "% Processor Time";
                this.cpuCounter.InstanceName = "_Total";
                // The first NextValue call on a new counter returns 0, so the first reading after
                // start, or after a rebuild, shows 0%.
                FloatValue = this.cpuCounter.NextValue();
                this.once_errorOccured = 0;
            }
            catch (Exception)
            {
                if (this.once_errorOccured == 0)
                {
                    this.once_errorOccured = 1;
                    // On the first failure the counter is disposed and replaced, then CPUUsage
                    // runs once more; a second failure in a row takes the else branch.
                    this.cpuCounter.Close();
                    this.cpuCounter.Dispose();
                    this.cpuCounter = null;
                    this.cpuCounter = new PerformanceCounter();
                    CPUUsage();
                }
                else
                {
                    cpuuse_TextBloxk1.Text = "error";
                    cpuuse_TextBloxk1.ToolTip="An error occured! Please restart this app";
                }
            }
            return FloatValue;
        }
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        public MainWindow()
        {
            this.VendorSpecific();
            // VendorSpecific runs before InitializeComponent, so it must not touch named controls,
            // which do not exist yet.
            InitializeComponent();
        }
        private void Winow1_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the always-on-top, drive-gauge and position settings before the timer
            // starts.
            this._AlwaysOnTop = Properties.Settings.Default.AlwaysOnTop;
            this.AlwaysTopMenu.IsChecked = this._AlwaysOnTop;
            this.menu_showdrivestatus.IsChecked = Properties.Settings.Default.rdrm;
            this.RunDriveMeter = Properties.Settings.Default.rdrm;
            this.DrivesUseMeter_VisibilityChanged(this.RunDriveMeter);
            this.run_OnStartUp.IsChecked = this.RunOnStartUp;
            this.Topmost = this._AlwaysOnTop;
            System.Drawing.Point l = Properties.Settings.Default.Loc;
            // The default Loc of (-1, -1) means no position was saved. The window then goes 10 px
            // from the right edge of the primary screen, with its top at half its own height. For
            // example, a 1920-wide screen and a 200-wide window give Left = 1710.
            if (l.X < 0 || l.Y < 0)
            {
                l.X = (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width - 10);
                l.Y = (int)this.Height/2;
            }
            this.Left = l.X;
            this.Top = l.Y;
            // The null check stops a repeated Loaded event from adding a second timer.
            if (timer == null)
            {
                timer = new System.Windows.Threading.DispatcherTimer();
                timer.Tick += timer_tick;
                timer.Interval = TimeSpan.FromMilliseconds(1200);
                timer.Start();
            }
        }
        private void timer_tick(object sender, EventArgs e)
        {          
            float cpuUse = CPUUsage();
            //ram use
            this.ramTick++;
            // ramTick starts at 3, so the first tick updates RAM; after that it updates every third
            // tick, about every 3.6 s.
            if (this.ramTick > 2)
            {
                this.ramTick = 0;
                float ram = Ram_Use_percent();
                // The needle turns 2.2 degrees per percent, a 220-degree sweep: 0% gives -108, 50%
                // gives 2 and 100% gives 112.
                ramuse_key.Angle = -108+ram * 2.2;
                ramuse_TextBloxk.Text = ram.ToString();
            }
            //drive use
            if (this.RunDriveMeter)
            {
                this.driveTick++;
                // driveTick starts at 6, so the first tick reads the drives; after that every sixth tick,
                // about every 7.2 s, since drive queries are slower.
                if (this.driveTick > 5)
                {
                    this.DrivesUseMeter_VisibilityChanged(true);
                    this.driveTick = 0;
                    int drives = DriveUse();
                    // Uses the same 2.2 degrees per percent from a start of -58.098, so 60% gives
                    // about 73.9.
                    this.rt_KeyDrive.Angle = -58.098 + (drives * 2.2);
                    this.driveuse_TextBlock.Text = drives.ToString();
                }
            }
            else
            {
                this.DrivesUseMeter_VisibilityChanged(false);
                this.rt_KeyDrive.Angle = -58;
                this.driveuse_TextBlock.Text = "-";
                // Setting driveTick to 5 makes the drives refresh on the first tick after the gauge is
                // turned back on.
                this.driveTick = 5;
            }
            //cpu use
            rt_cpuUsage.Angle = -119+ cpuUse*2.2;
            this.Topmost = this._AlwaysOnTop;
            // After failures on consecutive reads the error text stays in place of the number.
            if (this.once_errorOccured == 0)
            {
                // Convert.ToInt32 rounds half to even, so 36.5 shows as 36 and 37.6 shows as 38.
                this.cpuuse_TextBloxk1.Text = Convert.ToInt32(cpuUse).ToString();
            }
        }
        /// <summary>
        /// Switches all five drive-gauge elements together; Collapsed also removes them from the
        /// layout instead of only hiding them.
        /// </summary>
        private void DrivesUseMeter_VisibilityChanged(Boolean Visible)
        {
            if (Visible)
            {
                this.Back2.Visibility = Visibility.Visible;
                this.tooltip_DrivesUse.Visibility = Visibility.Visible;
                this.driveuse_TextBlock.Visibility = Visibility.Visible;
                this.driveuse_meter_key.Visibility = Visibility.Visible;
                this.elp_driveuse.Visibility = Visibility.Visible;
            }
            else
            {
                this.Back2.Visibility = Visibility.Collapsed;
                this.tooltip_DrivesUse.Visibility = Visibility.Collapsed;
                this.driveuse_TextBlock.Visibility = Visibility.Collapsed;
                this.driveuse_meter_key.Visibility = Visibility.Collapsed;
                this.elp_driveuse.Visibility = Visibility.Collapsed;
            }
        }
        private void closebt_Click(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
                this.Close();
            }
        }
        private void back_MouseLeftDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws when the left mouse button is not pressed at the moment of the call;
            // the exception is swallowed, so such a call does nothing.
            try
            { this.DragMove(); }
            catch (Exception) { }
        }
        private void closeTextBox_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
            }
            this.Close();
        }
        private void AlwaysTop_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this._AlwaysOnTop = true;
            this.Topmost = true;
            Properties.Settings.Default.AlwaysOnTop = true;
            Properties.Settings.Default.Save();
        }
        private void Alwaystop_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this._AlwaysOnTop = false;
            this.Topmost = false;
            Properties.Settings.Default.AlwaysOnTop = false;
            Properties.Settings.Default.Save();
        }
        private void closeMenu_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {            
            this.Close();
            if (timer != null)
            {
                timer.Stop();
            }
        }
        public ulong ramUsing()
        {
            // Total and available memory come from two separate ComputerInfo objects, so the two
            // values are read at slightly different moments.
            return this.ramTotal() - this.ramAvailable();
        }
        public ulong ramAvailable()
        {
            return new Microsoft.VisualBasic.Devices.ComputerInfo().AvailablePhysicalMemory;
        }
        public ulong ramTotal()
        {
            return new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory;
        }
        // RAM by percentage.
        public float Ram_Use_percent()
        {
            // Every operand is a ulong, so each division truncates and the result is a whole
            // percent. For example, 6,000 MiB used of 16,000 MiB gives 600,000 / 16,000 = 37, not
            // 37.5.
            return (this.ramUsing() / 1024 / 1024 * 100) / (this.ramTotal() / 1024 / 1024);
        }
        // Keep mainwindow when it was minimized (for helping the os titlebar
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Undoes any change of state, so a minimize or maximize request at once returns the
            // window to Normal.
            this.WindowState = System.Windows.WindowState.Normal;
        }
        // ALL Drive usedpercentage
        int DriveUse()
        {
            String[] allDrives = Directory.GetLogicalDrives();
            long available = 0,total=0;
            int done = 0, error = 0;
            foreach (String s in allDrives)
            {
                try
                {
                    // A drive that is not ready throws on TotalSize. It is counted in error and
                    // left out of both sums.
                    DriveInfo dinfo = new DriveInfo(s);
                    // calc the Freespace and TotalSize
                    total += dinfo.TotalSize;
                    available += dinfo.TotalFreeSpace;
                    done++;
                }
                catch (Exception) { error++; }
            }
            // done counts only the drives that were read, so "Drives(2 of 3)" means one drive
            // failed.
            this.tooltip_DrivesUse.ToolTip="Drives("+done+" of "+allDrives.Length+") use status";
            // Gives the percentage used across all readable drives combined, weighted by size. For
            // example, 1,000 GB total with 400 GB free gives 600 * 100 / 1,000 = 60.
            int dpercntage = Convert.ToInt32(((total - available) * 100) / total);
            return dpercntage;
        }
        // Close and save settings
        private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the position that Winow1_Loaded restores at the next start; the double Left
            // and Top values are truncated to int.
            Properties.Settings.Default.Loc = new System.Drawing.Point((int)this.Left, (int)this.Top);
            Properties.Settings.Default.Save();
        }
        private void menu_showdrivestatus_Unchecked_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Saved at once, so the next start restores the drive gauge's on or off state.
            Properties.Settings.Default.rdrm = false;
            Properties.Settings.Default.Save();
            this.RunDriveMeter = false;
            DrivesUseMeter_VisibilityChanged(this.RunDriveMeter);
        }
        private void menu_showdrivestatus_Checked_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Properties.Settings.Default.rdrm = true;
            Properties.Settings.Default.Save();
            this.RunDriveMeter = true;
            DrivesUseMeter_VisibilityChanged(this.RunDriveMeter);
        }
        private void MenuItem_Checked_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // Both handlers pass the menu's current check state to RunOnStartUp, whose setter
            // writes or deletes the shortcut file.
            this.RunOnStartUp=(bool)run_OnStartUp.IsChecked;
        }
        private void MenuItem_Unchecked_1(object sender, System.Windows.RoutedEventArgs e)
        {
            this.RunOnStartUp = (bool)run_OnStartUp.IsChecked;
        }
    }
}
