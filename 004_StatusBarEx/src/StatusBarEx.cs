/*
 * Shows one status message at a time in a WPF status bar, with a system icon, a coloured radial
 * glow and a timer that hides the message. The Show methods pick an icon and glow colour and pass
 * them to Display, which shows the text at once, or to Display_Animate, which types it out one
 * character every 15 ms through CharTimer. Both paths end by running TextTimer, which counts
 * seconds and hides the text and light about ten seconds later unless the mouse is over the bar.
 * Items added through the public Items collection are copied into the base ItemsControl, and a
 * placeholder item from generic.xaml is shown while that collection is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace StatusBarEx
{
    public class StatusBarEx:StatusBar
    {
        /// <summary>
        /// Built once per instance in the constructor from the Windows stock icons and reused by
        /// each Show call.
        /// </summary>
        BitmapSource bsInfo;
        BitmapSource bsWarning;
        BitmapSource bsError;

        /// <summary>
        /// Delay between revealed characters, so a 40-character message takes about 0.6 s to type
        /// out.
        /// </summary>
        readonly TimeSpan CharTime;
        readonly DispatcherTimer CharTimer;

        /// <summary>
        /// TextTimer_Tick compares its counter against this span's Seconds component, which is 10
        /// here.
        /// </summary>
        readonly TimeSpan TextTime;
        readonly DispatcherTimer TextTimer;

        /// <summary>
        /// The full message; Text holds the part revealed so far, and CharTimer_Tick compares their
        /// lengths to know when typing is done.
        /// </summary>
        string textToShow;

        /// <summary>
        /// Default glow colours in AARRGGBB hex, parsed by HexToRgbA when the property metadata is
        /// built.
        /// </summary>
        public static string defaultInnerGlowColor = "FF4EA7FF";

        public static string defaultOuterGlowColor = "00A3D1FF";

        /// <summary>
        /// The user-facing collection; DefaultList holds only the placeholder item and serves as
        /// ItemsSource while _Items is empty.
        /// </summary>
        readonly ObservableCollection<object> _Items = new ObservableCollection<object>();
        readonly List<object> DefaultList = new List<object>();

        readonly Color colorError = Colors.OrangeRed;
        readonly Color colorWarning = Colors.Yellow;
        readonly Color colorInfo = Colors.LightSkyBlue;

        /// <summary>
        /// Seconds counted by TextTimer since the message was fully shown; each display resets it
        /// to 0.
        /// </summary>
        int TextTimeCounter = 0;

        public static readonly DependencyProperty IsTextVisibleProperty =
            DependencyProperty.Register("IsTextVisible", typeof(bool), typeof(StatusBarEx), new UIPropertyMetadata(false));

        public static readonly DependencyProperty AnimateTextProperty =
            DependencyProperty.Register("AnimateText", typeof(bool), typeof(StatusBarEx), new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsLightOnProperty =
            DependencyProperty.Register("IsLightOn", typeof(bool), typeof(StatusBarEx), new UIPropertyMetadata(false));

        public static readonly DependencyProperty InnerRadialGlowColorProperty =
            DependencyProperty.Register("InnerRadialGlowColor", typeof(Color), typeof(StatusBarEx), new UIPropertyMetadata(HexToRgbA(defaultInnerGlowColor)));

        public static readonly DependencyProperty OuterRadialGlowColorProperty =
            DependencyProperty.Register("OuterRadialGlowColor", typeof(Color), typeof(StatusBarEx), new UIPropertyMetadata(HexToRgbA(defaultOuterGlowColor)));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(StatusBarEx), new UIPropertyMetadata(String.Empty));

        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(StatusBarEx), new UIPropertyMetadata(null));

        static StatusBarEx()
        {
            // Overriding the default style key makes WPF look up this type's own style in
            // themes/generic.xaml instead of the StatusBar style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusBarEx),
                new FrameworkPropertyMetadata(typeof(StatusBarEx)));
        }

        public StatusBarEx()
        {
            CharTime = TimeSpan.FromMilliseconds(15);
            CharTimer = new DispatcherTimer();
            CharTimer.Interval = CharTime;
            CharTimer.Tick += CharTimer_Tick;

            TextTime = TimeSpan.FromSeconds(10);
            TextTimer = new DispatcherTimer();
            TextTimer.Interval = TimeSpan.FromSeconds(1);
            TextTimer.Tick += TextTimer_Tick;

            // Each System.Drawing icon handle is converted to a WPF BitmapSource; Int32Rect.Empty
            // takes the whole icon.
            bsWarning = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle, Int32Rect.Empty,
                                                                        BitmapSizeOptions.FromEmptyOptions());
            bsInfo = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Information.Handle, Int32Rect.Empty,
                                                                     BitmapSizeOptions.FromEmptyOptions());
            bsError = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Error.Handle, Int32Rect.Empty,
                                                                      BitmapSizeOptions.FromEmptyOptions());
            // The theme dictionary is loaded by pack URI only to take the placeholder item, so
            // generic.xaml must define DefaultStatusBarExItem or the list gets a null entry.
            var rd = new ResourceDictionary();
            rd.Source = new Uri("pack://application:,,,/StatusBarEx;component/themes/generic.xaml");
            DefaultList.Add(rd["DefaultStatusBarExItem"]);


            _Items.CollectionChanged += _Items_CollectionChanged;
            // ItemsSource starts on the placeholder list, so base.Items must not be edited
            // directly until _Items_CollectionChanged clears it.
            ItemsSource = DefaultList;
            // Setting the control as its own DataContext lets bindings without an explicit source
            // resolve against properties such as Text and IsLightOn.
            DataContext = this;
        }

        public ObservableCollection<object> Items
        {
            get { return _Items; }
        }

        /// <summary>
        /// ItemsSource has to be cleared before base.Items is changed, because WPF rejects direct
        /// item edits while ItemsSource is set, and it is set back only after the last item has
        /// left base.Items, because WPF refuses an ItemsSource while Items holds an item. With no
        /// user items, the default item from generic.xaml is shown instead.
        /// </summary>
        void _Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding the first item gives Count 1, so ItemsSource is cleared before
            // base.Items.Add; removing that item gives Count 0, so this is skipped, the item
            // leaves base.Items and the placeholder list is restored below.
            if (Items.Count != 0)
                ItemsSource = null;

            // Add, Remove and Reset changes are copied into the base Items collection here.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                    base.Items.Add(item);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                    base.Items.Remove(item);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // On Reset Items is already empty, so the check above did not clear ItemsSource;
                // it has to be cleared here before base.Items.Clear.
                ItemsSource = null;
                base.Items.Clear();
            }

            if (Items.Count == 0)
                ItemsSource = DefaultList;
        }

        /// <summary>
        /// The animated variants type the message out, and the hide countdown starts only after its
        /// last character is shown.
        /// </summary>
        public void ShowError_Animate(string text)
        {
            Display_Animate(text, bsError, colorError);
        }

        public void ShowInfo_Animate(string text)
        {
            Display_Animate(text, bsInfo, colorInfo);
        }

        public void ShowWarning_Animate(string text)
        {
            Display_Animate(text, bsWarning, colorWarning);
        }

        /// <summary>
        /// The plain variants show the whole message at once and start the hide countdown
        /// immediately.
        /// </summary>
        public void ShowWarning(string text)
        {
            Display(text, bsWarning, colorWarning);
        }

        public void ShowError(string text)
        {
            Display(text, bsError, colorError);
        }

        public void ShowInfo(string text)
        {
            Display(text, bsInfo, colorInfo);
        }

        public void Clear()
        {
            // Both timers stop first so no later tick writes Text or switches the light back after
            // the clear.
            if (CharTimer.IsEnabled) CharTimer.Stop();
            if (TextTimer.IsEnabled) TextTimer.Stop();
            
            Text = string.Empty;
            ImageSource = null;
            IsLightOn = false;
            IsTextVisible = false;
        }

        public bool IsTextVisible
        {
            get
            {
                return (bool) GetValue(IsTextVisibleProperty);
            }
            set
            {
                SetValue(IsTextVisibleProperty, value);
            }
        }

        public bool AnimateText
        {
            get
            {
                return (bool)GetValue(AnimateTextProperty);
            }
            set
            {
                SetValue(AnimateTextProperty, value);
            }
        }

        public bool IsLightOn
        {
            get
            {
                return (bool)GetValue(IsLightOnProperty);
            }
            set
            {
                SetValue(IsLightOnProperty, value);
            }
        }

        public Color InnerRadialGlowColor
        {
            get
            {
                return (Color)GetValue(InnerRadialGlowColorProperty);
            }
            set
            {
                SetValue(InnerRadialGlowColorProperty, value);
            }
        }

        public Color OuterRadialGlowColor
        {
            get
            {
                return (Color) GetValue(OuterRadialGlowColorProperty);
            }
            set
            {
                SetValue(OuterRadialGlowColorProperty, value);
            }
        }
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        public ImageSource ImageSource
        {
            get
            {
                return (ImageSource)GetValue(ImageSourceProperty);
            }
            set
            {
                SetValue(ImageSourceProperty, value);
            }
        }

        public void Display(string text, BitmapSource icon, Color glowColor)
        {
            // Stopping both timers means a new message cancels any typing or countdown still
            // running for the previous one.
            if (CharTimer.IsEnabled) CharTimer.Stop();
            if (TextTimer.IsEnabled) TextTimer.Stop();
            
            textToShow = text;
            Text = text;
            ImageSource = icon;
            InnerRadialGlowColor = glowColor;
            // The outer colour keeps the hue with alpha 0, so the glow fades to transparent;
            // OrangeRed with ARGB FF FF 45 00 becomes 00 FF 45 00.
            Color outerGlowColor = glowColor;
            outerGlowColor.A = 0;
            OuterRadialGlowColor = outerGlowColor;
            IsLightOn = true;
            IsTextVisible = true;

            // A fresh count gives the new message the full display time.
            TextTimeCounter = 0;

            TextTimer.Start();
        }

        private void Display_Animate(string text, BitmapSource icon, Color glowColor)
        {
            // Stop on a stopped DispatcherTimer does nothing, so no IsEnabled check is needed
            // here.
            CharTimer.Stop();
            TextTimer.Stop();

            textToShow = text;
            // Text starts empty and grows by one character per CharTimer tick until its length
            // equals that of textToShow.
            Text = string.Empty;
            ImageSource = icon;
            InnerRadialGlowColor = glowColor;
            var outerGlowColor = glowColor;
            outerGlowColor.A = 0;
            OuterRadialGlowColor = outerGlowColor;
            IsLightOn = true;
            IsTextVisible = true;

            TextTimeCounter = 0;
            
            CharTimer.Start();
        }

        private void CharTimer_Tick(object sender, EventArgs e)
        {
            int len = Text.Length;
            int maxLen = textToShow.Length;
            // Typing is complete, so the countdown starts from zero; Stop then Start restarts
            // TextTimer's one-second interval.
            if (len == maxLen)
            {
                CharTimer.Stop();
                TextTimeCounter = 0;
                TextTimer.Stop();
                TextTimer.Start();
            }
            else
            {
                // A space is revealed together with the character after it, so "a b" with Text "a"
                // jumps to "a b"; if the space is the last character, len reaches the end and the
                // whole text is shown.
                if (textToShow[len] == ' ')
                    len++;
                if (len < textToShow.Length)
                    Text = textToShow.Substring(0, len + 1);
                else
                    Text = textToShow;
            }
        }

        private void TextTimer_Tick(object sender, EventArgs e)
        {
            // The counter climbs from 0 to 10 one tick per second, so this check first succeeds on
            // the eleventh tick, about 11 seconds after the message was fully shown.
            if (TextTimeCounter == TextTime.Seconds)
            {
                if (IsMouseOver)
                {
                    // With the pointer over the bar the counter drops to 8, so the check repeats
                    // every third tick until the pointer leaves.
                    TextTimeCounter -= 2;
                }
                else
                {
                    TextTimer.Stop();
                    IsLightOn = false;
                    IsTextVisible = false;
                }
            }
            else
            {
                TextTimeCounter++;
            }
        }

        public static Color HexToRgbA(string hex)
        {
            int red, green, blue;
            // The value is parsed as long and cast to int, so "FF4EA7FF" becomes a negative int;
            // masking with the uint constant promotes both to long with sign extension, and the
            // shift still yields alpha 0xFF.
            int rgb = (int)long.Parse(hex, NumberStyles.HexNumber);
            long a = (rgb & 0xff000000) >> 24;
            // The remaining bytes are red, green and blue in that order, so "FF4EA7FF" gives A
            // 255, R 0x4E, G 0xA7, B 0xFF.
            red = (rgb & 0xff0000) >> 16;
            green = (rgb & 0xff00) >> 8;
            blue = rgb & 0xff;
            return Color.FromArgb((byte)a, (byte)red, (byte)green, (byte)blue);
        }
    }
}
