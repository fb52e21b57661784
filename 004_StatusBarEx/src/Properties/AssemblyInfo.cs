using System.Windows;

// Tells WPF that themes/generic.xaml in this assembly holds the default style of StatusBarEx.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
